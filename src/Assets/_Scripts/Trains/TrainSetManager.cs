using System.Collections.Generic;

/// <summary>Keeps the trains as sets of parts: a locomotive and the wagons that follow it, or a single car.</summary>
public static class TrainSetManager
{
    private static readonly List<Part[]> trainSets = new List<Part[]>();

    // A part is in one set at a time: registering a set takes its parts out of the sets they were in.
    public static void RegisterTrainSet(Part[] parts)
    {
        UnregisterTrainSet(parts);
        trainSets.Add(parts);
    }

    public static void UnregisterTrainSet(Part[] parts)
    {
        for (int i = trainSets.Count - 1; i >= 0; i--)
        {
            List<Part> remaining = new List<Part>(trainSets[i]);
            remaining.RemoveAll(p => System.Array.IndexOf(parts, p) >= 0);
            if (remaining.Count == 0)
            {
                trainSets.RemoveAt(i);
            }
            else if (remaining.Count < trainSets[i].Length)
            {
                trainSets[i] = remaining.ToArray();
            }
        }
    }

    public static bool IsPartOfSet(Part part)
    {
        return GetSetContaining(part) != null;
    }

    public static Part[] GetSetContaining(Part part)
    {
        for (int i = 0; i < trainSets.Count; i++)
        {
            if (System.Array.IndexOf(trainSets[i], part) >= 0)
            {
                return trainSets[i];
            }
        }
        return null;
    }

    public static Part GetFirstInSetContaining(Part part)
    {
        Part[] set = GetSetContaining(part);
        return set != null ? set[0] : null;
    }

    public static bool ArePartOfSameSet(Part a, Part b)
    {
        Part[] set = GetSetContaining(a);
        return set != null && System.Array.IndexOf(set, b) >= 0;
    }
}
