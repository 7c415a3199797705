using System.Collections;
using UnityEngine;

/// <summary>
/// A world-space speech bubble that faces the main camera during play. It hides itself after five
/// seconds, on leaving play, or when the camera enters the First state.
/// </summary>
public class MissionBubble : MonoBehaviour {
	public Animator animator;
	public Transform contentGroup;
	
	private Transform mTransform;
	private float timeWhenLastShown;
	private IEnumerator _showRoutine;
	private bool isShowing;

	/// <summary>
	/// Create speach bubbles for certain requests of the game. 
	/// It can be used to let the player know that joy is slowly fading,
	/// or that a part could be inserted in the train.
	/// </summary>
	/// <param name="worldPosition">World position off the the speach bubble.</param>
	public static MissionBubble Create( Vector3 worldPosition )
	{
		// mTransform is set here, and Update depends on it, so bubbles need to come from Create.
		GameObject bubbleGroup = (GameObject)Instantiate(Resources.Load("GUI/SpeachBubble"));
		MissionBubble missionBubble  = bubbleGroup.GetComponent<MissionBubble>();
		missionBubble.mTransform = bubbleGroup.transform;
		missionBubble.mTransform.position = worldPosition;
		
		return missionBubble;
	}

	void Start()
	{
		GameEventManager.onSwitchedPlayCameraStateEvent += OnSwitchedPlayCameraMode;

		isShowing = false;

		// Always show the first time.
		if( CameraManager.PlayCameraMover.CurrentCameraState != CameraState.First )
			Show( true );
	}

	public void SetContent( GameObject content )
	{
		if( content != null )
		{
			content.transform.SetParent( contentGroup, false );
		}
	}

	public void OnSwitchedPlayCameraMode( CameraState oldState, CameraState newState )
	{
		if( newState == CameraState.First )
			Show( false );
	}

	/// <summary>
	/// To be used to determine speach bubble usage.
	/// </summary>
	/// <returns><c>true</c>, at time of check; otherwise, <c>false</c>.</returns>
	public bool IsTimeToShow()
	{
		// Example: a bubble shown at 100 seconds returns true only after 115. Before any show the
		// stamp is zero, so it returns true once game time passes 15.
		if( Time.time - timeWhenLastShown > 15f )
			return true;

		return false;
	}

	/// <summary>
	/// Show the speech bubble which points at the bubble.
	/// </summary>
	/// <param name="show">If set to <c>true</c>, will show; ow will hide.</param>
	public void Show( bool show )
	{
		// Repeating the current value does nothing, so a showing bubble is not restarted.
		if( show != isShowing )
		{
			// Not allowed while in landscape.
			if( show && ( CameraManager.PlayCameraMover.CurrentCameraState == CameraState.First 
			             || !GameController.InPlayMode ) )
				return;

			// The state changes only after the checks, so a refused show leaves the bubble hidden.
			isShowing = show;
			// Don't allow closing a speech bubble while it's showing.
			if( isShowing )
			{
				StartShowRoutine();
			}
			
			// Allow to hide a speech bubble while it's closing.
			else
			{
				StopShowRoutine();

				animator.SetBool( "Show", false );
			}
		}
	}

	private void StartShowRoutine()
	{
		// Just in case another attempt is made to show it.
		StopShowRoutine();
		_showRoutine = ShowRoutine();
		StartCoroutine( _showRoutine );
	}

	private void StopShowRoutine()
	{
		if( _showRoutine != null )
		{
			StopCoroutine( _showRoutine );
			_showRoutine = null;
		}
	}

	private IEnumerator ShowRoutine()
	{
		// Give a bit of delay when showing up to avoid too much pop-up action.
		yield return new WaitForSeconds( Random.Range( 0f, 0.6f ) );
		animator.SetBool( "Show", true );

		float elapsedTime = 0f;
		// Stamped after the random delay, when the animation actually starts. IsTimeToShow
		// measures from this point.
		timeWhenLastShown = Time.time;
		// Autohide the bubble after a couple of seconds or if the camera changes.
		while( GameController.InPlayMode && isShowing && elapsedTime < 5f && CameraManager.PlayCameraMover.CurrentCameraState != CameraState.First )
		{
			yield return null;
			elapsedTime += Time.deltaTime;
		}

		Show( false );
	}

	public void CloseAndDestroy()
	{
		if( animator.isInitialized )
			animator.SetBool( "Show", false );
		// The half-second delay lets the hide animation play before removal.
		Destroy( gameObject, 0.5f );
	}

	void Update()
	{
		if( GameController.InPlayMode )
		{
			mTransform.LookAt( Camera.main.transform, Vector3.up );
		}
	}

	void OnDestroy()
	{
		GameEventManager.onSwitchedPlayCameraStateEvent -= OnSwitchedPlayCameraMode;
	}
}
