/*
 * A mission that sends a character to a location part picked at random from
 * MissionManager.LocationsInWorld, where the target is identified only by its GameObject name.
 * CanBeAssignedTo picks the target and stores its name, so it must succeed before AssignTo.
 * AssignTo then subscribes to character-move events, and each event checks whether the character
 * sits in the named location's container or is near a location that cannot hold it. On arrival the
 * mission unsubscribes, makes the character show joy and completes. The bubble icon is loaded from
 * Resources by the location name.
 */
using UnityEngine;
using System.Collections.Generic;

public class TravelToLocationMission : Mission
{
	/// <summary>
	/// All later lookups match locations by this name, so every location that shares the name
	/// counts as the target.
	/// </summary>
	private string targetLocationName;

	public TravelToLocationMission() //Constructor
	{
	}

	public override bool PreconditionsExist()
	{
		// This mission is offered only while at least one location exists.
		if(MissionManager.LocationsInWorld.Count > 0)
		{ 
			return true;
		}

		return false;
	}

	public override bool CanBeAssignedTo(Part part)
	{
		// Only characters qualify, and never the part that is currently selected.
		if (part.IsCharacter && Part.currentSelectedPart != part)
		{
			// Characters seated in a vehicle are excluded; free characters and those in
			// non-vehicle containers pass.
			if(part.Character.Slot == null || !part.Character.Slot.CharacterContainer.Part.IsVehicle)
			{
				List<Part> possibleTargetLocations = new List<Part>();

				//Gather all possible target destinations
				for(int i = 0; i < MissionManager.LocationsInWorld.Count; i++)
				{
					// A location qualifies if it is not a container, or if it is a container that
					// can hold this character.
					if(!MissionManager.LocationsInWorld[i].IsCharacterContainer || (MissionManager.LocationsInWorld[i].IsCharacterContainer && MissionManager.LocationsInWorld[i].CharacterContainer.CanContain(part)))
					{
						// It must also be far from the character, and the character must not
						// already be in it or near it.
						if(MissionManager.LocationsInWorld[i].Location.IsFarFrom(part) && !IsNearOrInLocation(part.Character, MissionManager.LocationsInWorld[i].GameObject.name))
						{
							possibleTargetLocations.Add(MissionManager.LocationsInWorld[i]);
						}
					}
				}

				//Select mission target from possible target destinations
				if(possibleTargetLocations.Count > 0)
				{ 
					// Integer Random.Range excludes the upper bound, so any index from 0 to
					// Count-1 can be chosen.
					int randomLocationIndex = Random.Range(0, possibleTargetLocations.Count);
					targetLocationName = possibleTargetLocations[randomLocationIndex].GameObject.name;

					// The stored name is overwritten on every successful check, even if AssignTo
					// never follows.
					return true;
				}
			}
		}
		
		return false;
	}

	public override void AssignTo(Part part)
	{
		base.AssignTo(part);
		// isListening tells OnDestroy whether the handler still needs removing.
		GameEventManager.onMovedCharacterDuringPlay += HandleMovedCharacterDuringPlayEvent;
		isListening = true;
	}

	protected override bool CanBeCompleted()
	{
		//Check if missionTarget is not already in target location
		if(IsInTargetLocation() || IsNearTargetLocation(missionTarget.Character))
		{
			// A character that is already there has nothing left to do.
			return false;
		}

		//Check if targetLocation still exists
		for(int i = 0; i < MissionManager.LocationsInWorld.Count; i++)
		{
			// The mission stays valid only while a location with the stored name still exists.
			if(MissionManager.LocationsInWorld[i].GameObject.name == targetLocationName)
			{ 
				return true;
			}
		}

		return false;
	}

	public void HandleMovedCharacterDuringPlayEvent(Part character)
	{
		bool destinationReached = false;
		
		//Evaluate missions progress
		if(character == missionTarget)
		{
			// When the mission's own character moves, being inside the location or near it counts
			// as arrival.
			if(IsInTargetLocation() || IsNearTargetLocation(character.Character))
			{
				destinationReached = true;
			}
		}
		else if(character.GameObject.name == targetLocationName)
		{
			// When the target location part itself moves, for example a vehicle, arriving near the
			// character also completes the mission.
			if(IsNearTargetLocation(missionTarget.Character))
			{ 
				destinationReached = true;
			}
		}

		//Complete mission
		if(destinationReached)
		{
			// The handler is removed first, so completion runs only once.
			GameEventManager.onMovedCharacterDuringPlay -= HandleMovedCharacterDuringPlayEvent;
			isListening = false;
			missionTarget.Character.ExpressJoy(true, true);
			OnMissionComplete();
		}
	}
 
	private bool IsInTargetLocation()
	{
		if(missionTarget.Character.Slot != null)
		{
			// Counts as inside when the character's slot belongs to a container part with the
			// target name.
			if(missionTarget.Character.Slot.CharacterContainer.Part.GameObject.name == targetLocationName)
			{
				return true;
			}
		}

		return false;
	}

	private bool IsNearTargetLocation(Character character)
	{
		for(int i = 0; i < MissionManager.LocationsInWorld.Count; i++)
		{
			if(MissionManager.LocationsInWorld[i].GameObject.name == targetLocationName)
			{ 
				// Nearness is measured for missionTarget, but the animal check uses the passed
				// character. A container counts as reached by nearness only when it cannot hold
				// that kind of character; otherwise the character must be inside it.
				if(MissionManager.LocationsInWorld[i].Location.IsNear(missionTarget))
				{
					if(MissionManager.LocationsInWorld[i].IsCharacterContainer)
					{
						//If target is animal and location is no animal container
						if(character.isAnimal && !MissionManager.LocationsInWorld[i].CharacterContainer.CanContainAnimals)
						{ 
							return true;
						}

						//If target is human and location is no human container
						if(!character.isAnimal && !MissionManager.LocationsInWorld[i].CharacterContainer.CanContainHumans)
						{ 
							return true;
						}
					}
					else
					{
                        return true;
					}
				}
			}
		}
		
		return false;
	}

	private bool IsNearOrInLocation(Character character, string locationName)
	{
		if(character.Slot != null)
		{
			if(character.Slot.CharacterContainer.Part.GameObject.name == locationName)
			{ 
				return true;
			}
		}

		for(int i = 0; i < MissionManager.LocationsInWorld.Count; i++)
		{
			// Containers were already handled by the slot check above, so only non-container
			// locations are tested for nearness here.
			if(MissionManager.LocationsInWorld[i].GameObject.name == locationName &&
			   !MissionManager.LocationsInWorld[i].IsCharacterContainer && //Covered by above statement
			    MissionManager.LocationsInWorld[i].Location.IsNear(character.Part))
			{
				return true;
			}
		}
		
		return false;
	}

	public override void ShowMissionBubble(bool show)
	{
		// The bubble is built on the first call with show true; later calls only toggle its
		// visibility.
		if(bubble == null && show)
		{
			//Create mission bubble
			bubble = MissionBubble.Create(missionTarget.Transform.position + Vector3.up);
			// Parenting to the character keeps the bubble above it as it moves.
			bubble.transform.parent = missionTarget.Transform;

			//Load bubble icon
			GameObject bubbleIconPrefab = (GameObject)GameObject.Instantiate(Resources.Load("GUI/SpeachBubble/BubbleContent/BubbleContent" + targetLocationName));

			//Display bubble
			bubble.SetContent(bubbleIconPrefab);
		}
		else if(bubble != null)
		{
			bubble.Show(show);
		}
	}

	public override string ToString()
	{
		return "TravelToLocationMission";
	}

	public override void OnDestroy ()
	{
		base.OnDestroy();
		// Unsubscribes only if completion has not already done so.
		if (isListening)
		{
			GameEventManager.onMovedCharacterDuringPlay -= HandleMovedCharacterDuringPlayEvent;
		}
	}
}
