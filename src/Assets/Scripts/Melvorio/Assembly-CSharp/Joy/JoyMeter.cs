/*
 * Drives the joy slider on the HUD. Init subscribes to joy rewards and starts a loop that, for
 * each queued reward, fills the bar in equal steps, one per star. The loop handles a level-up when
 * one is due. The static MeterTransform is the point the JoyEffectController stars fly to. Queuing
 * a level-up makes the game-mode toggle non-interactable, and GiveLevelUpReward turns it back on.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class JoyMeter : MonoBehaviour
{
	public HUD joyMeterHUD;
	public Slider meter;
	public TweenCurve joyTween;

	public ParticleSystem joyParticles;
	public ParticleSystem levelParticles;
	public ParticleSystem starHitParticles;

	[Range( 0.1f, 5f )]
	public float joyTweenDuration;
	public Text levelText;
	public Text levelTextHighlight;

	/// <summary>
	/// Stays null until Init runs, and JoyEffectController reads it when it targets the meter.
	/// </summary>
	private static RectTransform _meterTransform = null;
	public static RectTransform MeterTransform
	{
		get
		{
			return _meterTransform;
		}
	}

	private float _currentProgress;
	private float _targetProgress;
	private IEnumerator _joyMeterRoutine;
	private Queue<JoyReward> rewardQueue;
	private bool _initialized;

	public static JoyMeter instance;

	void Awake()
	{
		instance = this;
	}

	void Start()
	{
		GameEventManager.onSwitchedGameStateEvent += HandleSwitchedGameStateEvent;

		joyMeterHUD.SetVisable( GameController.InPlayMode );
	}

	/// <summary>
	/// Init must run before rewards arrive; it has no effect if called again. Until it runs,
	/// rewardQueue does not exist and the loop is not started.
	/// </summary>
	public void Init()
	{
		if( !_initialized )
		{
			rewardQueue = new Queue<JoyReward>();
			GameEventManager.onWasRewardedJoy += OnWasRewardedJoy;
			
			PrepareMeter();
			_initialized = true;
			
			_joyMeterRoutine = JoyMeterRoutine();
			_meterTransform = meter.GetComponent<RectTransform>();
			StartCoroutine( _joyMeterRoutine );
		}
	}

	/// <summary>
	/// Deactivating the GameObject stops its coroutines, so the loop is restarted here once Init
	/// has run.
	/// </summary>
	void OnEnable()
	{
		if( _initialized )
		{
			_joyMeterRoutine = JoyMeterRoutine();
			StartCoroutine( _joyMeterRoutine );
		}
	}

	void OnDisable()
	{
		_joyMeterRoutine = null;
	}

	public void HandleSwitchedGameStateEvent(GameState oldState, GameState newState)
	{
		if( newState == GameState.PlayMode )
			joyMeterHUD.SetVisable(true);
		else
			joyMeterHUD.SetVisable(false);
	}

	private void PrepareMeter()
	{
		// The slider works in the range 0 to 1, with the value being the fraction of the current
		// level already earned.
		_currentProgress = JoyManager.Instance.CurrentLevelProgress();
		meter.minValue = 0;
		meter.maxValue = 1;
		meter.value = _currentProgress;
		levelText.text = ""+JoyManager.Instance.CurrentLevel;
		levelTextHighlight.text = levelText.text;
	}

	private void OnWasRewardedJoy( JoyReward joyReward )
	{
		rewardQueue.Enqueue( joyReward );
		if( joyReward.isLevelUp )
			GeneralGUI.GameModeToggle.interactable = false;
	}

	private IEnumerator JoyMeterRoutine()
	{
		while( true )
		{
			// Skip the effect if no joy has been rewarded.
			if( rewardQueue.Count == 0 )
			{
				yield return null;
			}

			else
			{
				bool isJoyBarVisible = joyMeterHUD.IsVisible();
				if( !isJoyBarVisible )
					joyMeterHUD.SetVisable( true );

				// Wait for the stars to travel in.
				yield return new WaitForSeconds( 0.3f + JoyEffectController.STAR_TRAVEL_DURATION );

				// Consume the reward stack.
				while( rewardQueue.Count > 0 )
				{
					JoyReward currentReward = rewardQueue.Dequeue();
					Debug.Log( "nrStars: " + currentReward.nrStars );
					// The change is measured from the last settled value and split evenly across
					// the stars. For example, going from 0.2 to 0.8 with 3 stars adds 0.2 per hit,
					// with 0.15 s between hits.
					float change = currentReward.joyProgress - _currentProgress;

					joyParticles.Play();
					var rewardSplitDivisor = 1.0f / currentReward.nrStars;
					
					for( int i = 0; i < currentReward.nrStars; i++ )
					{
						meter.value += change*rewardSplitDivisor;
						starHitParticles.Emit( 10 );
	
						yield return new WaitForSeconds( JoyEffectController.STAR_SPAWN_DELAY );
					}
					joyParticles.Stop();

					// Level up and give a corresponding reward.
					if( currentReward.isLevelUp )
					{
						IxrinixAudioManager.Instance.PlaySFX( Resources.Load<AudioClip>("Sound/SFX/GUI/levelUp") );
						levelParticles.Play();
						levelText.text = ""+currentReward.toLevel;
						levelTextHighlight.text = levelText.text;

						yield return new WaitForSeconds( 0.4f );

						meter.value = 0f;
						GiveLevelUpReward( currentReward.toLevel );
					}
					else
					{
						yield return new WaitForSeconds( JoyEffectController.STAR_SPAWN_DELAY );
					}

					// Whatever value the meter ends on becomes the start point for the next
					// reward's change.
					_currentProgress = meter.value;

				}

				yield return new WaitForSeconds( 0.4f );
				joyParticles.Clear();
			}
		}
	}

	/// <summary>
	/// Runs once per level-up. It resets the camera and re-enables the mode toggle.
	/// </summary>
	private void GiveLevelUpReward( int newLevel )
	{
		CameraManager.ResetPlayCameraView();
		GeneralGUI.GameModeToggle.interactable = true;

		
		// During the tutorial, a fixed diploma icon is given with 0 currency and no part.
		if( Tutorial.TutorialInProgress )
		{
			var diplomaIcon = Resources.Load<Sprite>("GUI/PartGiftIcons/Diploma");
			Gift.GiveGift(diplomaIcon, 0, null);
		}
		else
		{
			PartData partData;
			int currencyAmount;
			// When no part is returned, no gift is shown and no analytics event is sent.
			JoyManager.Instance.FetchLevelUpReward( out partData, out currencyAmount );
			if( partData != null )
			{
				Sprite icon = null;
				// The icon folder depends on the category: "Characters" use the character icons,
				// and every other category uses the part icons.
				if( partData.partCategory == "Characters" )
				{
					icon = Resources.Load<Sprite>("GUI/CharacterGiftIcons/" + partData.partPrefabName );
				}
				else
				{
					icon = Resources.Load<Sprite>("GUI/PartGiftIcons/" + partData.partPrefabName );
				}
				
				Gift.GiveGift( icon, currencyAmount, partData );
				IxrinixAnalytics.RecievedGiftFromJoy( newLevel, partData.partPrefabName, currencyAmount );
			}
		}
	}

	void OnDestroy()
	{
		_joyMeterRoutine = null;
		GameEventManager.onWasRewardedJoy -= OnWasRewardedJoy;
		instance = null;

		GameEventManager.onSwitchedGameStateEvent -= HandleSwitchedGameStateEvent;
	}
}
