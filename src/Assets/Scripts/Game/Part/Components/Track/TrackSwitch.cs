/*
 * Toggles a track switch by flipping the current path of every snap point in
 * snapPointsForSwitching and playing the Turn or Straight trigger on the arrow animator and, when
 * assigned, the switch animator. Both animators also get the part's flip state through the Flipped
 * bool. isSwitched is saved through AddStateData and restored by ApplyStateData. Init caches the
 * animator hashes and registers the component with its part.
 */
using UnityEngine;
using DG.Tweening;

public class TrackSwitch : PartComponent
{
    public Animator switchAnimator;
    public Animator arrowAnimator;

    /// <summary>
    /// Animator parameter hashes are computed once in Init, so Switch and ApplyStateData don't hash
    /// strings on each call.
    /// </summary>
    private int _turnHash;
    private int _straightHash;
    private int _flippedHash;

    private bool isSwitched = false;
    /// <summary>
    /// The switch animator is optional and is guarded by this cached check; arrowAnimator is used
    /// without a check.
    /// </summary>
    private bool _hasSwitchAnimator;

    public SnapPoint[] snapPointsForSwitching;


    public override void Init(Part initializer)
    {
        base.Init(initializer);

        _turnHash = Animator.StringToHash("Turn");
        _straightHash = Animator.StringToHash("Straight");
        _flippedHash = Animator.StringToHash("Flipped");

        _hasSwitchAnimator = switchAnimator != null;

        part.MakeTrackSwitch(this);
    }

    public override void AddStateData(PartStateData partStateData, LevelData levelData)
    {
        partStateData.isSwitched = isSwitched;
    }

    public override void ApplyStateData(PartStateData partStateData, LevelData levelData)
    {
        // Only the switched state needs work here: one path toggle from the default layout reaches
        // it, and the Turn trigger puts both animators in the turned pose.
        if(partStateData.isSwitched)
        {
            isSwitched = true;
            SwitchAllSnapPoints();

            bool flipped = Part.IsFlipped;
            if(_hasSwitchAnimator)
            {
                switchAnimator.SetBool(_flippedHash, flipped);
                switchAnimator.SetTrigger(_turnHash);
            }
            arrowAnimator.SetBool(_flippedHash, flipped);
            arrowAnimator.SetTrigger(_turnHash);
        }
    }

    public void Switch()
    {
        // While interaction is blocked, neither the paths, the flag nor the animations change.
        if(!part.IsInteractionBlocked)
        {
            SwitchAllSnapPoints();

            // Paths toggle before the flag, and the flag's new value then chooses the trigger:
            // true plays Turn, false plays Straight.
            isSwitched = !isSwitched;

            bool flipped = Part.IsFlipped;
            if(_hasSwitchAnimator)
            {
                switchAnimator.SetBool(_flippedHash, flipped);
            }
            arrowAnimator.SetBool(_flippedHash, flipped);

            if(isSwitched)
            {
                if(_hasSwitchAnimator)
                {
                    switchAnimator.SetTrigger(_turnHash);
                }
                arrowAnimator.SetTrigger(_turnHash);
            }
            else
            {
                if(_hasSwitchAnimator)
                {
                    switchAnimator.SetTrigger(_straightHash);
                }
                arrowAnimator.SetTrigger(_straightHash);
            }
        }
    }

    private void SwitchAllSnapPoints()
    {
        for(int i = 0; i < snapPointsForSwitching.Length; i++)
        {
            snapPointsForSwitching[i].SwitchCurrentPath();
        }
    }
}
