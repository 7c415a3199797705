/*
 * A cargo part that registers its touch collider and itself with MissionManager on Init, and plays
 * one joy effect when the train it is loaded on starts. Moving into or out of a vehicle container
 * marks it as loaded. The first start of its own train set then plays the effect and blocks
 * further joy. A later move between non-vehicle containers re-enables joy after a 60-second
 * cooldown. OnEnable resets these flags, and OnDestroy removes every registration and handler and
 * can spawn a smoke puff.
 */
using UnityEngine;
using System.Collections;

public class Cargo : PartComponent
{
    public CargoType cargoType;
	public ConsumableItemType consumableItemType;
    public Collider cargoCollider;
    [HideInInspector]
    public CargoContainer cargoContainer;

    /// <summary>
    /// Set when a play-mode move involves a vehicle container; cleared by moves between non-vehicle
    /// containers.
    /// </summary>
    private bool hasBeenLoadedOnTrain = false;
    private bool giveJoyOnTrainStart = true;
    private bool startJoyCoolDownOnOffload = false;
    private bool createSmokePuffOnDestroy = false;

    public override void Init(Part initializer)
    {
        base.Init(initializer);
        part.MakeCargo(this);

        if (cargoCollider != null)
        {
            ReferenceManager.RegisterTouchCollider(part, cargoCollider);
        }

        MissionManager.RegisterCargo(part);
        MissionManager.AddPartToMissionTargetQueue(part);
    }

	private void OnEnable()
	{
		hasBeenLoadedOnTrain = false;
		giveJoyOnTrainStart = true;
		startJoyCoolDownOnOffload = false;
	}

	void Start () 
	{
		GameEventManager.onAddedCargoToSlot += HandleAddedCargoToSlotEvent;
		GameEventManager.onTrainStarting += HandleTrainStartingEvent;
	}

	public void HandleAddedCargoToSlotEvent(Part cargo, CargoContainer container, int slotIndex)
	{
		if (GameController.InPlayMode)
		{
			if (cargo == part)
			{
				// CargoContainer sets cargoContainer to the new container before it throws this
				// event, so both sides of the test refer to the new container.
				if (cargoContainer.Part.IsVehicle ||  container.Part.IsVehicle) //Loaded or offloaded
				{
					hasBeenLoadedOnTrain = true;
				}
				else if(!cargoContainer.Part.IsVehicle &&  !container.Part.IsVehicle) //Just moved between uncoupled carts
				{
					hasBeenLoadedOnTrain = false;

					if(startJoyCoolDownOnOffload)
					{
						// Each such move starts its own coroutine; joy returns 60 seconds after
						// the move.
						StartCoroutine(JoyOnTrainStartCoolDown());
					}
				}
			}
		}
	}

	public void HandleTrainStartingEvent(Vehicle train)
	{
		if(giveJoyOnTrainStart && hasBeenLoadedOnTrain && cargoContainer != null)
		{
			if(cargoContainer.Part.IsVehicle) 
			{ 
				// Only the starting train itself, or a part of the same train set, triggers joy.
				if(cargoContainer.Part == train.Part || TrainSetManager.ArePartOfSameSet(cargoContainer.Part, train.Part))
				{
					// Joy is used up even when the part has a mission; in that case no effect
					// plays and the cooldown is not armed.
					giveJoyOnTrainStart = false;

                    if(Part.HasMission)
                    {
                        return;
                    }

					JoyEffect.StartJoyEffect(part.Transform, JoyEffect.Type.regular);
					startJoyCoolDownOnOffload = true;
				}
			}
		}
	}

	private IEnumerator JoyOnTrainStartCoolDown()
	{
		// Unity stops coroutines when the GameObject is deactivated, and OnEnable resets
		// giveJoyOnTrainStart to true anyway.
		yield return new WaitForSeconds(60);
		giveJoyOnTrainStart = true;
	}

    public bool IsCargoType(CargoType type)
    {
		return type == cargoType;
	}

    public void DestroyWithSmokePuff(float delay)
    {
		createSmokePuffOnDestroy = true;
        // The delay is in seconds; the puff itself is spawned in OnDestroy.
        GameObject.Destroy(this.gameObject, delay);
    }

    void OnDestroy()
    {
        if (cargoCollider != null)
        {
            ReferenceManager.UnregisterCollider(cargoCollider);
        }

        MissionManager.UnregisterCargo(part);

		GameEventManager.onAddedCargoToSlot -= HandleAddedCargoToSlotEvent;
		GameEventManager.onTrainStarting -= HandleTrainStartingEvent;

		if (createSmokePuffOnDestroy)
		{
			Vector3 position = part.Transform.position;
			// Keeps the puff at least at height 1; for example, y = 0.3 becomes 1.
			position.y = Mathf.Max(1, position.y);
			SmokePuff.Create(position);
		}
    }
}
