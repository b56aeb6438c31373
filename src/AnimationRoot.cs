/*
 * Drives one animated effect from its Animator and pushes the serialized values onto outside
 * objects. Init stores the shared Properties and fills in the default gradient. It then re-inits
 * each child element at its own offset, assigns tint materials or colors, and points position
 * controllers at source and target anchors. Start, OnEnable and seeking replay the Animator at a
 * normalised position and call Init again. Update, on a root instance only, writes flash colors
 * and scales to the source and target each frame. Disabling or destroying a root releases those
 * colors.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using A;
using AnimationSupport;
using Core;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.Serialization;
using UnityEngine.UI;

/// <summary>
/// Pairs a child element with its start time inside the parent animation. AnimationRoot.Init
/// subtracts StartTime from the parent time to get the child's offset.
/// </summary>
[Serializable]
public class ElementStartTimePair
{
    public AnimationElement Element;
    public float            StartTime;

    public ElementStartTimePair( AnimationElement a )
    {
        Element = a;
    }
}

[ExecuteInEditMode]
public class AnimationRoot : MonoBehaviour
{
    /// <summary>
    /// Context handed from a root down to all its children: flash and scale objects, a tint
    /// gradient name and a tint for maskable graphics. Init may write TintGradient into the very
    /// instance it is given.
    /// </summary>
    public class Properties
    {
        public BYA Source;
        public BYA Target;
        public MYA SourceTransform;
        public MYA TargetTransform;
        public string  TintGradient;
        public Color   MaskableTint = Color.white;
        
        /// <summary>
        /// Shallow copy with only the gradient replaced, so a child with its own gradient leaves
        /// the properties its siblings see unchanged.
        /// </summary>
        public Properties CloneWithGradient( string gradientOverride )
        {
            return new Properties()
                   {
                       Source            = Source,
                       Target            = Target,
                       SourceTransform   = SourceTransform,
                       TargetTransform   = TargetTransform,
                       TintGradient      = gradientOverride,
                       MaskableTint      = MaskableTint,
                   };
        }
    }

    /// <summary>
    /// Phase in -1..1. Update maps it to alpha as (phase + 1) * 0.5, so -1 gives 0, 0 gives 0.5 and
    /// 1 gives full alpha. The other flash phases work the same way.
    /// </summary>
    [UsedImplicitly, SerializeField, Range( -1, 1 )]
    private float _targetFlashPhase;

    [UsedImplicitly, SerializeField]
    private Color _targetFlashTint = Color.white;

    [UsedImplicitly, SerializeField]
    private Vector2 _targetScale = new Vector2( 1, 1 );

    [UsedImplicitly, SerializeField]
    private Vector2 _sourceScale = new Vector2( 1, 1 );

    [UsedImplicitly, SerializeField, Range( -1, 1 )]
    private float _sourceFlashPhase;

    [UsedImplicitly, SerializeField]
    private bool _looped;

    [UsedImplicitly, SerializeField, Range( -1, 1 ), Header( "Hero Only" )]
    private float _targetFaceFlashPhase;

    [UsedImplicitly, SerializeField]
    private Color _targetFaceFlashTint = Color.white;

    /// <summary>
    /// Clip length in seconds, used to turn times into the Animator's normalised position.
    /// </summary>
    [UsedImplicitly, SerializeField]
    private float _duration;

    [UsedImplicitly, SerializeField]
    private float _lastTargetFlashTime;

    [UsedImplicitly, SerializeField]
    [FormerlySerializedAs( "DefaultTintGradient" ), GradientName]
    private string _defaultTintGradient;

    /// <summary>
    /// Read by Init, which re-inits each listed element with its own offset.
    /// </summary>
    [UsedImplicitly, SerializeField, Header( "Generated Values" )]
    private List<ElementStartTimePair> _childStartTimes = new List<ElementStartTimePair>();

    [UsedImplicitly, SerializeField]
    private List<SourceTargetPositionController> _positionControllers = new List<SourceTargetPositionController>();

    [UsedImplicitly, SerializeField]
    private List<Graphic> _tintedElements = new List<Graphic>();

    [UsedImplicitly, SerializeField]
    private List<Graphic> _maskableTintedElements = new List<Graphic>();

    private Properties _properties;
    /// <summary>
    /// The start time as a fraction of _duration, kept so ResetAnimationTime can seek back to it.
    /// </summary>
    private float      _startNormalisedTime;

    /// <summary>
    /// Only a root writes flash colors and scales in Update and releases them later. Nested
    /// instances receive false from their parent.
    /// </summary>
    private bool _isRoot = true;

    /// <summary>
    /// Set in Start. Until then ResetAnimationTime returns early, so OnEnable before the first
    /// Start does not seek the Animator.
    /// </summary>
    private bool _started;

    public Properties AnimationProperties
    {
        get { return _properties; }
    }

    public float Duration
    {
        get { return _duration; }
    }

    public float LastTargetFlashTime
    {
        get { return _lastTargetFlashTime; }
    }

    public void Init( bool isRoot, Properties properties, float startTime = 0 )
    {
        _isRoot = isRoot;
        _properties = properties;

        // Stored before the null and enabled check, so even a disabled root remembers where to
        // resume. For example, startTime 0.5 with _duration 2 stores 0.25.
        _startNormalisedTime = startTime / _duration;

        if( properties == null || !enabled )
        {
            return;
        }

        // The empty gradient is replaced in place, which changes the caller's Properties object as
        // well.
        if( string.IsNullOrEmpty( properties.TintGradient ) )
        {
            properties.TintGradient = _defaultTintGradient;
        }

        foreach( var childStartTime in _childStartTimes )
        {
            var child = childStartTime.Element;
            
            var gradient = child.GetComponent<GradientOverride>();
            var childProps = gradient != null ? properties.CloneWithGradient( gradient.Gradient ) : properties;

            // The child's offset is parent time minus the child's start, clamped at 0. At parent
            // time 1.0, a child starting at 1.5 gets 0 and one starting at 0.4 gets 0.6.
            child.Init( childProps, Math.Max( 0, startTime - childStartTime.StartTime ) );
        }

        if( _tintedElements.Count > 0 )
        {
            // The default material is looked up once and reused. Graphics with a TintingDevice are
            // told to refresh instead, and ones with a GradientOverride get their own material.
            var defMat = GradientDefinitions.GetTintableMaterial( properties.TintGradient );
            for( var n = 0; n < _tintedElements.Count; ++n )
            {
                var child = _tintedElements[n];

                var childTrans = child.GetComponent<TintingDevice>();
                if( childTrans != null )
                {
                    childTrans.OnTintGradientChanged();
                }
                else
                {
                    var gradient = child.GetComponent<GradientOverride>();
                    child.material = gradient != null ? GradientDefinitions.GetTintableMaterial( gradient.Gradient ) : defMat;
                }
            }
        }

        var maskableTint = properties.MaskableTint;
        // White counts as no tint, so these graphics keep their own color unless a non-white tint
        // is given.
        if( _maskableTintedElements.Count > 0 && ( maskableTint != Color.white ) )
        {
            for( var n = 0; n < _maskableTintedElements.Count; ++n )
            {
                var child = _maskableTintedElements[n];
                child.color = maskableTint;
            }
        }

        if( _positionControllers.Count > 0 )
        {
            var rectTransform = GetComponent<RectTransform>();
            // The cast to Component uses Unity's null check, so a destroyed source or target
            // counts as missing, and this object's RectTransform becomes the anchor.
            var sourceAnchor = ( properties.Source as Component ) != null ? properties.Source.Anchor : rectTransform;
            var targetAnchor = ( properties.Target as Component ) != null ? properties.Target.Anchor : rectTransform;
            for( var n = 0; n < _positionControllers.Count; ++n )
            {
                _positionControllers[n].Init( sourceAnchor, targetAnchor );
            }
        }
    }

    [UsedImplicitly]
    private void OnEnable()
    {
        ResetAnimationTime();
    }

    [UsedImplicitly]
    private void Start()
    {
        _started = true;
        ResetAnimationTime();
    }

    [UsedImplicitly]
    private void OnDestroy()
    {
        ReleaseColorsIfNeeded();
    }

    [UsedImplicitly]
    private void OnDisable()
    {
        ReleaseColorsIfNeeded();
    }

    /// <summary>
    /// Mirrors Update: only a root with properties has set colors, and it releases them on the same
    /// source and target, passing itself.
    /// </summary>
    private void ReleaseColorsIfNeeded()
    {
        if( _isRoot && _properties != null )
        {
            if ((_properties.Source as Component) != null)
            {
                _properties.Source.ReleaseColor(this);
            }
            if ((_properties.Target as Component) != null)
            {
                _properties.Target.ReleaseColor(this);
            }
        }
    }

    /// <summary>
    /// Seeks layer 0 to time / _duration and evaluates it at once with a zero-length update. It
    /// then re-inits with the same time so children land on matching offsets. Does nothing while
    /// the object is inactive.
    /// </summary>
    public void SetPlaybackPosition( float time )
    {
        if( !gameObject.activeInHierarchy )
        {
            return;
        }

        var animator = GetComponent<Animator>();
        animator.Play( 0, 0, time / _duration );
        animator.Update( 0 );

        Init( _isRoot, _properties, time );
    }

    /// <summary>
    /// Re-inits with _duration * _startNormalisedTime, which gives back the original start. For
    /// example, 0.25 * 2 = 0.5, so Init stores 0.25 again.
    /// </summary>
    public void ResetAnimationTime()
    {
        if( !_started )
        {
            return;
        }

        var animator = GetComponent<Animator>();
        animator.Play( 0, 0, _startNormalisedTime );
        animator.Update( 0 );

        Init( _isRoot, _properties, _duration * _startNormalisedTime );
    }

    /// <summary>
    /// Seeks like SetPlaybackPosition, then stops the Animator so the pose stays at that time.
    /// </summary>
    public void SampleAnimationTime(float time)
    {
        SetPlaybackPosition( time );

        var animator = GetComponent<Animator>();
        animator.Stop();
    }

    [UsedImplicitly]
    private void Update()
    {
        if( _isRoot && _properties != null )
        {
            if ((_properties.Target as Component) != null)
            {
                var heroColor = _targetFaceFlashTint;
                // Maps phase -1..1 to alpha 0..1. For example, phase -0.5 gives 0.25.
                heroColor.a = ( _targetFaceFlashPhase + 1 ) * 0.5f;
                _properties.Target.SetHeroFaceColor( this, heroColor );

                var tColor = _targetFlashTint;
                tColor.a = ( _targetFlashPhase + 1 ) * 0.5f;
                _properties.Target.SetMainColor(this, tColor);
            }
            if ((_properties.Source as Component) != null)
            {
                _properties.Source.SetMainColor(this, new Color(1, 1, 1, (_sourceFlashPhase + 1) * 0.5f));
            }
            
            if( ( _properties.SourceTransform as Component ) != null )
            {
                _properties.SourceTransform.Transform.localScale = _sourceScale;
            }
            if( ( _properties.TargetTransform as Component ) != null )
            {
                _properties.TargetTransform.Transform.localScale = _targetScale;
            }
        }
    }
}
