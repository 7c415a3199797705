/*
 * Holds cargo parts as children of fixed slot transforms, and a slot counts as free exactly when
 * it has no children. Cargo enters through AddCargoInSlot, which is instant, or LerpCargoToSlot, a
 * 0.2-second DOTween move. Both set the cargo's container reference, reparent it and throw the
 * added-cargo event that Cargo listens to; the instant path throws it only in play mode. Saving
 * stores each slot's cargo as contained part data in the level and keeps the returned indexes.
 * Loading recreates those parts and puts them back into their saved slots.
 */
using UnityEngine;
using DG.Tweening;
using System.Collections.Generic;
using System;

public class CargoContainer : PartComponent
{
    public CargoType cargoType;
    public Transform[] cargoSlots;

    public override void Init(Part initializer)
    {
        base.Init(initializer);
        initializer.MakeCargoContainer(this);
    }

    public override void AddStateData(PartStateData partStateData, LevelData levelData)
    {
        // Rebuilt on every save; each entry is an index into the level's contained objects, as
        // returned by AddContainedPartStateData.
        partStateData.indexesOfContainedCargo = new List<int>();

        for (int i = 0; i < cargoSlots.Length; i++)
		{
            Part cargo = GetCargoInSlot(i);

            if (cargo != null)
            {
                ContainedPartStateData cargoData = new ContainedPartStateData();
                cargoData.containedPart = cargo.GetPartStateData(levelData);
                // The slot index is kept so gaps survive a reload; cargo only in slot 2 gives one
                // entry with containedInSlot 2.
                cargoData.containedInSlot = i;

                partStateData.indexesOfContainedCargo.Add(levelData.AddContainedPartStateData(cargoData));
            }
        }
    }

    public override void ApplyStateData(PartStateData partStateData, LevelData levelData)
    {
        for (int i = 0; i < partStateData.indexesOfContainedCargo.Count; i++)
        {
            ContainedPartStateData cargoData = levelData.containedObjects[partStateData.indexesOfContainedCargo[i]];

            Part part = PartCreator.Create(cargoData.containedPart, levelData, GameController.PartsGroup);

            // Placed directly, without checking the slot type or whether the slot is free.
            AddCargoInSlot(cargoData.containedInSlot, part);
        }
    }

    public bool TryAddCargo(Part cargo)
    {
        if (cargo.IsCargo && cargo.Cargo.IsCargoType(cargoType))
        {
            for (int i = 0; i < cargoSlots.Length; i++)
            {
                // The first free slot in array order takes the cargo.
                if (cargoSlots[i].childCount == 0)
                {
                    AddCargoInSlot(i, cargo);
                    return true;
                }

                // In train garage mode with every slot full, this fires at slot 0: the old cargo
                // is destroyed and replaced.
                if (GameController.InTrainGarageMode && !HasFreeSlot())
                {
                    //Replace resource 
                    GameObject.Destroy(cargoSlots[i].GetChild(0).gameObject);
                    AddCargoInSlot(i, cargo);
                    return true;
                }
            }
        }

        return false;
    }

    public void AddCargoByLerp(Part cargo, Action<bool> onComplete)
    {
        if (cargo.IsCargo && cargo.Cargo.IsCargoType(cargoType))
        {
            for (int i = 0; i < cargoSlots.Length; i++)
            {
                if (cargoSlots[i].childCount == 0)
                {
                    // Returns as soon as the tween starts; onComplete(true) fires when the move
                    // ends.
                    LerpCargoToSlot(i, cargo, () => onComplete(true));
                    return;
                }
            }
        }

        // Called synchronously with false when the type does not match or no slot is free.
        onComplete(false);
    }

    public bool TryAddCargoInSlot(Part cargo, int slotIndex)
    {
        // Unlike TryAddCargo, this does not check the cargo type.
        if (slotIndex >= 0 && slotIndex < cargoSlots.Length && cargo.IsCargo && cargoSlots[slotIndex].childCount == 0)
        {
            AddCargoInSlot(slotIndex, cargo);
            return true;
        }

        return false;
    }

    public bool HasFreeSlot()
    {
        for (int i = 0; i < cargoSlots.Length; i++)
        {
            if (cargoSlots[i].childCount == 0)
            {
                return true;
            }         
        }

        return false;
    }

    public int GetRandomFreeSlotIndex()
    {
        List<int> freeSlotIndexes = new List<int>();
        for (int i = 0; i < cargoSlots.Length; i++)
        {
            if (cargoSlots[i].childCount == 0)
            {
                freeSlotIndexes.Add(i);
            }
        }

        if (freeSlotIndexes.Count == 0)
        {
            // -1 means every slot is occupied.
            return -1;
        }
        else
        {
            // Uniform choice among free slots; if slots 0 and 3 are free, either one can come
            // back.
            int ramdomSlotIndex = UnityEngine.Random.Range(0, freeSlotIndexes.Count);
            return freeSlotIndexes[ramdomSlotIndex];
        }
    }

    private void AddCargoInSlot(int slotIndex, Part part)
    {
        // Set before reparenting and before the event, so handlers already see this container.
        part.Cargo.cargoContainer = this;

        part.Transform.parent = cargoSlots[slotIndex];
        part.Transform.localPosition = Vector3.zero;
        part.Transform.localRotation = Quaternion.identity;
        part.Transform.localScale = Vector3.one;

        // Outside play mode, cargo is placed without notifying event listeners.
        if (GameController.InPlayMode)
        {
            GameEventManager.ThrowAddedCargoToSlotEvent(part, this, slotIndex);
            TutorialEventManager.ThrowAddedCargoToSlotEvent(part, this, slotIndex);
        }
    }

    private void LerpCargoToSlot(int slotIndex, Part part, Action onComplete)
    {
        part.Cargo.cargoContainer = this;

        // Reparenting right away marks the slot as occupied during the tween; the parent setter
        // keeps the world position, and the tween then moves the cargo to the slot origin.
        part.Transform.parent = cargoSlots[slotIndex];
        part.Transform.localRotation = Quaternion.identity;
        part.Transform.localScale = Vector3.one;

        part.Transform.DOLocalMove(Vector3.zero, 0.2f)
            .OnComplete(() =>
            {
                onComplete();
                // Unlike AddCargoInSlot, this event is thrown in any mode, after the caller's
                // callback.
                GameEventManager.ThrowAddedCargoToSlotEvent(part, this, slotIndex);
            });
    }

	public bool HasCargo()
	{
		for (int i = 0; i < cargoSlots.Length; i++)
		{
			if (cargoSlots[i].childCount > 0)
			{
				return true;
			}
		}
		
		return false;
	}

	public bool HasConsumableCargo(out Part consumableCargo)
	{
		consumableCargo = null;

		for (int i = 0; i < cargoSlots.Length; i++)
		{
			if (cargoSlots[i].childCount > 0)
			{
                Part cargo = GetCargoInSlot(i);

                // Returns the first consumable in slot order.
                if(cargo.Cargo.consumableItemType != ConsumableItemType.None)
                {
                    consumableCargo = cargo;
                    return true;
                }
			}
		}

		return false;
	}

    public Part GetCargoInSlot(int slotIndex)
    {
        if (slotIndex >= 0 && slotIndex < cargoSlots.Length)
        {
            // Searches the slot and its children for a Part; returns null for an empty slot.
            return cargoSlots[slotIndex].GetComponentInChildren<Part>();
        }

        return null;
    }

    public Transform GetCargoSlot(int index)
    {
        if (index >= 0 && index < cargoSlots.Length)
        {
            return cargoSlots[index];
        }

        return null;
    }
}
