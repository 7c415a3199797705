using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The train garage, where a train is assembled from the garage tray's parts: a locomotive at the head and the wagons
/// behind it in the order they were added, lined up on the garage floor. Leaving the garage takes the completed train.
/// </summary>
public static class TrainGarage
{
    private static readonly Vector3 floor = new Vector3(0f, 0f, -200f);
    private static readonly List<Part> set = new List<Part>();
    private static Transform garage;

    public static void AddPartToSet(Part part)
    {
        set.RemoveAll(p => p == null || p == part);
        if (part.Vehicle is MotorizedVehicle)
        {
            Part oldLocomotive = set.Find(p => p.Vehicle is MotorizedVehicle);
            if (oldLocomotive != null)
            {
                set.Remove(oldLocomotive);
                Object.Destroy(oldLocomotive.GameObject);
            }
            set.Insert(0, part);
        }
        else
        {
            set.Add(part);
        }
        LineUp();
    }

    /// <summary>The locomotive and its wagons, taken out of the garage; null while there is no locomotive.</summary>
    public static Part[] GetCompletedTrainSet()
    {
        set.RemoveAll(p => p == null);
        if (set.Count == 0 || !(set[0].Vehicle is MotorizedVehicle))
        {
            return null;
        }
        Part[] train = set.ToArray();
        set.Clear();
        return train;
    }

    /// <summary>A train waiting by the garage button comes in as the garage opens: out of its set, its parts in the line again.</summary>
    public static void TakeIn(Part[] waiting)
    {
        if (waiting == null)
        {
            return;
        }
        ((MotorizedVehicle)waiting[0].Vehicle).ClearFollowers();
        TrainSetManager.UnregisterTrainSet(waiting);
        TrainSetButton.Reset();
        foreach (Part part in waiting)
        {
            AddPartToSet(part);
        }
    }

    // Head first along +x, each vehicle behind the one before, under the garage's own object (not part of the world).
    private static void LineUp()
    {
        if (garage == null)
        {
            garage = new GameObject("TrainGarage").transform;
        }
        float x = 0f;
        for (int i = 0; i < set.Count; i++)
        {
            Vehicle vehicle = set[i].Vehicle;
            set[i].Transform.parent = garage;
            set[i].Transform.localScale = Vector3.one;
            set[i].Transform.rotation = Quaternion.Euler(0f, 90f, 0f);
            x -= vehicle.FrontLength;
            set[i].Transform.position = floor + Vector3.right * x;
            x -= vehicle.RearLength;
        }
    }
}
