using System;
using UnityEngine;

/// <summary>The train garage, where a train is assembled from the garage tray's parts before it rolls out.</summary>
public static class TrainGarage
{
    public static void AddPartToSet(Part part)
    {
        throw new NotImplementedException("TrainGarage: issue 7");
    }

    public static Part[] GetCompletedTrainSet()
    {
        throw new NotImplementedException("TrainGarage: issue 7");
    }
}
