using System;
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// A piece of the train set. It knows which components make it what it is (each component registers itself
/// through a Make* call in its Init), its snap points, how it rotates and what blocks it.
/// </summary>
public class Part : MonoBehaviour
{
    public static Part currentSelectedPart;

    public SnapPoint[] snapPoints = new SnapPoint[0];
    public Transform gridReferenceTransform;
    /// <summary>
    /// CanRotate reports false when this array is empty, even if canRotate is set.
    /// </summary>
    public float[] rotationSteps = new float[] { 90f };
    public int nrofClicksToRotate360 = 4;
    public bool canRotate = true;
    public bool canFlip;
    public bool flipAfter360Rotation;
    public GameObject shadow;
    public Collider touchCollider;
    public AudioClip selectAudio;
    public bool dontThrowEventOnDestroy;
    /// <summary>
    /// Hidden in the inspector; GetPartStateData copies it into partCategory.
    /// </summary>
    [HideInInspector]
    public string category;

    /// <summary>
    /// Unity does not serialize this field, and Awake builds it fresh; the blocking members below
    /// all forward to it, so Awake must have run before they are used.
    /// </summary>
    [NonSerialized]
    public PartInteractionHandler _partInteractionHandler;

    /// <summary>
    /// Cached in Awake; the Transform property falls back to transform while this is still null.
    /// </summary>
    private Transform mTransform;
    private PartMover partMover;
    private CollisionDetectionHelper collisionDetector;
    private Ghost ghost;
    private Vehicle vehicle;
    private AI ai;
    private Character character;
    private CharacterContainer characterContainer;
    private Cargo cargo;
    private CargoContainer cargoContainer;
    private Location location;
    private ConsumableItem consumableItem;
    private Carousel carousel;
    private Crane crane;
    private VehicleDockingSpot vehicleDockingSpot;
    private CameraView cameraView;
    private Station station;
    private IHUDComponent hudComponent;
    private TrackSwitch trackSwitch;
    private ThievingMonkey thievingMonkey;
    private bool initialized;

    void Awake()
    {
        mTransform = transform;
        // Created here rather than in Init, so the handler already exists on a part that was never
        // initialized.
        _partInteractionHandler = new PartInteractionHandler(this);
    }

    /// <summary>Called once by PartCreator after the part is made: every component of the part registers itself.</summary>
    public void Init()
    {
        initialized = true;
        // Looked up on this GameObject only, not on its children. It is null when the part has
        // none, and SaveLoadManager.AutoSave then leaves the part out of the save.
        partMover = GetComponent<PartMover>();
        if (touchCollider != null)
        {
            ReferenceManager.RegisterTouchCollider(this, touchCollider);
        }
        // The true argument includes components on inactive children, so roles that are hidden at
        // creation still register.
        PartComponent[] components = GetComponentsInChildren<PartComponent>(true);
        for (int i = 0; i < components.Length; i++)
        {
            // A component's Init stores this part and may call a Make* setter; each setter only
            // assigns, so a second component of the same role replaces the first.
            components[i].Init(this);
        }
    }

    public GameObject GameObject { get { return gameObject; } }
    public Transform Transform { get { return mTransform != null ? mTransform : transform; } }
    /// <summary>
    /// Removes every "(Clone)" that Instantiate appends and trims spaces, e.g. "Bridge(Clone)"
    /// gives "Bridge".
    /// </summary>
    public string CleanName { get { return name.Replace("(Clone)", string.Empty).Trim(); } }
    public Mission Mission { get; set; }
    public bool HasMission { get { return Mission != null; } }
    public bool IsInFocus { get; set; }
    public bool IsFlipped { get; set; }

    /// <summary>
    /// Null-safe, unlike GetNrofSnappedPoints and GetIndexOfFirstSnappedPoint, which read
    /// snapPoints.Length directly.
    /// </summary>
    public bool HasSnapPoints { get { return snapPoints != null && snapPoints.Length > 0; } }
    public bool SnapsToGrid { get { return gridReferenceTransform != null; } }
    public bool CanRotate { get { return canRotate && rotationSteps.Length > 0; } }
    public bool CanFlip { get { return canFlip; } }

    /// <summary>
    /// Counts snap points joined to another, e.g. three points with only the first and last
    /// connected gives 2.
    /// </summary>
    public int GetNrofSnappedPoints()
    {
        int snapped = 0;
        for (int i = 0; i < snapPoints.Length; i++)
        {
            if (snapPoints[i].ConnectedSnapPoint != null)
            {
                snapped++;
            }
        }
        return snapped;
    }

    /// <summary>
    /// Returns -1 when no point is connected, including when there are no snap points at all.
    /// </summary>
    public int GetIndexOfFirstSnappedPoint()
    {
        for (int i = 0; i < snapPoints.Length; i++)
        {
            if (snapPoints[i].ConnectedSnapPoint != null)
            {
                return i;
            }
        }
        return -1;
    }

    public PartMover PartMover { get { return partMover; } }

    public CollisionDetectionHelper CollisionDetector { get { return collisionDetector; } }
    public bool DetectsCollision { get { return collisionDetector != null; } }
    public void MakeCollisionDetector(CollisionDetectionHelper detector) { collisionDetector = detector; }

    public void DetectCollisions(bool detect)
    {
        if (collisionDetector != null)
        {
            collisionDetector.DetectCollisions(detect);
        }
    }

    public Ghost Ghost { get { return ghost; } }
    public void MakeGhost(Ghost newGhost) { ghost = newGhost; }

    // The selection effect follows the selection events itself; the part keeps nothing of it.
    public void MakeSelectionEffect(SelectionEffect effect) { }

    public void ShowShadow(bool show)
    {
        if (shadow != null)
        {
            shadow.SetActive(show);
        }
    }

    public bool IsInteractionBlocked { get { return _partInteractionHandler.IsInteractionBlocked(); } }
    public void EnforceBlock(Part onPart) { _partInteractionHandler.EnforceBlock(onPart); }
    public void CeaseBlock(Part onPart) { _partInteractionHandler.CeaseBlock(onPart); }
    public void CeaseAllBlocks() { _partInteractionHandler.CeaseAllBlocks(); }

    public Vehicle Vehicle { get { return vehicle; } }
    public bool IsVehicle { get { return vehicle != null; } }
    public void MakeVehicle(Vehicle newVehicle) { vehicle = newVehicle; }

    public AI AI { get { return ai; } }
    public void MakeAI(AI newAI) { ai = newAI; }

    public Character Character { get { return character; } }
    public bool IsCharacter { get { return character != null; } }
    public bool IsAnimal { get { return character != null && character.isAnimal; } }
    public void MakeCharacter(Character newCharacter) { character = newCharacter; }

    public CharacterContainer CharacterContainer { get { return characterContainer; } }
    public bool IsCharacterContainer { get { return characterContainer != null; } }
    public void MakeCharacterContainer(CharacterContainer container) { characterContainer = container; }

    public Cargo Cargo { get { return cargo; } }
    public bool IsCargo { get { return cargo != null; } }
    public void MakeCargo(Cargo newCargo) { cargo = newCargo; }

    public CargoContainer CargoContainer { get { return cargoContainer; } }
    public bool IsCargoContainer { get { return cargoContainer != null; } }
    public void MakeCargoContainer(CargoContainer container) { cargoContainer = container; }

    public Location Location { get { return location; } }
    public void MakeLocation(Location newLocation) { location = newLocation; }

    public ConsumableItem ConsumableItem { get { return consumableItem; } }
    public void MakeConsumable(ConsumableItem item) { consumableItem = item; }

    public Carousel Carousel { get { return carousel; } }
    public void MakeCarousel(Carousel newCarousel) { carousel = newCarousel; }

    public Crane Crane { get { return crane; } }
    public bool IsCrane { get { return crane != null; } }
    public void MakeCrane(Crane newCrane) { crane = newCrane; }

    public VehicleDockingSpot VehicleDockingSpot { get { return vehicleDockingSpot; } }
    public bool IsVehicleDockingSpot { get { return vehicleDockingSpot != null; } }
    public void MakeVehicleDockingSpot(VehicleDockingSpot spot) { vehicleDockingSpot = spot; }

    public CameraView CameraView { get { return cameraView; } }
    public bool HasCameraView { get { return cameraView != null; } }
    public void MakeCameraView(CameraView view) { cameraView = view; }

    public Station Station { get { return station; } }
    public bool IsStation { get { return station != null; } }
    public void MakeStation(Station newStation) { station = newStation; }

    public IHUDComponent HUDComponent { get { return hudComponent; } }
    public void MakeHUDComponent(IHUDComponent component) { hudComponent = component; }

    public TrackSwitch TrackSwitch { get { return trackSwitch; } }
    public void MakeTrackSwitch(TrackSwitch newSwitch) { trackSwitch = newSwitch; }

    public ThievingMonkey ThievingMonkey { get { return thievingMonkey; } }
    public void MakeThievingMonkey(ThievingMonkey monkey) { thievingMonkey = monkey; }

    /// <summary>
    /// Returns a new list on each call with every active Reactor under this part's hierarchy.
    /// Unlike OwnComponents it does not filter by owner, and inactive Reactors are left out.
    /// </summary>
    public List<Reactor> GetReactors()
    {
        return new List<Reactor>(GetComponentsInChildren<Reactor>());
    }

    /// <summary>A character in a slot does not collide with what it rides in: its touch collider is then only a trigger.</summary>
    public void SetTouchColliderShouldCollide(bool shouldCollide)
    {
        if (touchCollider != null)
        {
            // isTrigger is the inverse of shouldCollide: passing false makes the collider a
            // trigger, so it still reports overlaps but no longer pushes other colliders.
            touchCollider.isTrigger = !shouldCollide;
        }
    }

    public void SetVisible(bool visible)
    {
        // Inactive children are included, so renderers that are switched on later keep the value
        // set here; anything parented under this part is affected too.
        Renderer[] renderers = GetComponentsInChildren<Renderer>(true);
        for (int i = 0; i < renderers.Length; i++)
        {
            renderers[i].enabled = visible;
        }
    }

    public PartStateData GetPartStateData(LevelData levelData)
    {
        PartStateData partStateData = new PartStateData();
        partStateData.partPrefabName = CleanName;
        partStateData.partCategory = category;
        partStateData.position = new SerializableVector3(Transform.position);
        partStateData.rotation = new SerializableQuaternion(Transform.rotation);
        PartComponent[] components = OwnComponents();
        for (int i = 0; i < components.Length; i++)
        {
            // levelData is passed on so that a component can add held parts with
            // AddContainedPartStateData and keep the returned indexes in this part's index lists.
            components[i].AddStateData(partStateData, levelData);
        }
        return partStateData;
    }

    /// <summary>
    /// Only the components' fields are applied here; name, category, position and rotation are left
    /// to the caller.
    /// </summary>
    public void ApplyStateData(PartStateData partStateData, LevelData levelData)
    {
        PartComponent[] components = OwnComponents();
        for (int i = 0; i < components.Length; i++)
        {
            components[i].ApplyStateData(partStateData, levelData);
        }
    }

    // The part's own components, not those of the parts it holds (riders, cargo, wagons), which save and apply their own.
    private PartComponent[] OwnComponents()
    {
        // A component whose Init never ran has a null Part and is dropped as well.
        return System.Array.FindAll(GetComponentsInChildren<PartComponent>(true), component => component.Part == this);
    }

    // A part that leaves the world gives its place in the tray back (a part that is replaced, such as a flipped one, does not).
    void OnDestroy()
    {
        // A part destroyed before its Init ran raises no event.
        if (initialized && !dontThrowEventOnDestroy)
        {
            // The event carries the clean prefab name, not the instance name.
            GameEventManager.ThrowDestroyedPartEvent(CleanName);
        }
    }
}
