using UnityEngine;

/// <summary>A part's sense of what happens around it; the part lists its reactors (Part.GetReactors).</summary>
public abstract class Reactor : MonoBehaviour
{
}
