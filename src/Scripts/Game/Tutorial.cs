using System;
using UnityEngine;

/// <summary>The tutorial world: in progress while the selected world is the tutorial and the profile hasn't completed it.</summary>
public static class Tutorial
{
    public static bool TutorialInProgress
    {
        get
        {
            UserProfile profile = UserProfileManager.ActiveProfile;
            return profile != null && profile.IsTutorial(profile.selectedLevelIndex) && !profile.HascompletedTutorial;
        }
    }

    public static void OnPickedUpTrack(Part track)
    {
        throw new NotImplementedException("Tutorial.OnPickedUpTrack: issue 10");
    }

    public static void RegisterTutorialPart(string label, Part part)
    {
        throw new NotImplementedException("Tutorial.RegisterTutorialPart: issue 10");
    }

    public static Vector3 GetPlayCameraStartPoint()
    {
        throw new NotImplementedException("Tutorial.GetPlayCameraStartPoint: issue 10");
    }
}
