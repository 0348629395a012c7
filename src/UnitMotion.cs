/*
 * Plays named motions on a group of Animators together by setting and resetting Animator triggers,
 * and keeps a static cache of loaded animator controllers. When the controller is not cached, the
 * constructor loads it synchronously through ResourceManager. Initialize then gives every Animator
 * a private copy of the controller at normal speed and may attach a motion event receiver. Play
 * tracks CurrentMotion, so repeating the current motion does nothing, while Reset, Pause and
 * Resume act on all Animators at once. Destroy leaves the Animators array null, so no other member
 * may be called on that instance afterwards.
 */
using System.Collections.Generic;
using PridaDor.MotionEvent;
using Sisters;
using UnityEngine;

public class UnitMotion
{
  public enum Motion
  {
    None = -1,
    Idle = 0,
    Walk,
    Run,
    Attack,
    Damage,
    Pain,
    Dead,
    Move,
    Building,
    Harvest,
    Carring,
		Greeting,
  }

  public Motion CurrentMotion { get; private set; }
  public RuntimeAnimatorController AnimationController { get; private set; }
  public Animator[] Animators { get; private set; }

  /// <summary>
  /// Static and shared by all instances; each instance works on its own instantiated copy, so the
  /// cached base controller stays intact. CleanUp empties this cache.
  /// </summary>
  private static Dictionary< string, RuntimeAnimatorController > controllerCache = new Dictionary<string, RuntimeAnimatorController>();

  private const float defaultSpeed = 1f;
  private const string idleState = "idle";

  private readonly GameObject motionEventTarget;
  private readonly DataModel.IMotionData  motionEventData;
  private MotionEventReciever         motionEventReciever;

  /// <summary>
  /// On a cache hit Initialize runs at once; otherwise it runs from the load callback.
  /// </summary>
  public UnitMotion( Animator[] animators, string controllerResourceName, GameObject target, DataModel.IMotionData data )
  {
    if ( animators == null )
    {
      throw new UnityException("Animators is Null !! [UnitAnimation#Constructor]");
    }
    CurrentMotion = Motion.None;
    Animators = animators;
    motionEventTarget = target;
    motionEventData = data;
    if ( !controllerCache.ContainsKey( controllerResourceName ) )
    {
      Load( controllerResourceName );
    }
    else
    {
      Initialize( controllerResourceName );
    }
  }

  public void Destroy()
  {
    for ( int i=0, length=Animators.Length ; i < length ; i++ )
    {
      if ( Animators[ i ] == null )
      {
        continue;
      }

      // Animator・RuntimeAnimatorControllerは手動で破棄
      Animators[ i ].runtimeAnimatorController = null;
      Animators[ i ] = null;
    }
    Animators = null;
    // Only this instance's copy is destroyed; the cached base controller remains.
    Object.Destroy( AnimationController );
    AnimationController = null;

    // 他の参照は自動で開放されるので省略
  }

  /// <summary>
  /// A pending trigger is reset only on Animators that are in a transition on layer 0. Each
  /// Animator then jumps straight to the "idle" state, and CurrentMotion becomes Idle without the
  /// Idle trigger being set.
  /// </summary>
  public void Reset()
  {
    string trigger = GetTrigger( CurrentMotion );
    for ( int i=0, length=Animators.Length ; i<length ; i++ )
    {
      if ( !string.IsNullOrEmpty( trigger ) && Animators[ i ].IsInTransition( 0 ) )
      {
        Animators[ i ].ResetTrigger( trigger );
      }
      Animators[ i ].Play( idleState );
    }

    CurrentMotion = Motion.Idle;
  }

  /// <summary>
  /// Instances already built keep their controller copies; the next constructor that uses a name
  /// loads it again.
  /// </summary>
  public static void CleanUp()
  {
    controllerCache.Clear();
  }

  public void Pause()
  {
    for ( int i=0, length=Animators.Length ; i<length ; i++ )
    {
      Animators[ i ].speed = 0f;
    }
  }

  /// <summary>
  /// Any negative value means the default speed of 1. For example, Resume() sets 1, Resume(0.5f)
  /// sets 0.5, and Resume(0) leaves the Animators stopped.
  /// </summary>
  public void Resume( float targetSpeed = -1 )
  {
    if ( targetSpeed < 0 )
    {
      targetSpeed = defaultSpeed;
    }
    for ( int i=0, length=Animators.Length ; i<length ; i++ )
    {
      Animators[ i ].speed = targetSpeed;
    }
  }

  /// <summary>
  /// Plays only while no motion has been played yet, because any Play or Reset moves CurrentMotion
  /// off None.
  /// </summary>
  public void SetCurrentWithPlay( Motion motion )
  {
    if ( CurrentMotion != Motion.None )
    {
      return;
    }
    Play( motion );
  }

  public void PlayIdle()
  {
    Play( Motion.Idle );
  }

  public void PlayWalk()
  {
    Play( Motion.Walk );
  }

  public void PlayRun()
  {
    Play( Motion.Run );
  }

  public void PlayAttack()
  {
    Play( Motion.Attack );
  }

  public void PlayDamage()
  {
    Play( Motion.Damage );
  }

  public void PlayPain()
  {
    Play( Motion.Pain );
  }

  public void PlayDead()
  {
    Play( Motion.Dead );
  }

  public void PlayMove()
  {
    Play( Motion.Move );
  }

  public void PlayBuilding()
  {
    Play( Motion.Building );
  }

  public void PlayHarvest()
  {
    Play( Motion.Harvest );
  }

  public void PlayCarring()
  {
    Play( Motion.Carring );
  }
	public void PlayGreating()
	{
		Play( Motion.Greeting );
	}



  public void EffectDispose()
  {
    if ( motionEventReciever != null )
    {
      motionEventReciever.EffectDispose();
    }
  }

  private void Load( string controllerResourceName )
  {
    // The callback caches the controller only if the name is still absent, then initializes this
    // instance.
    ResourceManager.AddLoadRequest< RuntimeAnimatorController >( controllerResourceName, Daughters.PriorityEnum.Synchronous, Daughters.LifeTimeEnum.Immediate, delegate( System.Type type, string name )
    {
      RuntimeAnimatorController controller = ResourceManager.Get< RuntimeAnimatorController >( name, Daughters.CategoryEnum.Default );
      if ( !controllerCache.ContainsKey( controllerResourceName ) )
      {
        controllerCache.Add( controllerResourceName, controller );
      }

      // コントーラーが読み込めたら、初期化をかける
      Initialize( controllerResourceName );
    });
  }

  /// <summary>
  /// Throws when the key has no cached controller.
  /// </summary>
  private void Initialize( string cacheKey )
  {
    RuntimeAnimatorController baseController;
    if ( controllerCache.TryGetValue( cacheKey, out baseController ) )
    {
      AnimationController = UnityEngine.Object.Instantiate( baseController );
    }
    else
    {
      throw new UnityException( "invalid AnimationController ResourceName !! [UnitAnimation#Constructor]" );
    }

    for ( int i=0, length=Animators.Length ; i<length ; i++ )
    {
      Animator animator = Animators[ i ];
      animator.runtimeAnimatorController = AnimationController;
      animator.speed = defaultSpeed;
    }

    InitMotionEvent();
  }

  private void Play( Motion targetMotion )
  {
    if ( CurrentMotion == targetMotion )
    {
      return;
    }

    // Speed is restored first, so playing a new motion also ends a Pause.
    Resume();

    string prevTrig = GetTrigger( CurrentMotion );

    CurrentMotion = targetMotion;

    string nextTrig = GetTrigger( targetMotion );
    // Example: going from Walk to Run resets "Walk" and sets "Run" on every Animator; coming from
    // None, nothing is reset.
    for ( int i=0, aLength=Animators.Length ; i<aLength ; i++ )
    {
      if ( !string.IsNullOrEmpty( prevTrig ) )
      {
        Animators[ i ].ResetTrigger( prevTrig );
      }
      Animators[ i ].SetTrigger( nextTrig );
    }
  }

  /// <summary>
  /// Maps each motion to its trigger name; None and unlisted values give an empty string.
  /// </summary>
  private string GetTrigger( Motion targetMotion )
  {
    switch ( targetMotion )
    {
    case Motion.Idle:
      return "Idle";
    case Motion.Walk:
      return "Walk";
    case Motion.Run:
      return "Run";
    case Motion.Attack:
      return "Attack";
    case Motion.Damage:
      return "Damage";
    case Motion.Pain:
      return "Pain";
    case Motion.Dead:
      return "Dead";
    case Motion.Move:
      return "Move";
    case Motion.Building:
      return "Building";
    case Motion.Harvest:
      return "Harvest";
    case Motion.Carring:
      return "Carring";
		case Motion.Greeting:
			return "Greeting";
    }
    return string.Empty;
  }

  /// <summary>
  /// Attaches a receiver only when the target, or one of its children, has an Animator whose
  /// current controller is an AnimatorOverrideController. Otherwise motionEventReciever stays null
  /// and EffectDispose does nothing.
  /// </summary>
  private void InitMotionEvent()
  {
    if ( motionEventTarget == null )
    {
      return;
    }
    if ( motionEventData == null )
    {
      return;
    }

    Animator animator = motionEventTarget.GetComponent<Animator>();
    if ( animator == null )
    {
        animator = motionEventTarget.GetComponentInChildren<Animator>();
    }
    if ( animator == null )
    {
      return;
    }

    if ( !( animator.runtimeAnimatorController is AnimatorOverrideController ) )
    {
      return;
    }

    motionEventReciever = MotionEventUtility.AttachMotionEvent( animator, motionEventData );
  }
}
