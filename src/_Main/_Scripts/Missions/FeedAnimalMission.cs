using UnityEngine;

/// <summary>Feed an animal with hay.</summary>
public class FeedAnimalMission : Mission
{
}
