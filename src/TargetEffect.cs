/*
 * Wraps a BattleTargetEffect in a component on the effect's own object so it can be played,
 * paused, sought and checked for its end. Setup reuses or adds the component and resets the played
 * flag. Update keeps hero effects unrotated and fires a one-shot end callback once IsEnd reports
 * true.
 */
using UnityEngine;

public class TargetEffect : UnityEngine.MonoBehaviour
{
	private BattleTargetEffect effect;
	private bool isHero;
	private bool alreadyPlay;
	private System.Action onAnimationEnd;

	public static TargetEffect Setup( BattleTargetEffect effect, bool isHero = false )
	{
		var instance = effect.Target.GetComponent<TargetEffect>();
		if ( instance == null ) instance = effect.Target.AddComponent<TargetEffect>();
		instance.effect = effect;
		instance.isHero = isHero;
		// The flag is reset so PlayOnce works again for the new effect.
		instance.alreadyPlay = false;
		return instance;
	}

	public void Delete()
	{
		if ( effect != null )
		{
			effect.Dispose();
			effect = null;
		}
	}
	public void Play()
	{
		if ( effect != null )
		{
			effect.Play();
			// The flag is set only when an effect exists, so PlayOnce on an empty wrapper keeps
			// trying.
			alreadyPlay = true; 
		}
	}
	public void Play( System.Action animationEndCallback )
	{
		onAnimationEnd = animationEndCallback;
		Play();
	}

	public void PlayOnce()
	{
		if ( alreadyPlay ) return;
		Play();
	}

	public void Seek( float seekTime )
	{
		if ( effect != null ) effect.Seek( seekTime );
	}

	public bool IsAnimationEnd()
	{
		return ( effect != null ) ? effect.IsEnd() : false;
	}
	
	public void Pause()
	{
		if ( effect != null ) effect.Pause();
	}
	public void Resume()
	{
		if ( effect != null ) effect.Resume();
	}
	
	void Update()
	{
		if ( isHero && effect != null )
		{
			// World rotation is reset every frame so a hero's effect keeps a fixed orientation
			// whatever its parent's rotation.
			effect.CachedTransform.rotation = Quaternion.identity;
		}

		// The callback is dropped after one call. With no effect, IsAnimationEnd is false, so the
		// callback keeps waiting.
		if ( onAnimationEnd != null && IsAnimationEnd() )
		{
			onAnimationEnd();
			onAnimationEnd = null;
		}

	}
}
