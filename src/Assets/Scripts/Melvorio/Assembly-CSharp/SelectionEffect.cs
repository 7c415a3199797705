/*
 * Adds a glow and a vertical bounce to a part when that part is selected during play. It listens
 * to global select and deselect events and ignores events for other parts. While the glow is on,
 * the part's shadow is hidden.
 */
using System.Collections;
using UnityEngine;

public class SelectionEffect : PartComponent
{
	public GameObject selectedEffectGroup;
	public TweenCurve tween;
	public Transform[] bounceTransforms;

	[Range( 0.01f, 5f ) ]
	public float duration = 2f;
	private bool _isTweening;

	void Start()
	{
		GameEventManager.onSelectedPartDuringPlay += OnSelectedPart;
		GameEventManager.onDeselectedPartDuringPlay += OnDeselectedPart;

		if( selectedEffectGroup.activeInHierarchy )
			selectedEffectGroup.SetActive(false);
	}

	public override void Init( Part initializer )
	{
		base.Init( initializer );

		// This registers the effect with its part.
		Part.MakeSelectionEffect( this );
	}

	private void SetShowSelectionGlow(bool isShowGlow)
	{
		selectedEffectGroup.SetActive(isShowGlow);
		Part.ShowShadow(!isShowGlow);
	}

	private void OnSelectedPart( Part part )
	{
		if( this.Part == part )
		{
            IxrinixAudioManager.Instance.PlaySFX(part.selectAudio);
			SetShowSelectionGlow( true );
			Bounce();
			if (part.IsCrane)
			{
				IxrinixAnalytics.SelectedCrane( part.CleanName );
			}
		}
	}
	
	private void OnDeselectedPart( Part part )
	{
		if( this.Part == part )
		{
			SetShowSelectionGlow( false );
		}
	}

	private void Bounce()
	{
		// _isTweening blocks overlapping bounces. Reselecting during a bounce still plays the
		// sound and the glow but does not restart the bounce.
		if( !_isTweening && tween != null )
		{
			_isTweening = true;
			StartCoroutine( BounceRoutine() );
		}
	}
	private IEnumerator BounceRoutine()
	{
		// Time is normalised to 0–1. For example, with duration 2, the curve is read at 0.25 when
		// 0.5 s have passed. Only the y scale is taken from the curve.
		float durationDivisor = 1f/duration;

		float elapsedTime = 0f;
		while( elapsedTime < duration )
		{
			for( int i = 0; i < bounceTransforms.Length; i++ )
			{
				Vector3 current = bounceTransforms[i].localScale;
				bounceTransforms[i].localScale = new Vector3( current.x, tween.curve.Evaluate( elapsedTime*durationDivisor ), current.z );
			}
			
			elapsedTime += Time.deltaTime;
			yield return null;
		}

		// After the bounce, the y scale is reset to 1, while x and z keep their values.
		for( int i = 0; i < bounceTransforms.Length; i++ )
		{
			Vector3 current = bounceTransforms[i].localScale;
			bounceTransforms[i].localScale = new Vector3( current.x, 1f, current.z );
		}

		_isTweening = false;
	}
	
	void OnDestroy()
	{
		GameEventManager.onSelectedPartDuringPlay -= OnSelectedPart;
		GameEventManager.onDeselectedPartDuringPlay -= OnDeselectedPart;
	}
}
