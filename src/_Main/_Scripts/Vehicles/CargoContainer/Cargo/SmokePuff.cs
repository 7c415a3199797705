using UnityEngine;

/// <summary>The puff of smoke left where cargo vanishes (the SmokePuff effect, gone when it has played).</summary>
public class SmokePuff : MonoBehaviour
{
    public ParticleSystem smoke;
    public float duration = 1.5f;

    public static SmokePuff Create(Vector3 position)
    {
        SmokePuff puff = Instantiate(Resources.Load<SmokePuff>("Effects/SmokePuff"), position, Quaternion.identity);
        puff.smoke.Play();
        Destroy(puff.gameObject, puff.duration);
        return puff;
    }
}
