/*
 * Gives a vehicle part its geometry, animation and door controls. Awake measures the collider in
 * the vehicle's unrotated pose and builds front and rear connector child transforms from it, which
 * yield the front, rear and total lengths. Init links the AI and registers the component as the
 * part's vehicle and HUD component. Start registers with MissionManager and ReferenceManager and
 * subscribes to game-state changes; OnDestroy undoes those registrations and destroys the
 * connectors. In play mode, Update feeds the leader's speed into the animator's Speed parameter.
 */
using DG.Tweening;
using UnityEngine;

public class Vehicle : PartComponent, IHUDComponent
{
    /// <summary>
    /// Connectors sit this far above the vehicle origin.
    /// </summary>
    public const float VEHICLE_CONNECTION_HEIGHT = 0.5f;

    public Animator animator;
    public Animator doorAnimator;
    public Animator roofAnimator;

    /// <summary>
    /// Remembers whether the roof is open, so roof triggers fire only on a real change.
    /// </summary>
    public bool roofDoorIsOpen;
    private bool frontDoorIsOpen;
    protected int speedParam;

    public BoxCollider vehicleCollider;
    private Transform _transform;
    private Bounds _bounds;
    private float _length;
    private float _frontLength;
    private float _rearLength;

    protected AI _ai;
    protected FollowerAI _followerAI;

    private Transform _frontConnector;
    private Transform _rearConnector;

    private HUD _attachedHUD;

    public Transform FrontConnector { get { return _frontConnector; } }
    public Transform RearConnector { get { return _rearConnector; } }
    public float FrontLength { get { return _frontLength; } }
    public float RearLength { get { return _rearLength; } }
    public float Length { get { return _length; } }
    public Bounds Bounds { get { return _bounds; } }
    public AI AI { get { return _ai; } }

    private void Awake()
    {
        _transform = transform;
        // Collider.bounds is a world-space axis-aligned box, so the rotation is reset to identity
        // to measure the size along the vehicle's own axes, then put back.
        Quaternion orgRotation = _transform.rotation;
        _transform.rotation = Quaternion.identity;
        _bounds = vehicleCollider.bounds;
        _transform.rotation = orgRotation;
        CreateConnectorTransforms();
    }

    public override void Init(Part initializer)
    {
        base.Init(initializer);
        _ai = GetComponent<AI>();
        // _followerAI stays null unless the AI is a FollowerAI; IsMoving and Update skip their
        // work in that case.
        _followerAI = _ai is FollowerAI ? _ai as FollowerAI : null;
        part.MakeVehicle(this);
        part.MakeHUDComponent(this);
    }

    protected virtual void Start()
    {
        MissionManager.RegisterVehicle(part);
        ReferenceManager.RegisterTouchCollider(part, vehicleCollider);

        if(animator != null)
        {
            speedParam = Animator.StringToHash("Speed");
        }
        else
        {
            Debug.LogError("Missing animator for Vehicle.", gameObject);
        }

        GameEventManager.onSwitchedGameStateEvent += OnGameStateChanged;
    }

    public virtual bool IsMoving()
    {
        // Motion is taken from the leader's motion state. Without a follower AI or a leader, this
        // reports not moving.
        if(_followerAI != null)
        {
            if(_followerAI.Leader != null)
            {
                return _followerAI.Leader.GetMotionState() == MotionState.running;
            }
            else
            {
                Debug.Log("followerAI leader not set!");
                return false;
            }

        }
        else
        {
            return false;
        }
    }

    protected virtual void OnGameStateChanged(GameState oldGameState, GameState newGameState)
    {
        if(animator != null)
        {
            // Build mode freezes the animator by setting speed to 0; every other state restores
            // normal speed.
            if(newGameState == GameState.BuildMode)
            {
                animator.speed = 0.0f;
            }
            else
            {
                animator.speed = 1.0f;
            }
        }
    }

    protected virtual void Update()
    {
        if(GameController.CurrentGameState == GameState.PlayMode)
        {
            if(animator != null && _followerAI != null && _followerAI.Leader != null)
            {
                // The animator speed is the leader's speed times its multiplier times 0.4; for
                // example, speed 5 with multiplier 1 gives 2.0.
                animator.SetFloat(speedParam, _followerAI.Leader.CurrentSpeed * _followerAI.Leader.speedMultiplier * 0.4f);
            }
        }
    }

    public void SetVehicleColliderEnabled(bool isEnabled)
    {
        vehicleCollider.enabled = isEnabled;
    }

    private void CreateConnectorTransforms()
    {
        // Connectors sit at plus and minus the bounds' z extent along the local forward axis. On
        // an unscaled vehicle with extent 1.5, FrontLength and RearLength are each 1.5 and Length
        // is 3.
        _frontConnector = CreateConnector("FrontConnector(Vehicle)", Vector3.forward * Bounds.extents.z + Vector3.up * VEHICLE_CONNECTION_HEIGHT);
        _rearConnector = CreateConnector("RearConnector(Vehicle)", Vector3.forward * -Bounds.extents.z + Vector3.up * VEHICLE_CONNECTION_HEIGHT );

        // Lengths are measured in the XZ plane, so the connector height doesn't count.
        _frontLength = Utilities.DistanceXZ(_transform.position, _frontConnector.position);
        _rearLength = Utilities.DistanceXZ(_transform.position, _rearConnector.position);
        _length = _frontLength + _rearLength;
    }

    private Transform CreateConnector(string name, Vector3 localPosition)
    {
        Transform result = new GameObject(name).transform;
        result.parent = _transform;
        result.localPosition = localPosition;
        result.localRotation = Quaternion.identity;
        result.localScale = Vector3.one;
        return result;
    }

    public void OpenFront(bool open)
    {
        if(doorAnimator != null)
        {
            // Triggers fire only when the requested state differs from the remembered one, so
            // repeated calls don't replay the animation. Without a door animator, the state isn't
            // updated either.
            if(open && !frontDoorIsOpen)
            {
                doorAnimator.SetTrigger("OpenFront");
            }
            else if(!open && frontDoorIsOpen)
            {
                doorAnimator.SetTrigger("CloseFront");
            }

            frontDoorIsOpen = open;
        }
    }

    public void OpenRoof(bool open)
    {
        if(roofAnimator != null)
        {
            if(open && !roofDoorIsOpen)
            {
                roofAnimator.SetTrigger("OpenRoof");
            }
            else if(!open && roofDoorIsOpen)
            {
                roofAnimator.SetTrigger("CloseRoof");
            }

            roofDoorIsOpen = open;
        }
    }

    public void ToggleRoof()
    {
        if(roofAnimator != null)
        {
            // Fires the trigger that leads away from the current state, then inverts the stored
            // state.
            if(!roofDoorIsOpen)
            {
                roofAnimator.SetTrigger("OpenRoof");
            }
            else if(roofDoorIsOpen)
            {
                roofAnimator.SetTrigger("CloseRoof");
            }

            roofDoorIsOpen = !roofDoorIsOpen;
        }
    }

    /// <summary>
    /// The HUD is activated for this part at attach time. DetachHUD expects a HUD attached earlier,
    /// because it calls Deactivate on it.
    /// </summary>
    public void AttachHUD(HUD attachedHUD)
    {
        _attachedHUD = attachedHUD;
        _attachedHUD.Activate(part);
    }

    public void DetachHUD()
    {
        _attachedHUD.Deactivate(part);
        _attachedHUD = null;
    }

    protected virtual void OnDestroy()
    {
        MissionManager.UnregisterVehicle(part);
        ReferenceManager.UnregisterCollider(vehicleCollider);
        GameEventManager.onSwitchedGameStateEvent -= OnGameStateChanged;

        // Connectors were created as plain child objects in Awake and are destroyed here
        // explicitly.
        if(_frontConnector != null)
        {
            Destroy(_frontConnector.gameObject);
        }

        if(_rearConnector != null)
        {
            Destroy(_rearConnector.gameObject);
        }

        // Unregisters a train set made of just this part.
        TrainSetManager.UnregisterTrainSet(new Part[]{ part });
    }

    public void SetPlayerInControl(bool isPlayerInControl)
    {
        // Player control goes to the AI cast as PathingAI; with no AI, the call does nothing.
        if(_ai != null)
        {
            (_ai as PathingAI).SetPlayerInControl(isPlayerInControl);
        }
    }

}
