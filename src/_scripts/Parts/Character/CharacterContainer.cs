/*
 * Holds a part's CharacterSlots and answers placement queries about them. Init links each slot
 * back to this container and sets container-level human/animal flags if any slot allows them.
 * AddStateData and ApplyStateData save and restore occupants through LevelData's contained-part
 * list, keyed by slot index, and Start fills the random and special slots in build or garage mode
 * only when nothing was restored. Vehicles lock their slots while their train set runs, turning
 * off each occupant's pickup collider, and CanPlaceCharacter refuses placement in play mode while
 * the slots are locked. Hover calls open or close a vehicle's roof or front according to the
 * slot's access type.
 */
using UnityEngine;
using System.Collections.Generic;

public class CharacterContainer : PartComponent {
    public CharacterSlot[] characterSlots;
    public CharacterSlot slotForSpecialCharacter;
    /// <summary>
    /// Start loads one name from this list, chosen at random.
    /// </summary>
    public string[] specialCharacterPrefabNames;
    public CharacterSlot slotForRandomCharacter;
    /// <summary>
    /// Set by ApplyStateData so that Start doesn't add random characters on top of restored ones.
    /// </summary>
    bool wasLoadedFromPreviousState;

    /// <summary>
    /// True while this vehicle's train set is running, between the starting and stopping events.
    /// </summary>
    bool slotsLocked;

    /// <summary>
    /// Each flag is true if at least one slot allows that kind. They give a quick rejection before
    /// the per-slot checks.
    /// </summary>
    bool canContainHumans;
    bool canContainAnimals;

    [Tooltip("Use for hiding characters in Ferris Wheel for instance.")]
    public CharacterSlot[] slotsToHideContentInFirstPersonCamera;

    public override void Init(Part initializer) {
        base.Init(initializer);

        initializer.MakeCharacterContainer(this);
        for(int i = 0; i < characterSlots.Length; i++) {
            // Every slot must point back to its container before it places or removes characters,
            // since both call into the owner.
            characterSlots[i].CharacterContainer = this;
            if(characterSlots[i].animalsAllowed) {
                canContainAnimals = true;
            }
            if(characterSlots[i].humansAllowed) {
                canContainHumans = true;
            }
        }
    }
    
    public override void AddStateData(PartStateData partStateData, LevelData levelData) {
        // The list is always replaced, and it stays empty when no slot is occupied. Each entry is
        // an index into LevelData's contained-part list.
        partStateData.indexesOfContainedCharacters = new List<int>();
        for(int i = 0; i < characterSlots.Length; i++) {
            if(characterSlots[i].ContainsCharacter()) {
                ContainedPartStateData containedPartStateData = new ContainedPartStateData();
                // The occupant's own state is stored nested, and containedInSlot records the slot
                // index. Reload therefore relies on characterSlots keeping the same order.
                containedPartStateData.containedPart = characterSlots[i].GetCharacter().Part.GetPartStateData( levelData );
                containedPartStateData.containedInSlot = i;
                int indexOfContainedState = levelData.AddContainedPartStateData(containedPartStateData);
                partStateData.indexesOfContainedCharacters.Add(indexOfContainedState);
            }
        }
    }

    public override void ApplyStateData(PartStateData partStateData, LevelData levelData) {
        base.ApplyStateData(partStateData, levelData);

        wasLoadedFromPreviousState = true;

        for(int i = 0; i < partStateData.indexesOfContainedCharacters.Count; i++) {
            int indexOfContainedStateData = partStateData.indexesOfContainedCharacters[i];
            ContainedPartStateData containedPartStateData = levelData.GetContainedPartState(indexOfContainedStateData);
            // Missing contained entries are skipped, and that slot stays empty.
            if(containedPartStateData != null) {
                // containedInSlot must still be a valid index into characterSlots.
                characterSlots[containedPartStateData.containedInSlot].LoadCharacterFromData(containedPartStateData.containedPart, levelData);
            }
        }
    }

    void Start() {
        if(GameController.InBuildMode || GameController.InTrainGarageMode) {
            if(characterSlots.Length > 0 && !wasLoadedFromPreviousState) {
                if(slotForRandomCharacter != null) {
                    slotForRandomCharacter.LoadRandomCharacter();
                }

                if(slotForSpecialCharacter != null && specialCharacterPrefabNames.Length > 0) {
                    // The upper bound of the int Random.Range is exclusive, so three names give an
                    // index from 0 to 2.
                    int randomPrefabNameIndex = Random.Range(0, specialCharacterPrefabNames.Length);
                    slotForSpecialCharacter.LoadSpecialCharacter( specialCharacterPrefabNames[ randomPrefabNameIndex ] );
                }
            }
        }
        // Only vehicles subscribe, and OnDestroy unsubscribes under the same condition.
        if (part.IsVehicle) {
            GameEventManager.onTrainStarting += HandleOnTrainStartingEvent;
            GameEventManager.onTrainStopping += HandleOnTrainStoppingEvent;
        }
    }

    public bool CanContainAnimals {
        get { return canContainAnimals; }
    }

    public bool CanContainHumans {
        get { return canContainHumans; }
    }

    public List<Character> GetAllContainedCharacters() {
        List<Character> list = new List<Character>();
        for(int i = 0; i < characterSlots.Length; i ++) {
            if(characterSlots[i].ContainsCharacter()) {
                list.Add( characterSlots[i].GetCharacter() );
            }
        }
        return list;
    }

    public void HandleOnTrainStartingEvent(Vehicle train) {
        // Any running train in the same set locks this container, so occupants can't be lifted out
        // of a moving train.
        if(TrainSetManager.ArePartOfSameSet(part, train.Part)) {
            slotsLocked = true;
            EnableCharacterPickup(false);
        }
    }

    public void HandleOnTrainStoppingEvent(Vehicle train) {
        if(TrainSetManager.ArePartOfSameSet(part, train.Part)) {
            slotsLocked = false;
            EnableCharacterPickup(true);
        }
    }

    public void EnableCharacterPickup(bool enable) {
        for(int i = 0; i < characterSlots.Length; i ++) {
            // IsFree is also false when the anchor has child transforms but no character, so
            // GetCharacter can still return null here.
            if(!characterSlots[i].IsFree()) {
                Character character = characterSlots[i].GetCharacter();
                if(character != null) {
                    character.EnablePickUp(enable);
                }
            }
        }
    }

    public bool CanPlaceCharacter(Character character) {
        // The checks run in order: the lock (play mode only), then the container-level kind flags,
        // then a matching free slot.
        if(slotsLocked && GameController.InPlayMode) {
            return false;
        }
        if(character.isAnimal && !canContainAnimals) {
            return false;
        }
        if(!character.isAnimal && !canContainHumans) {
            return false;
        }

        return HasEmptySlotForCharacter(character);
    }

    public bool IsEmpty() {
        for(int i = 0; i < characterSlots.Length; i ++) {
            if( !characterSlots[i].IsFree() ) {
                return false;
            }
        }
        return true;
    }

    public bool HasEmptySlot() {
        // Ignores whether the slot accepts humans or animals. HasEmptySlotForCharacter does that
        // check.
        for(int i = 0; i < characterSlots.Length; i ++) {
            if( characterSlots[i].IsFree() ) {
                return true;
            }
        }
        return false;
    }
    public bool HasEmptySlotForCharacter(Character character) {
        for(int i = 0; i < characterSlots.Length; i++) {
            if(characterSlots[i].IsFree()) {
                if (character.isAnimal && characterSlots[i].animalsAllowed) {
                    return true;
                }
                else if (!character.isAnimal && characterSlots[i].humansAllowed) {
                    return true;
                }
            }
        }
        return false;
    }

    /// <summary>
    /// Compares distances in screen space, because the anchor positions come from GetScreenPosition
    /// with z set to 0. The Vector3.one start value never decides anything, because the first
    /// fitting slot is taken through the null test. Example: free fitting slots 40 and 25 pixels
    /// from the pointer have square magnitudes 1600 and 625, so the 25-pixel slot is chosen.
    /// Returns null if no slot fits.
    /// </summary>
    public CharacterSlot GetClosestEmptySlotFittingCharacter(Vector3 pointerPosition, Character character) {
        CharacterSlot closestsEmptySlot = null;
        Vector3 closestDifferenceBetweenPointerAndAnchor = Vector3.one;

        for(int i = 0; i < characterSlots.Length; i++) {
            if(characterSlots[i].CanHoldCharacter( character )) {
                Vector3 anchorPosition = characterSlots[i].GetScreenPosition();
                Vector3 differenceBetweenPointerAndAnchor = anchorPosition - pointerPosition;
                if(closestsEmptySlot == null || (differenceBetweenPointerAndAnchor.sqrMagnitude < closestDifferenceBetweenPointerAndAnchor.sqrMagnitude)) {
                    closestsEmptySlot = characterSlots[i];
                    closestDifferenceBetweenPointerAndAnchor = differenceBetweenPointerAndAnchor;
                }
            }
        }
        
        return closestsEmptySlot;
    }
    
    /// <summary>
    /// Show free slot indicator on free slots.
    /// </summary>
    public void ShowEmptySlots() {
        for(int i = 0; i < characterSlots.Length; i++) {
            if(characterSlots[i].IsFree()) {
                characterSlots[i].ShowFreeSlotIndicator();
            }
        }
    }
    
    public void OnHoverOverSlot( CharacterSlot slot, bool stoppedHovering) {
        // stoppedHovering true closes the opening and false opens it. Non-vehicle containers and
        // other access types do nothing.
        bool show = (!stoppedHovering);

        switch(slot.slotAccessType) {
            case SlotAccessType.Roof:
            if(Part.IsVehicle) {
                Part.Vehicle.OpenRoof(show);
            }
            break;
            case SlotAccessType.Front:
            if(Part.IsVehicle) {
                Part.Vehicle.OpenFront(show);
            }
            break;
            default:
            break;
        }
    }
    int GetIndexOfSlot(CharacterSlot slot) {
        for(int i = 0; i < characterSlots.Length; i ++) {
            if(characterSlots[i] == slot) {
                return i;
            }
        }
        return -1;
    }

    /// <summary>
    /// Do I have an empty slot for this character?
    /// </summary>
    /// <param name="part"></param>
    public bool CanContain(Part part) {
        // && binds tighter than ||, so the middle term means "human and humans allowed, or animal
        // and animals allowed" at container level. A free slot of the right kind is still
        // required.
        return part.IsCharacter && (!part.IsAnimal && canContainHumans || part.IsAnimal && canContainAnimals) && HasEmptySlotForCharacter(part.Character);
    }

    /// <summary>
    /// i.e. Ferris Wheel
    /// </summary>
    public void ShowSlotContent(Part eventPart) {
        // Every container may receive the event, so only the one whose part matches acts. Empty
        // slots are skipped.
        if(eventPart == part) {
            for(int i = 0; i < slotsToHideContentInFirstPersonCamera.Length; i++) {
                if(slotsToHideContentInFirstPersonCamera[i].GetCharacter() != null) {
                    slotsToHideContentInFirstPersonCamera[i].GetCharacter().Part.SetVisible(true);
                }
            }
        }
    }

    /// <summary>
    /// i.e. Ferris Wheel
    /// </summary>
    public void HideSlotContent(Part eventPart) {
        if(eventPart == part) {
            for(int i = 0; i < slotsToHideContentInFirstPersonCamera.Length; i ++) {
                if(slotsToHideContentInFirstPersonCamera[i].GetCharacter() != null) {
                    slotsToHideContentInFirstPersonCamera[i].GetCharacter().Part.SetVisible(false);
                }
            }
        }
    }

	void OnDestroy() {
        // part can be null if Init never ran, and subscriptions were made only for vehicles.
        if(part != null) {
            if(part.IsVehicle) {
                GameEventManager.onTrainStarting -= HandleOnTrainStartingEvent;
                GameEventManager.onTrainStopping -= HandleOnTrainStoppingEvent;
            }
        }
    }
}
