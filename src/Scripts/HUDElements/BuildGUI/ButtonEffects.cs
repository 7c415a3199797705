/*
 * Plays a punch-scale effect with iTween on the configured target, using the set amount and
 * duration.
 */
using UnityEngine;
using DG.Tweening;

public class ButtonEffects : MonoBehaviour {
    public GameObject effectTarget;
    public float effectDuration;
    public Vector3 punchScaleAmount;

    public void PunchScale() {
        iTween.PunchScale(effectTarget, punchScaleAmount, effectDuration);
    }
}
