using UnityEngine;

/// <summary>Marks the root of the tutorial's guide character (see Character2D.Start).</summary>
public class TutorialCharacter : MonoBehaviour
{
}
