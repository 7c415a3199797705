using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tutorial world: in progress while the selected world is the tutorial and the profile hasn't completed it.
/// It knows the world's labelled parts, shows the hand on the station's Go button while a train waits there,
/// and ends when the diploma gift has been received: the profile has completed the tutorial.
/// </summary>
public static class Tutorial
{
    private static readonly Dictionary<string, Part> tutorialParts = new Dictionary<string, Part>();

    static Tutorial()
    {
        TutorialEventManager.Instance.onReceivedDiplomaEvent += OnReceivedDiploma;
        TutorialEventManager.Instance.onTrainStoppedAtDockingSpotEvent += ShowGoHand;
        GameEventManager.onSelectedPartDuringPlay += ShowGoHand;
    }

    public static bool TutorialInProgress
    {
        get
        {
            UserProfile profile = UserProfileManager.ActiveProfile;
            return profile != null && profile.IsTutorial(profile.selectedLevelIndex) && !profile.HascompletedTutorial;
        }
    }

    // CreatePartButton tells the tutorial of the track the child picked up; the tutorial's steps follow its own events.
    public static void OnPickedUpTrack(Part track)
    {
    }

    public static void RegisterTutorialPart(string label, Part part)
    {
        tutorialParts[label] = part;
    }

    /// <summary>Where the play camera looks first: the part labelled PlayCameraStart.</summary>
    public static Vector3 GetPlayCameraStartPoint()
    {
        Part start;
        return tutorialParts.TryGetValue("PlayCameraStart", out start) && start != null ? start.Transform.position : Vector3.zero;
    }

    // A train waits at a station in the tutorial: the hand shows on Go once the station's HUD is open.
    private static void ShowGoHand(Part part)
    {
        if (TutorialInProgress && part.IsStation && !part.VehicleDockingSpot.IsFree())
        {
            StationHUD hud = Object.FindObjectOfType<StationHUD>();
            if (hud != null && CameraManager.PlayCameraMover.CurrentView == part.CameraView)
            {
                hud.ShowTutorialHand(true);
            }
        }
    }

    private static void OnReceivedDiploma()
    {
        UserProfile profile = UserProfileManager.ActiveProfile;
        if (!TutorialInProgress)
        {
            return;
        }
        profile.OnCompletedTutorial();
        UserProfileManager.SaveUserProfile(profile, false);
        TutorialEventManager.ThrowTutorialEndedEvent();
    }
}
