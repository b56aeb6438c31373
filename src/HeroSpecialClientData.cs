/*
 * Holds serialized presentation data for a hero special: icon, animations, multi-part placement
 * flags, timing, tint gradient and sound group names. Each value is exposed through a read-only
 * property. The values are written into private fields by Unity serialization, so the properties
 * only report what was saved. UpToDate exposes a saved flag that the constructor resets to false.
 */
using A;
using JetBrains.Annotations;
using UnityEngine;

#pragma warning disable 649

[System.Serializable]
public class HeroSpecialClientData : MSA
{
    #region Fields
    public string Id;

    /// <summary>
    /// Warning 649 stays disabled across the class since these private fields are written only by
    /// the serializer.
    /// </summary>
    [SerializeField]
    [UsedImplicitly]
    private Sprite _icon;

    [UsedImplicitly]
    [SerializeField]
    private AnimationRoot _singleAnimation;

    [SerializeField]
    [UsedImplicitly]
    private AnimationRoot _multiAnimation;

    /// <summary>
    /// The multi-part and single-instance flags are serialized here, where BattleItemClientData
    /// hard-codes them to false.
    /// </summary>
    [SerializeField]
    [UsedImplicitly]
    private bool _multiPartAnchoredToCaster;

    [SerializeField]
    [UsedImplicitly]
    private bool _multiPartAnchoredToTarget;

    [UsedImplicitly]
    [SerializeField]
    private bool _multiPartCasterAsSource;

    [SerializeField]
    [UsedImplicitly]
    private bool _useSingleInstanceForMultiTargets;

    [UsedImplicitly]
    [SerializeField]
    private AnimationRoot _warmupAnimation;

    [UsedImplicitly]
    [SerializeField]
    private bool _showMuzzleFlash;

    [SerializeField]
    [UsedImplicitly]
    private float _warmupDuration;

    [UsedImplicitly]
    [SerializeField]
    private float _singleDelay;

    [UsedImplicitly]
    [SerializeField]
    private float _singleSidewaysDelay;

    [SerializeField]
    [UsedImplicitly]
    private float _singleOutwardsDelay;

    [UsedImplicitly]
    [SerializeField]
    private float _multiDelay;

    [SerializeField]
    [UsedImplicitly]
    [KSA]
    private string _tintGradient;

    [DarkTonic.MasterAudio.SoundGroup]
    [SerializeField]
    [UsedImplicitly]
    private string _sound;

    [UsedImplicitly]
    [DarkTonic.MasterAudio.SoundGroup]
    [SerializeField]
    private string _singleTargetHitSound;

    /// <summary>
    /// In this class only the constructor writes this flag, setting it to false.
    /// </summary>
    [UsedImplicitly]
    [SerializeField]
    private bool _upToDate;
    #endregion

    #region Public--Methods
    /// <summary>
    /// A null _icon yields the HHA.AA() sprite instead.
    /// </summary>
    public Sprite GetIcon()
    {
        return _icon == null ? A.HHA.AA() : _icon;
    }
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

    public bool MultiPartAnchoredToCaster
    {
        get { return _multiPartAnchoredToCaster; }
    }

    public bool MultiPartAnchoredToTarget
    {
        get { return _multiPartAnchoredToTarget; }
    }

    public bool MultiPartCasterAsSource
    {
        get { return _multiPartCasterAsSource; }
    }

    public bool UseSingleInstanceForMultiTargets
    {
        get { return _useSingleInstanceForMultiTargets; }
    }

    public AnimationRoot WarmupAnimation
    {
        get { return _warmupAnimation; }
    }

    public bool ShowMuzzleFlash
    {
        get { return _showMuzzleFlash; }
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

    public bool UpToDate
    {
        get { return _upToDate; }
    }
    #endregion

    #region Constructors

    /// <summary>
    /// Besides setting Id, the constructor forces _upToDate to false, so an instance created in
    /// code starts reporting UpToDate as false.
    /// </summary>
    public HeroSpecialClientData(string id)
    {
        Id = id;
        _upToDate = false;
    }
    #endregion
}
#pragma warning restore 649
