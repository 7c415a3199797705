/*
 * Owns the play, build and train-stall cameras and switches which one is active when the game
 * state changes. Awake adds a CameraMover to the play camera and fetches the BuildModeCameraMover
 * already on the build camera. Init then subscribes to state switches, initialises both movers and
 * activates the camera for the current state. Moving between play and build carries the ground
 * focus point across, and each switch raises a switched-main-camera event. Static helpers expose
 * the cameras and play-camera view settings through a single instance.
 */
using UnityEngine;

public class CameraManager : MonoBehaviour
{
    public Camera playCamera;
    public Camera buildCamera;
    public Camera trainStallCamera;

    private CameraType _currentCameraType;
    private static CameraManager instance = null;

    private GameObject _playCameraGameObject;
    private GameObject _buildCameraGameObject;
    private GameObject _trainStallCameraGameObject;

    private CameraMover _playCameraMover;
    private BuildModeCameraMover _buildCameraMover;

    [Range(0, 50)]
    public float zoomedInDistance = 17 ;

    [Range(0, 50)]
    public float vehicleZoomInDistance = 25;

    void Awake()
    {
        instance = this;
        _playCameraGameObject = playCamera.gameObject;
        // The play mover is added at runtime, while the build mover must already be on the build
        // camera object.
        _playCameraMover = _playCameraGameObject.AddComponent<CameraMover>();

        _buildCameraGameObject = buildCamera.gameObject;
        _buildCameraMover = _buildCameraGameObject.GetComponent<BuildModeCameraMover>();

        _trainStallCameraGameObject = trainStallCamera.gameObject;
    }

    public void Init()
    {
        GameEventManager.onSwitchedGameStateEvent += OnSwitchedGameStateEvent;

        //Initialize All Camera Movers
        _buildCameraMover.Init();
        _playCameraMover.Init();

        //Startup with startup gameState 
        CameraType startupCameraType = GetCameraTypeMatchingGameState(GameController.CurrentGameState);

        // At startup the previous and new types are the same and isSceneStart forces the switch,
        // so no focus point is carried over except the tutorial start point.
        SetMainCamera(startupCameraType, startupCameraType, true);
    }

    public void OnSwitchedGameStateEvent(GameState oldState, GameState newState)
    {
        // Every state other than play resets the play camera's view before the switch.
        if(newState != GameState.PlayMode)
        {
            ResetPlayCameraView();
        } 

        SetMainCamera(GetCameraTypeMatchingGameState(newState), GetCameraTypeMatchingGameState(oldState));
    }

    #region PUBLIC FUNCTIONS

    public bool SetMainCamera(CameraType cameraType, CameraType previousCameraType, bool isSceneStart = false)
    {
        // Requesting the active type does nothing and returns false unless isSceneStart is set,
        // which is needed at startup while _currentCameraType still holds the enum default.
        if (_currentCameraType != cameraType || isSceneStart)
        {
            switch (cameraType)
            {
            case CameraType.PlayModeCamera:
                {
                    if(!isSceneStart)
                    {
                        // Aims the play camera at the build camera's ground focus point, whichever
                        // camera was active before.
                        _playCameraMover.AdjustCameraFocusPoint(_buildCameraMover.GetFocusPoint());
                    }
                    else
                    {
                        if(Tutorial.TutorialInProgress)
                        {
                            _playCameraMover.AdjustCameraFocusPoint(Tutorial.GetPlayCameraStartPoint());
                        }
                    }

                    _playCameraMover.ActivateCamera();

                    // The play camera is shown through its mover rather than SetActive, and the
                    // other two objects are hidden.
                    _buildCameraGameObject.SetActive(false);
                    _trainStallCameraGameObject.SetActive(false);
                }
                break;
            case CameraType.BuildModeCamera:
                {
                    //If there is no previous camera, then we set the camera on Play mode and we transition it to Build Mode
                    if(!isSceneStart && (previousCameraType == CameraType.PlayModeCamera))
                    {
                        // Only a switch from play carries the focus point; coming from the train
                        // stall, the build camera keeps its last position.
                        _buildCameraMover.AdjustCameraFocusPoint(_playCameraMover.GetCurrentFocusPointOnGrid());
                    }

                    _buildCameraGameObject.SetActive(true);
                    _trainStallCameraGameObject.SetActive(false);

                    _playCameraMover.DeactivateCamera();
                }
                break;
            case CameraType.TrainStallCamera:
                {   
                    // Shows the stall camera and hides the build camera; the play camera's state
                    // is left unchanged.
                    _trainStallCameraGameObject.SetActive(true);
                    _buildCameraGameObject.SetActive(false);
                }
                break;
            }

            // Listeners receive the Camera object for the new type.
            _currentCameraType = cameraType;

            GameEventManager.ThrowSwitchedMainCameraEvent(GetCameraMatchingCameraType(cameraType));

            return true;
        }
       
        return false; //ie. Didn't switch cameras
    }
    #endregion

    #region STATIC FUNCTIONS

    public static CameraType GetCameraTypeMatchingGameState(GameState gameState)
    {
        switch (gameState)
        {
        case GameState.BuildMode:
               return CameraType.BuildModeCamera;
        case GameState.PlayMode:
                return CameraType.PlayModeCamera;
        case GameState.TrainGarageMode:
                return  CameraType.TrainStallCamera;
        // Unknown states fall back to the build camera type.
        default:
               return  CameraType.BuildModeCamera;
        }
    }

    public static Camera GetCameraMatchingGameState(GameState gameState)
    {
        switch (gameState)
        {
        case GameState.BuildMode:
            return instance.buildCamera;
        case GameState.PlayMode:
            return instance.playCamera;
        case GameState.TrainGarageMode:
            return instance.trainStallCamera;
        // Unlike the type mapping, an unknown state returns null here.
        default:
            return null;
        }
    } 

    public static Camera GetCameraMatchingCameraType(CameraType cameraType)
    {
        switch (cameraType)
        {
        case CameraType.BuildModeCamera:
            return instance.buildCamera;
        case CameraType.PlayModeCamera:
            return instance.playCamera;
        case CameraType.TrainStallCamera:
            return instance.trainStallCamera;
        default:
            return null;
        }
    } 

    /// <summary>
    /// Gets the current angle of the main camera in play mode.
    /// </summary>
    public static CameraView CurrentPlayCameraView()
    {
        // These static helpers forward to the play CameraMover through instance and need Awake to
        // have run.
        return instance._playCameraMover.CurrentView;
    }

    public static void SetPlayCameraView(CameraView cameraView)
    {
        instance._playCameraMover.SetCameraView(cameraView, true);
    }

    public static bool SetPlayCameraEventView(EventCameraView eventCameraView)
    {
        return instance._playCameraMover.SetEventCameraView(eventCameraView);
    }
        
    public static void ResetPlayCameraView()
    {
        instance._playCameraMover.ResetCameraView();
    }

    public static GameObject GetPlayCameraObject()
    {
        return instance._playCameraGameObject; 
    }

    public static CameraMover GetPlayCameraMover()
    {
        return instance._playCameraMover;
    }

    public static CameraMover PlayCameraMover
    {
        get { return instance._playCameraMover; }
    }
  
    public static CameraManager Instance
    {
        get { return instance; }
    }
    #endregion

    void OnDestroy()
    {
        // Removes the handler that Init subscribed.
        GameEventManager.onSwitchedGameStateEvent -= OnSwitchedGameStateEvent;

        instance = null;
    }
        
}
