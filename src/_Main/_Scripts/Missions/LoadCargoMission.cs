using UnityEngine;

/// <summary>Load a named cargo onto a train.</summary>
public class LoadCargoMission : Mission
{
    public string targetCargoName;
}
