/*
 * Drives a character or animal part's animator and joy effects as it is picked up, dropped into a
 * CharacterSlot or onto the ground, and as the game changes state or a train starts. Init
 * registers the component on its Part and, for animals, makes sure an EventAudio exists; Start
 * matches the animator to the current mode and slot, subscribes to GameEventManager events and
 * registers with MissionManager, and OnDestroy undoes both. The current slot is shared state:
 * CharacterSlot.AddCharacter writes it through the Slot property, and posing and joy decisions
 * read it. Two flags and 60-second coroutines limit train-start joy so that it fires once, and a
 * later drop starts a cooldown before it can fire again.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class Character : PartComponent
{
	public Animator animator;
	public bool isAnimal;
	public AnimalAudioManager.AnimalType animalType;
	/// <summary>
	/// Counts feedings that produced a joy effect. It is capped at 3 and set back to 0 by
	/// ResetFeedCounterRoutine.
	/// </summary>
	int feedCounter;
	CharacterSlot currentSlot;

	public EventAudio eventAudio;

	/// <summary>
	/// Cleared after one train-start joy and set again only by JoyCooldownRoutine.
	/// </summary>
	bool giveJoyWhenTrainStarts = true;
	/// <summary>
	/// Set when train-start joy fires, so that the next drop outside a vehicle starts the 60-second
	/// cooldown.
	/// </summary>
	bool startJoyCooldownOnDrop = false;

    bool hasLeftStationByTrain;
    
    public override void Init(Part initializer)
    {
        base.Init(initializer);

        part.MakeCharacter(this);

        eventAudio = GetComponent<EventAudio>();
        // Add Event Audio Component to animals that don't have it yet
        if (isAnimal)
        {
            if (eventAudio == null)
            {
                eventAudio = gameObject.AddComponent<EventAudio>();
            }

            // Set even when the component already existed, so the audio type always follows
            // animalType.
            eventAudio.AnimalAudioType = animalType;
        }
    }

    
    private void OnEnable()
	{
		// Resets feeding and joy state each time the component is enabled, including the first
		// enable before Start.
		feedCounter = 0;
		giveJoyWhenTrainStarts = true;
		startJoyCooldownOnDrop = false;
	}

    void Start()
    {
        if (GameController.InPlayMode)
        {
            // Replays the Build-to-Play switch handler so that pose and the animal Idle/InWagon
            // triggers are applied as if play mode had just begun.
            HandleonSwitchedGameStateEvent(GameState.BuildMode, GameState.PlayMode);
        }
        else
        {
            animator.SetTrigger("Freeze");
        }

        // Slot may already be assigned by CharacterSlot.AddCharacter before Start runs, for
        // example when a container loads its occupants.
        if( currentSlot != null )
        {
            if (currentSlot.CharacterContainer.Part.IsVehicle)
            {
                if (isAnimal)
                {
                    // Animals get a one-shot trigger, humans a bool. OnPickUp clears that bool,
                    // and only for humans.
                    animator.SetTrigger("InWagon");
                }
                else
                {
                    animator.SetBool("InWagon", true);
                }
            }
        }

        GameEventManager.onSwitchedGameStateEvent += HandleonSwitchedGameStateEvent;
		GameEventManager.onTrainStarting += HandleTrainStartingEvent;

        MissionManager.RegisterCharacter(part);

        if (!part.HasMission)
        {
            // Characters without a mission are queued as candidate mission targets.
            MissionManager.AddPartToMissionTargetQueue(part);
        }
    }

    public void OnWasFeededConsumableItem()
    {
        animator.SetTrigger("Eat");

        // Example: three feedings in a row each play joy and start their own 60-second reset. The
        // first reset to finish sets the count to 0, not one lower. A fourth feeding before then
        // only plays Eat. A FeedAnimalMission returns before counting, so it gets no joy here.
        if (feedCounter < 3)
        {
            if (part.HasMission && part.Mission is FeedAnimalMission)
            {
                return;
            }

            feedCounter++;
            JoyEffect.StartJoyEffect(part.Transform, JoyEffect.Type.regular);
            StartCoroutine(ResetFeedCounterRoutine());
        }
    }

	IEnumerator ResetFeedCounterRoutine()
	{
		yield return new WaitForSeconds(60f);
		feedCounter = 0;
	}

    public void HandleTrainStartingEvent(Vehicle train)
    {
        // Slot and currentSlot are the same field. Joy needs a seat in a vehicle slot and no
        // mission, and the train must be this vehicle or one in the same train set.
        if (giveJoyWhenTrainStarts && !part.HasMission && Slot != null && Slot.CharacterContainer.Part.IsVehicle) {
            Vehicle vehicle = currentSlot.CharacterContainer.Part.Vehicle;

			if(vehicle == train || TrainSetManager.ArePartOfSameSet(vehicle.Part, train.Part)) {
				ExpressJoy(true, false);
				giveJoyWhenTrainStarts = false;
				// Blocks further train-start joy until a drop outside a vehicle has run the
				// cooldown.
				startJoyCooldownOnDrop = true;
			}
        }
    }

    
    public void HandleonSwitchedGameStateEvent(GameState oldGameState, GameState newGameState)
    {
        // Leaving play mode always freezes the animator, whatever the new state is. Only entering
        // play mode from another state re-poses.
        if (oldGameState == GameState.PlayMode)
        {
            animator.SetTrigger("Freeze");
        }
        else if(newGameState == GameState.PlayMode)
        {
            if (currentSlot != null)
            {
                SetPose(currentSlot.slotPose);
            }
            else
            {
                SetPose(CharacterPose.Stand);
            }

            if (isAnimal)
            {
                // Animals on the ground or in a non-vehicle container idle, and animals in a
                // vehicle slot use the wagon animation.
                if ( currentSlot == null || ( currentSlot != null && !currentSlot.CharacterContainer.Part.IsVehicle ) ) {
                    animator.SetTrigger("Idle");
                }
                else
                {
                    animator.SetTrigger("InWagon");
                }
            }
        }
    }

    public void OnPickUp()
    {
        // Reparenting to the parts group detaches the character from the slot transform so it no
        // longer moves with the container.
        part.Transform.parent = GameController.PartsGroup;
        SetPose(CharacterPose.Stand);
        part.SetTouchColliderShouldCollide(true);

        if (!isAnimal)
        {
            animator.SetBool("InWagon", false);
        }

        if (GameController.InPlayMode)
        {
            animator.SetTrigger("InAir");
        }
        else if (GameController.InBuildMode)
        {
            animator.SetTrigger("Freeze");
        }

        if (currentSlot != null)
        {
            // The slot drops its reference, but currentSlot stays set so OnCantDropCharacter and a
            // null-slot drop can put the character back.
            currentSlot.OnRemovedCharacter();
        }

        if( part.Mission != null )
        {
            part.Mission.ShowMissionBubble(true);
        }

        hasLeftStationByTrain = false;
    }

    public void OnDropInSlot(CharacterSlot dropSlot)
    {
        animator.SetBool("InAir", false);

        // A null slot falls back to the previous slot, so either an argument or an earlier slot
        // must exist.
        if (dropSlot == null)
        {
            dropSlot = currentSlot;
        }

        part.SetTouchColliderShouldCollide(false);
        // AddCharacter sets Slot to dropSlot, which is why the check below reads currentSlot as
        // the new slot.
        dropSlot.AddCharacter(part);
        dropSlot.HideFreeSlotIndicator();

        // Passing true as stoppedHovering closes a roof or front that opened while the character
        // hovered over the slot.
        dropSlot.CharacterContainer.OnHoverOverSlot(dropSlot, true);

        if (dropSlot.CharacterContainer.Part.IsVehicle)
        {
            if (isAnimal)
            {
                animator.SetTrigger("InWagon");
            }
            else
            {
                animator.SetBool("InWagon", true);
            }
        }

        if (GameController.InPlayMode)
        {
            GameEventManager.ThrowMovedCharacterDuringPlayEvent(part);

            // The cooldown starts only when the character is placed outside a vehicle.
            if (startJoyCooldownOnDrop && !currentSlot.CharacterContainer.Part.IsVehicle)
            {
                StartCoroutine(JoyCooldownRoutine());
            }
        }
    }

    public void OnDropOnGround(Vector3 groundPosition)
    {
        currentSlot = null;
        // Position is applied in every mode, but rotation and scale are reset only in play mode.
        part.Transform.position = groundPosition;

        if (GameController.InPlayMode)
        {
            animator.SetBool("InAir", false);
            SetPose(CharacterPose.Stand);

            part.Transform.rotation = Quaternion.identity;
            part.Transform.localScale = Vector3.one;

            GameEventManager.ThrowMovedCharacterDuringPlayEvent(part);

            if (startJoyCooldownOnDrop)
            {
                StartCoroutine(JoyCooldownRoutine());
            }
        }
    }

	IEnumerator JoyCooldownRoutine()
	{
		// The flag is cleared first so that repeated drops during the wait don't start more
		// cooldowns.
		startJoyCooldownOnDrop = false;
		yield return new WaitForSeconds(60f);
		giveJoyWhenTrainStarts = true;
	}

    public void OnCantDropCharacter()
    {
        if (currentSlot != null)
        {
            // Occupy Current slot
            OnDropInSlot(currentSlot);
        }
        else
        {
            // Return to materials menu
            part.PartMover.TryReturnToPickupState();
        }
    }

    public void EnablePickUp(bool enable)
    {
        // Turning off the touch collider is how containers stop occupants from being picked up
        // while their train runs.
        part.touchCollider.enabled = enable;
    }

    public CharacterSlot Slot
    {
        get { return currentSlot; }
        set { currentSlot = value; }
    }

    public void SetPose(CharacterPose pose)
    {
        if (!isAnimal)
        {
            // The trigger name is the enum value's name, so the animator needs a trigger for each
            // CharacterPose. Animals ignore pose.
            animator.SetTrigger(pose.ToString());
        }

        if (GameController.InBuildMode || GameController.InTrainGarageMode)
        {
            // Build and garage modes freeze right after posing, so the pose is shown as a still.
            animator.SetTrigger("Freeze");
        }
    }

    public void ExpressJoy(bool sprayStars, bool isGoldenStars)
    {
        animator.SetTrigger("Happy");
        if (sprayStars)
        {
            if (isGoldenStars)
            {
                JoyEffect.StartJoyEffect(part.Transform, JoyEffect.Type.special);
            }
            else
            {
                JoyEffect.StartJoyEffect(part.Transform, JoyEffect.Type.regular);
            }
        }
    }

    void OnDestroy()
    {
        MissionManager.UnregisterCharacter(part);
        // Mirrors the subscriptions made in Start.
        GameEventManager.onSwitchedGameStateEvent     -= HandleonSwitchedGameStateEvent;
        GameEventManager.onTrainStarting -= HandleTrainStartingEvent;
    }
}
