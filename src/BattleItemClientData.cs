/*
 * Holds serialized presentation data for a battle item: animations, timing delays, tint gradient
 * and sound group names, exposed through read-only properties. It shares property names with
 * HeroSpecialClientData, but here the multi-part, single-instance and muzzle flash flags are fixed
 * to false instead of serialized.
 */
using System;
using A;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.Serialization;

#pragma warning disable 649
[Serializable]
public class BattleItemClientData : MSA
{
    #region Fields
    public string Id;

    /// <summary>
    /// Warning 649 is disabled around the class because these private fields are written only by
    /// Unity's serializer. FormerlySerializedAs lets data saved under the old name Animation load
    /// into this field.
    /// </summary>
    [FormerlySerializedAs("Animation"), SerializeField]
    [UsedImplicitly]
    private AnimationRoot _singleAnimation;

    [UsedImplicitly]
    [SerializeField]
    private AnimationRoot _multiAnimation;

    [UsedImplicitly]
    [SerializeField]
    private AnimationRoot _warmupAnimation;

    [SerializeField]
    [UsedImplicitly]
    private float _warmupDuration;

    [UsedImplicitly]
    [SerializeField]
    private float _singleDelay;

    [SerializeField]
    [UsedImplicitly]
    private float _singleSidewaysDelay;

    [UsedImplicitly]
    [SerializeField]
    private float _singleOutwardsDelay;

    [UsedImplicitly]
    [SerializeField]
    private float _multiDelay;

    /// <summary>
    /// Data saved under the old name TintGradient loads here through FormerlySerializedAs.
    /// </summary>
    [FormerlySerializedAs("TintGradient"), SerializeField]
    [UsedImplicitly]
    [KSA]
    private string _tintGradient;

    /// <summary>
    /// The SoundGroup attribute marks these strings as MasterAudio sound group names.
    /// </summary>
    [UsedImplicitly]
    [DarkTonic.MasterAudio.SoundGroup]
    [SerializeField]
    private string _sound;

    [SerializeField]
    [DarkTonic.MasterAudio.SoundGroup]
    [UsedImplicitly]
    private string _singleTargetHitSound;
    #endregion

    #region Properties
    public AnimationRoot SingleAnimation
    {
        get { return _singleAnimation; }
    }

    public AnimationRoot MultiAnimation
    {
        get { return _multiAnimation; }
    }

    /// <summary>
    /// These flags are constant, so code reading them gets false for every battle item.
    /// </summary>
    public bool MultiPartAnchoredToCaster
    {
        get { return false; }
    }

    public bool MultiPartAnchoredToTarget
    {
        get { return false; }
    }

    public bool MultiPartCasterAsSource
    {
        get { return false; }
    }

    public bool UseSingleInstanceForMultiTargets
    {
        get { return false; }
    }

    public AnimationRoot WarmupAnimation
    {
        get { return _warmupAnimation; }
    }

    public bool ShowMuzzleFlash
    {
        get { return false; }
    }

    public float WarmupDuration
    {
        get { return _warmupDuration; }
    }

    public float SingleDelay
    {
        get { return _singleDelay; }
    }

    public float SingleSidewaysDelay
    {
        get { return _singleSidewaysDelay; }
    }

    public float SingleOutwardsDelay
    {
        get { return _singleOutwardsDelay; }
    }

    public float MultiDelay
    {
        get { return _multiDelay; }
    }

    public string TintGradient
    {
        get { return _tintGradient; }
    }

    public string Sound
    {
        get { return _sound; }
    }

    public string SingleTargetHitSound
    {
        get { return _singleTargetHitSound; }
    }
    #endregion

    #region Constructors
    /// <summary>
    /// Only Id is set; every other field keeps its default until serialized data fills it.
    /// </summary>
    public BattleItemClientData(string id)
    {
        Id = id;
    }
    #endregion
}
#pragma warning restore 649
