/*
 * Previews animations by giving them hero and enemy objects as flash and scale targets. Outside
 * play mode, or with no upgrade background set, Awake initialises each AnimationRoot whose parent
 * is this tester. In play mode with upgrade animations set, it hides them. The upgrade sequence
 * runs two coroutines side by side. One plays the background and sequence, replaying the loop
 * range once per extra flying item. The other creates that many flying items, each sourced from a
 * randomly placed enemy copy.
 */
using System.Collections;
using Core;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using FlashTarget = A.BYA;
using ScaleTarget = A.MYA;
using WaitForDuration = A.OLA;

public class AnimationTester : MonoBehaviour
{
    [UsedImplicitly, SerializeField]
    private GameObject _background;

    [SerializeField, UsedImplicitly]
    private GameObject _hero;

    [UsedImplicitly, SerializeField]
    private GameObject _enemy;

    [UsedImplicitly, SerializeField]
    private bool _swapHeroAndEnemy;

    [UsedImplicitly, SerializeField, GradientName]
    private string _tintGradient;

    [UsedImplicitly, SerializeField]
    private bool _enableBackgroundEditing;
    
    [UsedImplicitly, SerializeField, Header( "Upgrade Animations" )]
    private AnimationRoot _upgradeBackground;
    
    [UsedImplicitly, SerializeField]
    private AnimationRoot _upgradeSequence;
    
    [UsedImplicitly, SerializeField]
    private AnimationRoot _upgradeFlyingItem;
    
    [UsedImplicitly, SerializeField, Range( 1, 15 )]
    private int _flyingItemsCount = 5;

    private bool   _capturing;
    private double _captureStopTime;

    private FlashTarget             _testHero;
    private ScaleTarget             _testHeroTransform;
    private FlashTarget             _testEnemy;
    private ScaleTarget             _testEnemyTransform;

    /// <summary>
    /// Swapping exchanges which of hero and enemy acts as source and which as target, for both the
    /// flash and the scale objects.
    /// </summary>
    public FlashTarget TestSource { get { return _swapHeroAndEnemy ? TestEnemy : TestHero; } }
    public FlashTarget TestTarget { get { return _swapHeroAndEnemy ? TestHero : TestEnemy; } }

    private ScaleTarget TestSourceTransform { get { return _swapHeroAndEnemy ? TestEnemyTransform : TestHeroTransform; } }
    private ScaleTarget TestTargetTransform { get { return _swapHeroAndEnemy ? TestHeroTransform : TestEnemyTransform; } }
    
    /// <summary>
    /// Looks the component up lazily and caches it. While _hero is unset or lacks the component,
    /// this returns null and retries on each call.
    /// </summary>
    public FlashTarget TestHero
    {
        get
        {
            if( _testHero == null && _hero != null )
            {
                _testHero = _hero.GetComponent<FlashTarget>();
            }

            return _testHero;
        }
    }

    private ScaleTarget TestHeroTransform
    {
        get
        {
            if( _testHeroTransform == null && _hero != null )
            {
                _testHeroTransform =  _hero.GetComponent<ScaleTarget>();
            }

            return _testHeroTransform;
        }
    }
    
    public FlashTarget TestEnemy
    {
        get
        {
            if( _testEnemy == null && _enemy != null )
            {
                _testEnemy = _enemy.GetComponent<FlashTarget>();
            }

            return _testEnemy;
        }
    }

    private ScaleTarget TestEnemyTransform
    {
        get
        {
            if( _testEnemyTransform == null && _enemy != null )
            {
                _testEnemyTransform =  _enemy.GetComponent<ScaleTarget>();
            }

            return _testEnemyTransform;
        }
    }

    [UsedImplicitly]
    private void Awake()
    {
        if ( Application.isPlaying && _upgradeBackground != null )
        {
            _upgradeBackground.gameObject.SetActive( false );
            _upgradeSequence.gameObject.SetActive( false );
            _upgradeFlyingItem.gameObject.SetActive( false );
        }
        else
        {
            InitAllRoots();
        }
    }

    private void InitAllRoots()
    {
        if ( Application.isPlaying && _upgradeBackground != null )
        {
            // start upgrade animation
            PlayUpgradeAnimation();
        }
        else
        {
            var childRoots = GetComponentsInChildren<AnimationRoot>();

            for( var index = 0; index < childRoots.Length; index++ )
            {
                var animationRoot = childRoots[index];
                // Only roots directly under this tester are set up. Deeper roots are skipped here.
                if (animationRoot != null &&
                    animationRoot.transform.parent.GetComponent<AnimationTester>() != null)
                {
                    InitRoot( animationRoot );
                }
            }
        }
    }

    private float PlayUpgradeAnimation()
    {
        var loop = _upgradeSequence.GetComponent<AnimationLoopRange>();

        // Stopping running coroutines first keeps a restart from overlapping two copies of the
        // sequence.
        StopAllCoroutines();
        StartCoroutine( PlayUpgradeAnimationCoroutine( loop ) );
        StartCoroutine( PlayUpgradeAnimationFlyingCoroutine( loop ) );

        return 0;
    }

    private IEnumerator PlayUpgradeAnimationCoroutine( AnimationLoopRange loop )
    {
        _upgradeBackground.gameObject.SetActive( false );
        _upgradeSequence.gameObject.SetActive( false );

        var properties = new AnimationRoot.Properties()
                         {
                             TintGradient      = _tintGradient,
                         };

        // Both get one shared Properties holding only a gradient, so no source or target colors
        // are set.
        _upgradeBackground.Init( true, properties );
        _upgradeSequence.Init( true, properties );
        
        _upgradeBackground.SetPlaybackPosition( 0 );
        _upgradeBackground.gameObject.SetActive( true );
        _upgradeSequence.SetPlaybackPosition( 0 );
        _upgradeSequence.gameObject.SetActive( true );
        
        // The sequence first runs to loop.EndTime. It then jumps back to loop.StartTime once per
        // further item, so 5 items replay the loop 4 more times, and finally plays the tail up to
        // Duration.
        yield return new WaitForDuration( loop.EndTime );

        var loopDuration = loop.EndTime - loop.StartTime;
        for( var i = 1; i < _flyingItemsCount; i++ )
        {
            _upgradeSequence.SetPlaybackPosition( loop.StartTime );
            yield return new WaitForDuration( loopDuration );
        }
        
        yield return new WaitForDuration( _upgradeSequence.Duration - loop.EndTime );

        _upgradeSequence.gameObject.SetActive( false );
        _upgradeBackground.gameObject.SetActive( false );
    }
    
    private IEnumerator PlayUpgradeAnimationFlyingCoroutine( AnimationLoopRange loop )
    {
        _upgradeFlyingItem.gameObject.SetActive( false );
        
        var loopDuration = loop.EndTime - loop.StartTime;
        // Yields loopDuration between items, so each item lines up with one pass of the sequence
        // loop.
        for( var i = 0; i < _flyingItemsCount; i++ )
        {
            var flyingSource = Instantiate( _upgradeFlyingItem.gameObject );
            flyingSource.transform.SetParent( transform, false );
            
            var randomSourceInstance = Instantiate( _enemy.gameObject );
            randomSourceInstance.transform.SetParent(transform, false);
            // Placed at x = ±700 on a random side and y within ±750.
            randomSourceInstance.transform.localPosition = new Vector3(Mathf.Sign(Random.value - 0.5f) * 700, (Random.value - 0.5f) * 1500, 0);

            var root = flyingSource.GetComponent<AnimationRoot>();
            root.Init( true, new AnimationRoot.Properties
                             {
                                 TintGradient      = _tintGradient,
                                 Source            = randomSourceInstance.GetComponent<FlashTarget>()
                             } );
            
            flyingSource.SetActive( true );
            // The enemy copy is hidden after Init has taken it as the flying item's source.
            randomSourceInstance.SetActive( false );

            DestroyFlyingItem( flyingSource, root, randomSourceInstance );

            yield return new WaitForDuration( loopDuration );
        }
    }

    /// <summary>
    /// Hands both objects to A.MXF.I with the flying animation's Duration and a callback that
    /// destroys them.
    /// </summary>
    private void DestroyFlyingItem( GameObject flyingItem, AnimationRoot flyingAnimation, GameObject flyingSource )
    {
        A.MXF.I( this, flyingAnimation.Duration,
                             () =>
                             {
                                 Destroy( flyingItem );
                                 Destroy( flyingSource );
                             } );
    }

    /// <summary>
    /// Builds fresh Properties from the current swap setting on each call, so re-initialising after
    /// toggling swap moves the roles. Passing true lets the root drive the targets in Update.
    /// </summary>
    public void InitRoot( AnimationRoot animationRoot )
    {
        var properties = new AnimationRoot.Properties
                         {
                             TintGradient = _tintGradient,
                             Source = TestSource,
                             Target = TestTarget,
                             SourceTransform = TestSourceTransform,
                             TargetTransform = TestTargetTransform
                         };
        animationRoot.Init( true, properties );
    }
}
