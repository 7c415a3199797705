using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows the parts in the world that missions can use (locations, vehicles, cranes, cargo and characters)
/// and the queue of parts waiting to be given a mission.
/// </summary>
public static class MissionManager
{
    private static readonly List<Part> locations = new List<Part>();
    private static readonly List<Part> vehicles = new List<Part>();
    private static readonly List<Part> cranes = new List<Part>();
    private static readonly List<Part> cargo = new List<Part>();
    private static readonly List<Part> characters = new List<Part>();
    private static readonly List<Part> missionTargetQueue = new List<Part>();

    public static List<Part> LocationsInWorld
    {
        get { return locations; }
    }

    public static void RegisterLocation(Part part) { Register(locations, part); }
    public static void UnregisterLocation(Part part) { Unregister(locations, part); }
    public static void RegisterVehicle(Part part) { Register(vehicles, part); }
    public static void UnregisterVehicle(Part part) { Unregister(vehicles, part); }
    public static void RegisterCrane(Part part) { Register(cranes, part); }
    public static void RegisterCargo(Part part) { Register(cargo, part); }
    public static void UnregisterCargo(Part part) { Unregister(cargo, part); }
    public static void RegisterCharacter(Part part) { Register(characters, part); }
    public static void UnregisterCharacter(Part part) { Unregister(characters, part); }

    public static void AddPartToMissionTargetQueue(Part part)
    {
        Register(missionTargetQueue, part);
    }

    private static void Register(List<Part> list, Part part)
    {
        if (part != null && !list.Contains(part))
        {
            list.Add(part);
        }
    }

    // A part leaves every queue it stood in when it is unregistered.
    private static void Unregister(List<Part> list, Part part)
    {
        list.Remove(part);
        missionTargetQueue.Remove(part);
    }
}
