/*
 * Moves and zooms the build-mode orthographic camera from pointer input. A one-pointer drag pans
 * it across the ground and glides to a stop after release. A two-finger pinch that starts in the
 * middle of the screen changes the orthographic size. A held part dragged into a screen-edge band
 * scrolls the view at a speed that ramps up. Pan and pinch share GameController.InteractionLock
 * under two keys, so one gesture owns input at a time, and every move is clamped to
 * cameraMovementBounds, which is rebuilt after each zoom. Init must run before any handler, Update
 * or static helper, and the static helpers reach the component through the instance set in Awake.
 */
using UnityEngine;
using UnityEngine.EventSystems;
using DG.Tweening;
using System.Collections;
using System.Collections.Generic;

public class BuildModeCameraMover : MonoBehaviour,
IBeginDragHandler,
IDragHandler,
IEndDragHandler,
IPointerDownHandler,
IPointerUpHandler
{
    /// <summary>
    /// Lock keys passed to GameController.InteractionLock: the drag key marks a one-pointer pan and
    /// the zoom key a two-pointer pinch.
    /// </summary>
    private const string dragScrollKey = "BuildModeCameraMover_DragScroll";
    private const string zoomKey = "BuildModeCameraMover_Zoom";

    /// <summary>
    /// Set in Awake and cleared in OnDestroy; every static member dereferences it, so those members
    /// need a live component.
    /// </summary>
    private static BuildModeCameraMover instance;

    private Transform mTransform;
    private GameObject mGameObject;
    private Camera buildModeCamera;

    /// <summary>
    /// World-space box that the camera position is clamped into with ClosestPoint;
    /// SetCameraMovementBounds builds it in Init and again after each zoom.
    /// </summary>
    private Bounds cameraMovementBounds;

    /// <summary>
    /// Screen-pixel rectangles with z ignored, built by SetScreenEdgeBounds: four bands along the
    /// edges of the area left of the build menu, plus screenMiddle between them. Pinches start only
    /// in screenMiddle, and edge scrolling uses the bands.
    /// </summary>
    private Bounds screenEdgeLeft;
    private Bounds screenEdgeRight;
    private Bounds screenEdgeLower;
    private Bounds screenEdgeUpper;
    private Bounds screenMiddle;

    private float baseFixedScrollSpeed = 10f;

    /// <summary>
    /// Orthographic size limits for pinch zoom; defaultZoom is the reference for
    /// GetCurrentZoomFactor, and zoomSpeed is overwritten in Init.
    /// </summary>
    private float zoomSpeed = 5f;
    private float maxZoom = 20f;
    private float minZoom = 5f;
    private float defaultZoom = 10f;

    /// <summary>
    /// Edge-scroll state: fixedScrollTime goes from 0 to 1 while the pointer is in an edge band and
    /// is the lerp factor FixedScrollSpeed uses.
    /// </summary>
    private float targetFixedScrollSpeed;
    private float currentFixedScrollSpeed;
    private float fixedScrollTime;
    private bool scrollAtFixedSpeed;
    private bool isInScreenEdgeArea;

    /// <summary>
    /// Distance from the camera to the grid plane along its forward axis, measured in Init;
    /// AdjustCameraFocusPoint steps back by this amount from a focus point.
    /// </summary>
    private float _originalDistanceToWorldGrid = 100f;

    /// <summary>
    /// The XZ vector is the world motion Update applies; the XY vector is the same direction as
    /// screen x/y, used for the edge-direction test.
    /// </summary>
    private Vector3 fixedSpeedScrollDirectionXY;
    private Vector3 fixedSpeedScrollDirectionXZ;

    private PartMover currentHeldPart;

    /// <summary>
    /// World units per screen pixel at the current zoom, cached by Init and Zoom. The orthographic
    /// size is half the view height, so a size of 10 on a 1000 px tall screen gives 20/1000 = 0.02.
    /// </summary>
    private float unitsPerPixel;
    /// <summary>
    /// Pointer that owns the current pan; drag events from other pointers do not pan.
    /// </summary>
    private int pointerId;
    /// <summary>
    /// Last per-event pan step in world units, which becomes the starting step of
    /// EaseOutDragScroll.
    /// </summary>
    private Vector3 lastDragDelta;
    private float screenWHRatio;

    /// <summary>
    /// Pointers pressed inside screenMiddle, keyed by pointerId. The drag handlers replace each
    /// entry with its newest event, so Update reads current positions and deltas from here.
    /// </summary>
    private Dictionary<int, PointerEventData> midScreenPointerEvents;

    public float OriginalDistanceToWorldGrid
    {
        get { return _originalDistanceToWorldGrid; }
    }

    /// <summary>
    /// Maps the orthographic size onto 0..1 across the zoom range and scales baseFixedScrollSpeed
    /// by it, with a floor of 5, then lerps by fixedScrollTime. For example, size 12.5 gives ratio
    /// 0.5 and target max(5, 5) = 5, while size 20 gives 10. The getter also writes
    /// targetFixedScrollSpeed.
    /// </summary>
    private float FixedScrollSpeed
    {
        get
        {
            float cameraRange = maxZoom - minZoom;
            // ratio between 0 and 1, 0 is min zoom, 1 is max zoom
            float cameraZoomRatio = (buildModeCamera.orthographicSize - minZoom) / cameraRange;
            targetFixedScrollSpeed = Mathf.Max(baseFixedScrollSpeed * cameraZoomRatio, 5f);
            return Mathf.Lerp(currentFixedScrollSpeed, targetFixedScrollSpeed, fixedScrollTime);
        }
    }

    private void Awake()
    {
        instance = this;
        mTransform = transform;
        mGameObject = gameObject;
    }

    /// <summary>
    /// CameraManager.Init calls this; it needs the Camera component and the grid plane, and it
    /// fills every field the handlers read.
    /// </summary>
    public void Init()
    {
        buildModeCamera = GetComponent<Camera>();

        SetScreenEdgeBounds();
        SetCameraMovementBounds();

        midScreenPointerEvents = new Dictionary<int, PointerEventData>();

        // Cache so we only need to calculate this when the zoom changes, not every update
        unitsPerPixel = (Camera.main.orthographicSize * 2) / Screen.height;

        // How much to zoom by on each "1 unit" change in drag distance
        zoomSpeed = (maxZoom - minZoom) / (Screen.height / 2f);

        Ray ray = new Ray(mTransform.position, mTransform.forward);
        // Stores the distance along forward to the grid plane in _originalDistanceToWorldGrid,
        // replacing its default of 100.
        WorldGrid.GridPlane.Raycast(ray, out _originalDistanceToWorldGrid);

        // During a tutorial the camera starts at size 7, and Update and every pointer handler
        // return early, so the camera does not move.
        if (Tutorial.TutorialInProgress)
        {
            buildModeCamera.orthographicSize = 7f;
        }
    }

    void Update()
    {
        if(!Tutorial.TutorialInProgress)
        {
            // Smoothed frame time accumulates here, so the scroll speed reaches its target after
            // about one second in a band; leaving the band resets the ramp to 0.
            if (isInScreenEdgeArea)
            {
                // Ramping up when we're towards the screen edge makes it a smoother experience
                fixedScrollTime += Time.smoothDeltaTime;
                fixedScrollTime = Mathf.Min(fixedScrollTime, 1f);
            }
            else
            {
                fixedScrollTime = 0f;
            }

            // ScrollAtFixedSpeed sets this flag and the held part together, and the part receives
            // the camera's clamped movement through OnMovedCamera.
            if (scrollAtFixedSpeed)
            {
                Vector3 position = mTransform.position;

                // Move at a fixed speed, and apply the bounds after (unlike drag, where bounds is applied as part of the delta)
                Vector3 cloestPoint = cameraMovementBounds.ClosestPoint(position + (FixedScrollSpeed * Time.smoothDeltaTime * fixedSpeedScrollDirectionXZ));
                // The delta is measured after clamping, so at the edge of the bounds it shrinks or
                // becomes zero.
                Vector3 cameraDelta = cloestPoint - position;

                mTransform.position = cloestPoint;

                currentHeldPart.OnMovedCamera(cameraDelta);
            }
            //Is targetting a "Zoom Lock" instead of a drag lock
            else if (GameController.InteractionLock.IsLockedBy(zoomKey))
            {
                // The zoom lock is taken once the dictionary holds two entries, and both stored
                // events are read from this array.
                PointerEventData[] pointerEvents = new PointerEventData[2];
                midScreenPointerEvents.Values.CopyTo(pointerEvents, 0);

                // Get the magnitude of the current pointer positions subtracted by their delta
                // Get the magnitude of the pointer positions
                // Subtract to get the zoom amount
                Vector2 prevPointOne = (pointerEvents[0].position - pointerEvents[0].delta);
                Vector2 prevPointTwo = (pointerEvents[1].position - pointerEvents[1].delta);
                // Pointer spacing one event earlier, rebuilt by subtracting each pointer's last
                // delta from its position.
                float prevDistance = (prevPointOne - prevPointTwo).magnitude;

                float currentDistance = (pointerEvents[0].position - pointerEvents[1].position).magnitude;

                // Pinch OUT will make deltaMagintude positive, and the camera will zoom in
                // Pinch IN will make it negative, and the camera will zoom out
                float deltaMagnitudeDiff = currentDistance - prevDistance;

                StartCoroutine(Zoom(deltaMagnitudeDiff));
            }
       }
    }

    /// <summary>
    /// Converts the pointer delta value in screen space to world units, based on the current build camera ortho zoom, and the screen height to orthographic scale ratio.
    /// Use this to pass in the drag delta to convert to world units.
    /// </summary>
    /// <returns>The pointer movement delta as world units.</returns>
    /// <param name="pointerDelta">Pointer delta.</param>
    public static Vector3 GetPointerMovementDeltaAsUnits(Vector3 pointerDelta)
    {
        // Reads the build camera's current size instead of the cached field. Screen y becomes
        // world z and world y stays 0, so size 10, a 1000 px height and delta (50, -20) give (1,
        // 0, -0.4).
        float unitsPerPixel = (instance.buildModeCamera.orthographicSize * 2) / (Screen.height);

        Vector3 movementAsUnits = new Vector3(pointerDelta.x * unitsPerPixel, 0f, pointerDelta.y * unitsPerPixel);

        return movementAsUnits;
    }

    IEnumerator Zoom(float deltaMagnitudeDiff)
    {
        // The resize runs at the end of the frame in which the pinch was read.
        yield return new WaitForEndOfFrame();

        // Subtracting makes a pinch-out lower the size, which zooms in. zoomSpeed spreads the
        // range over half the screen height: on a 1000 px screen it is 15/500 = 0.03, so a spacing
        // gain of 60 px lowers the size by 1.8 before the clamp to 5..20.
        Camera.main.orthographicSize -= zoomSpeed * deltaMagnitudeDiff;
        Camera.main.orthographicSize = Mathf.Min(Camera.main.orthographicSize, maxZoom);
        Camera.main.orthographicSize = Mathf.Max(Camera.main.orthographicSize, minZoom);

        // A new size changes the visible area, so units per pixel and the bounds are rebuilt and
        // the camera is pulled back inside them.
        unitsPerPixel = (Camera.main.orthographicSize * 2) / Screen.height;

        SetCameraMovementBounds();
        mTransform.position = cameraMovementBounds.ClosestPoint(mTransform.position);
    }

    IEnumerator EaseOutDragScroll()
    {
        // Each frame the step is scaled by the multiplier, and the multiplier then squares itself
        // (0.95, 0.9025, 0.8145 and so on), so the glide dies within a handful of frames. The
        // glide stops early if the lock closes, build mode ends, or the step's squared length
        // falls to 0.0001.
        float multiplier = 0.95f;

        Vector3 step = lastDragDelta;

        while (GameController.InteractionLock.IsOpen && GameController.InBuildMode && step.sqrMagnitude > 0.0001f)
        {
            step = step * multiplier;
            mTransform.position = cameraMovementBounds.ClosestPoint(mTransform.position + step);
            multiplier *= multiplier;
            yield return null;
        }
    }

    #region Camera Move Event Handlers

    //Too slow to iterate collections when retrieving the key
    public void OnPointerDown(PointerEventData eventData)
    {
        if (Tutorial.TutorialInProgress)
        {
            return;
        }

        // Only pointers that land in screenMiddle while the lock is open join the pinch set, and
        // the second one takes the zoom lock. Dictionary.Add throws if the same pointerId is
        // already stored.
        if (GameController.InteractionLock.IsOpen)
        {
            Vector3 position = new Vector3(eventData.position.x, eventData.position.y, 0f);

            if (screenMiddle.Contains(position))
            {
                midScreenPointerEvents.Add(eventData.pointerId, eventData);
            }

            if (midScreenPointerEvents.Count == 2)
            {
                GameController.InteractionLock.TryLock(zoomKey);
            }
        }
    }

    public void OnPointerUp(PointerEventData eventData)
    {
        if (Tutorial.TutorialInProgress)
        {
            return;
        }

        // Lifting either pinch pointer removes it and releases the zoom lock, which ends the pinch
        // even while the other finger stays down.
        if (midScreenPointerEvents.ContainsKey(eventData.pointerId))
        {
            midScreenPointerEvents.Remove(eventData.pointerId);
            GameController.InteractionLock.Unlock(zoomKey);
        }
    }

    public void OnBeginDrag(PointerEventData eventData)
    {
        if (Tutorial.TutorialInProgress)
        {
            return;
        }

        if (GameController.InteractionLock.IsOpen)
        {
            // A pinch pointer that starts dragging only refreshes its stored event. Otherwise,
            // with fewer than two pinch pointers, the drag tries for the pan lock and records its
            // pointer; OnDrag pans only if the lock is actually held.
            if (GameController.InteractionLock.IsLockedBy(zoomKey) && midScreenPointerEvents.ContainsKey(eventData.pointerId))
            {
                midScreenPointerEvents[eventData.pointerId] = eventData;
            }
            else if (midScreenPointerEvents.Count < 2)
            {
                GameController.InteractionLock.TryLock(dragScrollKey);
                pointerId = eventData.pointerId;
            }
        }
    }

    public void OnDrag(PointerEventData eventData)
    {
        if (Tutorial.TutorialInProgress)
        {
            return;
        }

        if ((GameController.InteractionLock.IsLockedBy(dragScrollKey)) && eventData.pointerId == pointerId)
        {
            // Negated so the ground follows the finger. With 0.02 units per pixel, a drag of (10,
            // 0) px moves the camera by (-0.2, 0, 0).
            lastDragDelta = new Vector3((eventData.delta.x * unitsPerPixel), 0, (eventData.delta.y * unitsPerPixel)) * -1f;     
            mTransform.position = cameraMovementBounds.ClosestPoint(mTransform.position + lastDragDelta);
        }
        else if (GameController.InteractionLock.IsLockedBy(zoomKey) && midScreenPointerEvents.ContainsKey(eventData.pointerId))
        {
            midScreenPointerEvents[eventData.pointerId] = eventData;
        }
    }

    public void OnEndDrag(PointerEventData eventData)
    {
        if (Tutorial.TutorialInProgress)
        {
            return;
        }

        if (GameController.InteractionLock.IsLockedBy(dragScrollKey) && eventData.pointerId == pointerId)
        {
            // The lock is released before the glide because EaseOutDragScroll only runs while the
            // lock is open; the last event's delta seeds the glide.
            GameController.InteractionLock.Unlock(dragScrollKey);

            lastDragDelta = new Vector3((eventData.delta.x * unitsPerPixel), 0f, (eventData.delta.y * unitsPerPixel)) * -1f;

            StartCoroutine(EaseOutDragScroll());
        }
    }

    #endregion

    #region Screen-edge-proximity-scrolling Functions

    /// <summary>
    /// Builds a vector toward the band the pointer is in, diagonal in a corner, and compares it
    /// with the screen-space drag direction. Where bands overlap, upper beats lower and right beats
    /// left.
    /// </summary>
    public static bool IsDraggingTowardsScreenEdge(PointerEventData eventData, Vector3 screenDragDirection)
    {
        Vector3 position = new Vector3(eventData.position.x, eventData.position.y, 0f);

        if (PointerIsInScreenEdgeBox(eventData))
        {
            Vector3 proximityToEdge = Vector3.zero;

            if (instance.screenEdgeUpper.Contains(position))
            {
                proximityToEdge.y = 1f;
            }
            else if (instance.screenEdgeLower.Contains(position))
            {
                proximityToEdge.y = -1f;
            }

            if (instance.screenEdgeRight.Contains(position))
            {
                proximityToEdge.x = 1f;
            }
            else if (instance.screenEdgeLeft.Contains(position))
            {
                proximityToEdge.x = -1f;
            }

            if (proximityToEdge == Vector3.zero)
            {
                return false;
            }

            proximityToEdge.Normalize();

            // For unit vectors, the squared distance is 2 - 2cos of the angle between them, so the
            // test passes for angles under 90 degrees. For example, edge (1, 0) and drag (0.6,
            // 0.8) give (0.4, -0.8), whose squared length 0.8 is below 2.
            Vector3 distance = proximityToEdge - screenDragDirection;

            // A squared distance below 2 (the value for perpendicular unit vectors) means the drag points "towards" the screen edge
            return distance.sqrMagnitude < 2f;
        }

        return false;
    }

    /// <summary>
    /// screenMiddle is tested first, so a point on its shared border with a band counts as middle.
    /// Points outside every box, such as over the build menu, return false.
    /// </summary>
    private static bool PointerIsInScreenEdgeBox(PointerEventData eventData)
    {
        Vector3 position = new Vector3(eventData.position.x, eventData.position.y, 0f);

        // MAIN AREA
        // ORDER IMPORTANT: Several of these can overlap
        if (instance.screenMiddle.Contains(position))
        {
            return false;
        }

        // SCREEN EDGE AREA
        if (instance.screenEdgeUpper.Contains(position))
        {
            return true;
        }

        if (instance.screenEdgeLower.Contains(position))
        {
            return true;
        }

        if (instance.screenEdgeLeft.Contains(position))
        {
            return true;
        }

        if (instance.screenEdgeRight.Contains(position))
        {
            return true;
        }

        return false;
    }

    /// <summary>
    /// Scrolling turns on only when the pointer is in an edge band and the drag points toward that
    /// edge; each call recomputes this, and Update moves the camera while it holds.
    /// </summary>
    public static void ScrollAtFixedSpeed(PartMover currentHeldPart, Vector3 direction, PointerEventData eventData)
    {
        instance.fixedSpeedScrollDirectionXZ = direction.normalized;
        instance.fixedSpeedScrollDirectionXY = new Vector3(direction.x, direction.z, 0f).normalized;

        instance.currentHeldPart = currentHeldPart;
        instance.isInScreenEdgeArea = PointerIsInScreenEdgeBox(eventData);

        instance.scrollAtFixedSpeed = instance.isInScreenEdgeArea ? IsDraggingTowardsScreenEdge(eventData, instance.fixedSpeedScrollDirectionXY) : false;
    }

    public static float GetCurrentZoomFactor()
    {
        // Orthographic size relative to defaultZoom: size 15 gives 1.5.
        return instance.buildModeCamera.orthographicSize / instance.defaultZoom;
    }

    public static void StopScrollingAtFixedSpeed()
    {
        // Clears the held part and turns off the Update scroll branch that calls it.
        instance.scrollAtFixedSpeed = false;
        instance.currentHeldPart = null;
        instance.currentFixedScrollSpeed = 0f;
    }

    #endregion

    public static GameObject GameObject
    {
        get { return instance.mGameObject; }
    }

    //Useful for debugging bounds of limits.
    private bool draw;

    /// <summary>
    /// Bands are 10% of the screen height thick and cover only the width left of the rightmost
    /// menuSize pixels. For example, 1920x1080 with a 400 px menu gives a margin of 108, a left
    /// band at x 0..108, a right band at 1412..1520, and screenMiddle spanning x 108..1412 and y
    /// 108..972.
    /// </summary>
    private void SetScreenEdgeBounds()
    {
        float screenWidth = Screen.width;
        float screenHeight = Screen.height;

        float screenMarginSize = screenHeight * 0.10f;
        float menuSize = BuildGUI.GetMenuPixelWidth();

        screenEdgeLeft = new Bounds(new Vector3(screenMarginSize / 2f, screenHeight / 2f, 0f), new Vector3(screenMarginSize, screenHeight, 0f));
        screenEdgeRight = new Bounds(new Vector3(screenWidth - menuSize - (screenMarginSize / 2f), screenHeight / 2f, 0f), new Vector3(screenMarginSize, screenHeight, 0f));
        screenEdgeUpper = new Bounds(new Vector3((screenWidth - menuSize) / 2f, screenHeight - (screenMarginSize / 2f), 0f), new Vector3(screenWidth - menuSize, screenMarginSize, 0f));
        screenEdgeLower = new Bounds(new Vector3((screenWidth - menuSize) / 2f, screenMarginSize / 2f, 0f), new Vector3(screenWidth - menuSize, screenMarginSize, 0));
        screenMiddle = new Bounds(new Vector3((screenWidth - menuSize) / 2f, screenHeight / 2, 0), new Vector3(screenWidth - menuSize - (screenMarginSize * 2f), screenHeight - (screenMarginSize * 2f), 0));

        // Gizmos are drawn only once the rectangles exist.
        draw = true;
    }

    /// <summary>
    /// Converts the menu width to world units, centres the box on the grid origin shifted by half
    /// that width, and keeps the camera's height. Width is 1.1 times the grid x minus the view
    /// width (2 * size * aspect), and depth is 1.1 times the grid y minus 2 * size. With a 100x60
    /// grid, size 10, 16:9 and no menu, that gives 74.4 by 46.
    /// </summary>
    private void SetCameraMovementBounds()
    {
        float ppu = Screen.height / (Camera.main.orthographicSize * 2);

        float menuSize = BuildGUI.GetMenuPixelWidth() / ppu;

        Vector3 boundCenter = new Vector3(WorldGrid.Origin.x + menuSize / 2f, mTransform.position.y, WorldGrid.Origin.z);

        screenWHRatio = (float)Screen.width / Screen.height;
        float orthLevel = CameraManager.GetCameraMatchingGameState(GameState.BuildMode).orthographicSize;

        Vector3 boundSize = new Vector3(WorldGrid.WorldSize.x * 1.1f - orthLevel * 2 * screenWHRatio + menuSize, 0, WorldGrid.WorldSize.y * 1.1f - orthLevel * 2);

        cameraMovementBounds = new Bounds(boundCenter, boundSize);
    }

    /// <summary>
    /// Gets the point on the ground where the camera is currently focused
    /// </summary>
    /// <returns>The focus point.</returns>
    public Vector3 GetFocusPoint()
    {
        // Intersects the camera's forward ray with the grid plane; CameraManager passes the result
        // to the play camera when leaving build mode.
        Ray focalRay = new Ray(mTransform.position, mTransform.forward);
        float dist;
        WorldGrid.GridPlane.Raycast(focalRay, out dist);
        Vector3 worldPoint = focalRay.GetPoint(dist);

        return worldPoint;
    }

    public void AdjustCameraFocusPoint(Vector3 newFocusPoint)
    {
        //Check that the world point seen is within World Boundaries
        Vector3 tempCamPos = cameraMovementBounds.ClosestPoint(newFocusPoint - (mTransform.forward * _originalDistanceToWorldGrid));
        tempCamPos.y = 100;

        mTransform.position = tempCamPos;
    }

    void OnDrawGizmos()
    {
        if (draw)
        {
            if (GameController.InBuildMode)
            {
                Gizmos.color = Color.blue;

                // Pixels per world unit, which DrawWireCube uses to turn the pixel rectangle into
                // world size.
                float ppu = Screen.height / (Camera.main.orthographicSize * 2);
                DrawWireCube(screenMiddle, ppu);

                Gizmos.DrawWireCube(cameraMovementBounds.center, cameraMovementBounds.size);
            }
        }
    }

    private void DrawWireCube(Bounds box, float ppu)
    {
        // Converts the rectangle's pixel centre to world space and lowers it one unit. It then
        // draws a box whose x and z sizes are the pixel width and height divided by ppu.
        Vector3 screenTopLeft = Camera.main.ScreenToWorldPoint(box.center);
        screenTopLeft -= Vector3.up;

        Vector3 screenBox = new Vector3(box.size.x, 1f, box.size.y);

        Gizmos.DrawWireCube(screenTopLeft, screenBox / ppu);
    }

    private void OnDestroy()
    {
        // Releases the static reference together with the component.
        instance = null; 
    }
}
