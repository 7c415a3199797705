using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Knows the parts in the world that missions can use (locations and cargo)
/// and the queue of parts waiting to be given a mission. In play mode a part in the queue gets a mission of a kind
/// whose preconditions exist and that it can take, and shows its bubble.
/// </summary>
public static class MissionManager
{
    static MissionManager()
    {
        GameEventManager.onSwitchedGameStateEvent += (oldState, newState) => GiveMissions();
    }

    private static readonly List<Part> locations = new List<Part>();
    private static readonly List<Part> cargo = new List<Part>();
    private static readonly List<Part> missionTargetQueue = new List<Part>();

    public static List<Part> LocationsInWorld
    {
        get { return locations; }
    }

    public static void RegisterLocation(Part part) { Register(locations, part); }
    public static void UnregisterLocation(Part part) { Unregister(locations, part); }
    public static void RegisterCargo(Part part) { Register(cargo, part); }
    public static void UnregisterCargo(Part part) { Unregister(cargo, part); }
    // No mission looks for vehicles, cranes or characters: there is nothing to keep of them, and one that leaves leaves the queue.
    public static void RegisterVehicle(Part part) { }
    public static void UnregisterVehicle(Part part) { missionTargetQueue.Remove(part); }
    public static void RegisterCrane(Part part) { }
    public static void RegisterCharacter(Part part) { }
    public static void UnregisterCharacter(Part part) { missionTargetQueue.Remove(part); }

    public static void AddPartToMissionTargetQueue(Part part)
    {
        Register(missionTargetQueue, part);
        GiveMissions();
    }

    public static List<Part> CargoInWorld()
    {
        cargo.RemoveAll(p => p == null);
        return cargo;
    }

    public static bool HayInWorld()
    {
        return CargoInWorld().Exists(p => p.Cargo.consumableItemType == ConsumableItemType.Hay);
    }

    private static void GiveMissions()
    {
        if (Object.FindObjectOfType<GameController>() == null || !GameController.InPlayMode)
        {
            return;
        }
        locations.RemoveAll(p => p == null);
        missionTargetQueue.RemoveAll(p => p == null);
        foreach (Part target in missionTargetQueue.ToArray())
        {
            Mission[] kinds = { new TravelToLocationMission(), new FeedAnimalMission(), new LoadCargoMission() };
            List<Mission> possible = new List<Mission>();
            foreach (Mission kind in kinds)
            {
                if (!target.HasMission && kind.PreconditionsExist() && kind.CanBeAssignedTo(target))
                {
                    possible.Add(kind);
                }
            }
            if (possible.Count > 0)
            {
                Mission mission = possible[Random.Range(0, possible.Count)];
                target.Mission = mission;
                mission.AssignTo(target);
                mission.ShowMissionBubble(true);
                missionTargetQueue.Remove(target);
            }
        }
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
