/*
 * A lead vehicle driven by a PathingAI that pulls a list of follower vehicles; AddFollowVehicle,
 * RemoveFollowVehicle and ClearFollowers keep the list and the PathingAI's follower AIs in step.
 * Followers are parented to this part, and their local poses are recorded by
 * SaveFollowerInformation and reapplied by ApplyFollowerInformation. Saving writes those poses and
 * each follower as a contained-part record; loading rebuilds the followers and registers them with
 * this vehicle as one train set. Most methods use _pathingAI, which Init sets and only logs an
 * error about when missing.
 */
using UnityEngine;
using System.Collections.Generic;

public class MotorizedVehicle : Vehicle
{
    public ParticleSystem steamParticleBurst;

    private List<Vehicle> _followers = new List<Vehicle>();
    private PathingAI _pathingAI;

    /// <summary>
    /// Indexed like the train set given to SaveFollowerInformation; slot 0 belongs to this vehicle
    /// and keeps its default value.
    /// </summary>
    private Vector3[] pickupPositions;
    private Quaternion[] pickupRotations;

    public PathingAI PathingAI
    {
        get
        {
            return _pathingAI;
        }
    }

    public List<Vehicle> Followers
    {
        get
        {
            return _followers;
        }
    }

    public override void AddStateData(PartStateData partStateData, LevelData levelData)
    {
        base.AddStateData(partStateData, levelData);

        // Needs both pickup arrays filled, with pickupRotations at least as long as
        // pickupPositions, because one loop index serves both.
        partStateData.pickupPositions = new SerializableVector3[pickupPositions.Length];
        partStateData.pickupRotations = new SerializableQuaternion[pickupRotations.Length];
        for (int i = 0; i < pickupPositions.Length; i++)
        {
            partStateData.pickupPositions[i] = new SerializableVector3(pickupPositions[i]);
            partStateData.pickupRotations[i] = new SerializableQuaternion(pickupRotations[i]);
        }

        partStateData.indexesOfFollowers = new List<int>();
        for (int i = 0; i < _followers.Count; i++)
        {
            ContainedPartStateData containedPartStateData = new ContainedPartStateData();
            // Each follower becomes its own contained-part record in levelData; only the returned
            // index is kept here, and containedInSlot records its place in the list.
            containedPartStateData.containedPart = _followers[i].Part.GetPartStateData(levelData);
            containedPartStateData.containedInSlot = i;
            partStateData.indexesOfFollowers.Add(levelData.AddContainedPartStateData(containedPartStateData));
        }

    }

    public override void ApplyStateData(PartStateData partStateData, LevelData levelData)
    {
        base.ApplyStateData(partStateData, levelData);
        if (partStateData.pickupPositions != null && partStateData.pickupRotations != null)
        {
            pickupPositions = new Vector3[partStateData.pickupPositions.Length];
            pickupRotations = new Quaternion[partStateData.pickupRotations.Length];
            for (int i = 0; i < pickupPositions.Length; i++)
            {
                pickupPositions[i] = partStateData.pickupPositions[i].ConvertToVector3();
                pickupRotations[i] = partStateData.pickupRotations[i].ConvertToQuaternion();
            }
        }

        if (partStateData.indexesOfFollowers != null)
        {
            // Followers are rebuilt under VehiclesGroup, reparented to this part and added through
            // AddFollowVehicle, which needs _pathingAI from Init.
            for (int i = 0; i < partStateData.indexesOfFollowers.Count; i++)
            {
                ContainedPartStateData containedDataStateData = levelData.containedObjects[partStateData.indexesOfFollowers[i]];
                Part follower = PartCreator.Create(containedDataStateData.containedPart, levelData, GameController.VehiclesGroup);
                follower.Transform.parent = part.Transform;
                AddFollowVehicle(follower.Vehicle);
            }
        }

        // This vehicle comes first, then the followers in list order, e.g. [this, f0, f1] for two
        // followers; with none saved, a one-part set is registered.
        Part[] parts = new Part[1 + _followers.Count];
        parts[0] = part;
        for (int i = 1; i < parts.Length; i++)
        {
            parts[i] = _followers[i - 1].Part;
        }
        TrainSetManager.RegisterTrainSet(parts);
    }

    public override void Init(Part initializer)
    {
        base.Init(initializer);

        _pathingAI = this.AI as PathingAI;
        if (_pathingAI == null)
        {
            Debug.LogError("Missing PathingAI on MotorizedVehicle", this.gameObject);
        }
    }

    protected override void Update()
    {
        if (GameController.CurrentGameState == GameState.PlayMode && animator != null)
        {
            // Animator speed is current speed × flip × multiplier × 0.4, set only in play mode.
            animator.SetFloat(speedParam, _pathingAI.CurrentSpeed * _pathingAI.CurrentFlip * _pathingAI.speedMultiplier * 0.4f);
        }
    }

    public override bool IsMoving()
    {
        MotionState state = _pathingAI.GetMotionState();
        if (state == MotionState.running)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// trainSet[0] is taken to be this vehicle and skipped; every other part is parented here and
    /// its local pose stored at the same index, so a three-part set fills slots 1 and 2.
    /// </summary>
    public void SaveFollowerInformation(Part[] trainSet)
    {
        pickupPositions = new Vector3[trainSet.Length];
        pickupRotations = new Quaternion[trainSet.Length];
        for (int i = 1; i < trainSet.Length; i++)
        {
            trainSet[i].Transform.parent = this.Part.Transform;
            pickupPositions[i] = trainSet[i].Transform.localPosition;
            pickupRotations[i] = trainSet[i].Transform.localRotation;
            AddFollowVehicle(trainSet[i].Vehicle);
        }
    }

    public void ApplyFollowerInformation(Part[] trainSet)
    {
        // Poses are restored only when the set has exactly the saved length; the local values
        // apply relative to each part's current parent.
        if (pickupPositions.Length == trainSet.Length && pickupRotations.Length == trainSet.Length)
        {
            for (int i = 1; i < trainSet.Length; i++)
            {
                trainSet[i].Transform.localPosition = pickupPositions[i];
                trainSet[i].Transform.localRotation = pickupRotations[i];
            }
        }
    }

    public void AddFollowVehicle(Vehicle vehicle)
    {
        // Duplicates are ignored; for a follower whose AI is not a FollowerAI, null is passed to
        // the PathingAI.
        if (!_followers.Contains(vehicle))
        {
            _followers.Add(vehicle);
            _pathingAI.AddFollowerAI(vehicle.AI as FollowerAI);
        }
    }

    public void RemoveFollowVehicle(Vehicle vehicle)
    {
        // The follower stays parented to this part.
        _followers.Remove(vehicle);
        _pathingAI.RemoveFollowerAI(vehicle.AI as FollowerAI);
    }

    public void ClearFollowers()
    {
        _followers.Clear();
        _pathingAI.ClearFollowerAIs();
    }

    /// <summary>
    /// This vehicle comes first when it is a container, then the followers in list order;
    /// GetCargoContainers uses the same order.
    /// </summary>
    public List<CharacterContainer> GetCharacterContainers()
    {
        List<CharacterContainer> containers = new List<CharacterContainer>();
        if (part.IsCharacterContainer)
        {
            containers.Add(part.CharacterContainer);
        }
        for (int i = 0; i < _followers.Count; i++)
        {
            if (_followers[i].Part.IsCharacterContainer)
            {
                containers.Add(_followers[i].Part.CharacterContainer);
            }
        }
        return containers;
    }

    public List<CargoContainer> GetCargoContainers()
    {
        List<CargoContainer> containers = new List<CargoContainer>();
        if (part.IsCargoContainer)
        {
            containers.Add(part.CargoContainer);
        }
        for (int i = 0; i < _followers.Count; i++)
        {
            if (_followers[i].Part.IsCargoContainer)
            {
                containers.Add(_followers[i].Part.CargoContainer);
            }
        }
        return containers;
    }

    public void EmitSteamParticleBurst()
    {
        if (steamParticleBurst != null)
            steamParticleBurst.Play();

    }
}
