/*
 * Holds at most one character part at an anchor transform and reports its occupancy to its
 * CharacterContainer. Characters arrive through AddCharacter, fed by PartCreator with a random,
 * named or saved character. AddCharacter records the part, sets its Character.Slot to this slot,
 * parents and resets it at the anchor, applies slotPose and turns off its collision detection.
 * OnRemovedCharacter turns collision back on and clears the reference. CharacterContainer.Init
 * must set the owner before either runs, because both call into it, and a free-slot indicator is
 * created on first use and then reused.
 */
using UnityEngine;
using System.Collections;

public class CharacterSlot : MonoBehaviour {
    public CharacterPose slotPose;
	public SlotAccessType slotAccessType;

    Transform _transform;
    Part _character;
	FreeSlotIndicator freeSlotIndicator;
    CharacterContainer owner;
    public bool humansAllowed = true;
    public bool animalsAllowed = true;
    /// <summary>
    /// Height passed to the free-slot indicator when it is anchored above the slot.
    /// </summary>
    public float showSlotMarkerAtHeight = 1f;

    void Awake() {
        _transform = transform;
    }

    public void LoadRandomCharacter() {
        AddCharacter( PartCreator.CreateRandomCharacter() );
    }

    public void LoadSpecialCharacter(string characterPrefabName ) {
        AddCharacter( PartCreator.CreateSpecificCharacter( characterPrefabName ) );
    }

    public void LoadCharacterFromData(PartStateData partStateData, LevelData levelData) {
        AddCharacter(PartCreator.Create(partStateData, levelData, GameController.PartsGroup));
    }

    /// <summary>
    /// Adds and places a character, returns false if the slot is occupied already
    /// </summary>
    public bool AddCharacter (Part character) {
        // Adding the part already held is accepted and places it again.
        if (_character == null || _character == character)
        {
            _character = character;
			_character.Character.Slot = this;
			_character.SetTouchColliderShouldCollide(false);
            PlaceCharacter();
            return true;
        }
        else
        {
            return false;
        }
    }

    /// <summary>
    /// Passing false as stoppedHovering opens the owner's roof or front while the character is
    /// lifted. A character must be present.
    /// </summary>
    public void OnRemovedCharacter() {
        owner.OnHoverOverSlot(this, false);
        _character.CollisionDetector.DetectCollisions(true);
        _character = null;
    }

    public bool IsFree()
    {
        // Any child under the anchor blocks the slot, even when no character is recorded.
        return _character == null && _transform.childCount == 0;
    }

    public bool CanHoldCharacter(Character character) {
        if (IsFree()) {
            if (character.isAnimal) return animalsAllowed;
            else return humansAllowed;
        } else {
            return false;
        }
    }

    
    public bool ContainsCharacter() {
        return _character != null;
    }

    private void PlaceCharacter() {
        _character.Transform.parent = _transform;

        _character.Transform.localPosition = Vector3.zero;
        _character.Transform.localScale = Vector3.one;
        _character.Transform.localRotation = Quaternion.identity;

        _character.Character.SetPose(slotPose);

        _character.CollisionDetector.DetectCollisions(false);

        // Placing into a moving vehicle during play raises its own event.
        if (GameController.InPlayMode) {
            if( owner.Part.IsVehicle && owner.Part.Vehicle.IsMoving() ) {
                GameEventManager.ThrowAddedCharacterToMovingVehicleEvent(_character.Character, owner.Part.Vehicle);
            }
        }
    }

    public Vector3 GetScreenPosition() {
        Vector3 screenPos = Camera.main.WorldToScreenPoint(_transform.position);
        // Setting z to 0 makes distance comparisons with the pointer work in the screen plane
        // only.
        screenPos.z = 0f;
        return screenPos;
    }

    public Character GetCharacter() {
        if (_character != null) {
            return _character.Character;
        } else {
            return null;
        }
    }

    public CharacterContainer CharacterContainer {
        get { return owner; }
        set { owner = value; }
    }

    public void ShowFreeSlotIndicator() {
		if(freeSlotIndicator == null) {
            freeSlotIndicator = FreeSlotIndicator.Create();
            freeSlotIndicator.AnchorTo(_transform, showSlotMarkerAtHeight);
        }
		freeSlotIndicator.Show(true);
    }

    public void HideFreeSlotIndicator(bool destroyOnComplete = false) {
        if(freeSlotIndicator != null) {
            freeSlotIndicator.Show(false);

            if( destroyOnComplete ) {
                // The indicator object is destroyed 0.25 seconds after it is hidden.
                StartCoroutine( WaitAndDestroySlotIndicator() );
            }
        }
    }

    IEnumerator WaitAndDestroySlotIndicator() {
        yield return new WaitForSeconds( 0.25f );
        Destroy( freeSlotIndicator.gameObject );
    }
}
