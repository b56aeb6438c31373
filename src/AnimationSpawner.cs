/*
 * Spawns copies of a prefab animation once per period while emitting, and tracks each copy's
 * start, end and delayed show time. Each frame advances its own clock by the unscaled frame time,
 * capped at one second. It then retires finished copies before spawning any that are due. Retired
 * copies are parked for reuse and are handed to PoolManager on destroy, and parked ones also on
 * re-init.
 */
using System.Collections.Generic;
using A;
using Core;
using JetBrains.Annotations;
using UnityEngine;

[ExecuteInEditMode]
public class AnimationSpawner : AnimationElement
{
    [UsedImplicitly, SerializeField]
    private AnimationRoot _prefab;

    [SerializeField, Range( 0.01f, 5 ), UsedImplicitly]
    private float _spawnPeriod = 1;

    [SerializeField, Range( 0, 5 ), UsedImplicitly]
    private float _spawnPeriodJitter;

    [UsedImplicitly, SerializeField]
    private bool _emitting = true;

    [UsedImplicitly, SerializeField]
    private Vector2 _positionDelta;

    /// <summary>
    /// Times are on this spawner's clock. ShowTime is StartTime plus random jitter, and EndTime
    /// adds the clip's Duration to that.
    /// </summary>
    [System.Serializable]
    private struct SpawnInfo
    {
        public AnimationRoot Root;
        public float         StartTime;
        public float         EndTime;
        public float         ShowTime;
    }

    /// <summary>
    /// Live copies, removed by CheckDeath once the clock leaves their window.
    /// </summary>
    private List<SpawnInfo> _instances = new List<SpawnInfo>(8);

    /// <summary>
    /// Disabled copies parked for reuse. GetPrefabInstance takes from the end of the list.
    /// </summary>
    private List<AnimationRoot> _unusedInstances = new List<AnimationRoot>(8);

    private AnimationRoot.Properties _properties;

    /// <summary>
    /// The spawner's clock in seconds. It starts at 0 and Init sets it directly to the given
    /// offset.
    /// </summary>
    private float _time;

    [UsedImplicitly]
    private void Update()
    {
        // The one-second cap keeps a long hitch from spawning a large burst at once.
        SetTime(_time + Mathf.Min(Time.unscaledDeltaTime, 1f));
    }

    [UsedImplicitly]
    private void Awake()
    {
        PoolManager.AA( _prefab, 4 );
    }

    [UsedImplicitly]
    private void OnDestroy()
    {
        ReturnUnusedInstancesToPool();
        ReturnInstancesToPool();
    }

    private void ReturnUnusedInstancesToPool()
    {
        for( int index = 0; index < _unusedInstances.Count; index++ )
        {
            PoolManager.IA( _unusedInstances[index], _prefab );
        }

        _unusedInstances.Clear();
    }

    private void ReturnInstancesToPool()
    {
        for( int index = 0; index < _instances.Count; index++ )
        {
            PoolManager.IA( _instances[index].Root, _prefab );
        }

        _instances.Clear();
    }

    /// <summary>
    /// Death is checked against the old clock before CheckSpawn moves it, so new copies are first
    /// checked on the next call.
    /// </summary>
    private void SetTime( float newTime )
    {
        CheckDeath();
        CheckSpawn( newTime );
    }

    private void CheckSpawn( float newTime )
    {
        // While the clock is at or below 0, one copy is forced even if no period boundary is
        // crossed.
        var firstFrame = _time <= 0f;
        int lastSpawnCycle = Mathf.FloorToInt( _time / _spawnPeriod );
        _time = newTime;
        // Counts the period boundaries crossed. With period 1, moving from 0.9 to 2.1 goes from
        // cycle 0 to cycle 2 and spawns two.
        int necessarySpawnCount = Mathf.FloorToInt( _time / _spawnPeriod );

        if( firstFrame || lastSpawnCycle < necessarySpawnCount )
        {
            // On the first frame at least one spawns. For example, 0 to 0.016 with period 1 gives
            // max(0, 1) = 1.
            int spawnCount = Mathf.Max( necessarySpawnCount - lastSpawnCycle, firstFrame ? 1 : 0 );
            for( int i = 0; i < spawnCount; i++ )
            {
                Spawn();
            }
        }
    }

    private void CheckDeath()
    {
        for( int i = _instances.Count - 1; i >= 0; i-- )
        {
            var spawnInfo = _instances[i];
            // A copy dies when its window has passed, when the clock is before its start (as after
            // Init moves time back), or when its root was destroyed. Walking backwards lets
            // RemoveAt run inside the loop.
            if( spawnInfo.EndTime <= _time || _time < spawnInfo.StartTime || spawnInfo.Root == null )
            {
                if( spawnInfo.Root != null && spawnInfo.Root.gameObject != null )
                {
                    AddToUnusedObjects( spawnInfo.Root );
                }

                _instances.RemoveAt( i );
                continue;
            }

            // Copies delayed by jitter are shown once the clock passes ShowTime.
            if( spawnInfo.ShowTime < _time && !spawnInfo.Root.isActiveAndEnabled )
            {
                spawnInfo.Root.gameObject.SetActive( true );
            }
        }
    }

    private void Spawn()
    {
        // The period bookkeeping in CheckSpawn still advances while this is off, so no backlog
        // builds up.
        if( !_emitting )
        {
            return;
        }

        var root = GetPrefabInstance();

        // Delays showing and ending by 0.._spawnPeriodJitter seconds. The copy starts hidden
        // whenever the delay is above 0.
        var spawnTimeOffset = Random.value * _spawnPeriodJitter;

        _instances.Add( new SpawnInfo
                        {
                            Root      = root,
                            StartTime = _time,
                            EndTime   = _time + root.Duration + spawnTimeOffset,
                            ShowTime  = _time + spawnTimeOffset
                        } );

        var instanceGameObject = root.gameObject;
        root.transform.SetParent(transform, false);
        // Random offset within plus or minus _positionDelta on each axis.
        root.transform.localPosition = new Vector3(
            (Random.value * 2 - 1) * _positionDelta.x,
            (Random.value * 2 - 1) * _positionDelta.y);
        root.transform.localScale = Vector3.one;
        root.transform.localRotation = Quaternion.identity;

        // Passes false for the root flag, so spawned copies never write flash colors or scales to
        // targets.
        root.Init( false, _properties );

        if( spawnTimeOffset <= 0 )
        {
            instanceGameObject.SetActive( true );
        }
        else
        {
            instanceGameObject.SetActive( false );
        }
    }

    private void AddToUnusedObjects( AnimationRoot instance )
    {
        // Disables the component and its Animator rather than the GameObject, and moves the copy
        // far away. GetPrefabInstance re-enables both on reuse.
        instance.enabled = false;
        instance.GetComponent<Animator>().enabled = false;
        instance.transform.localPosition = Vector3.right * 100000;
        _unusedInstances.Add( instance );
    }

    private AnimationRoot GetPrefabInstance()
    {
        AnimationRoot root;
        if( _unusedInstances.Count == 0 )
        {
            root = PoolManager.FA( _prefab );
        }
        else
        {
            var lastUnusedIndex = _unusedInstances.Count - 1;
            root = _unusedInstances[lastUnusedIndex];
            _unusedInstances.RemoveAt( lastUnusedIndex );
        }

        root.enabled = true;
        root.GetComponent<Animator>().enabled = true;

        return root;
    }

    /// <summary>
    /// Stores the properties for later spawns, hands back parked copies and jumps the clock to the
    /// offset. Live copies outside their window at the new time are retired on a later SetTime.
    /// </summary>
    public override void Init( AnimationRoot.Properties properties, float timeOffset )
    {
        _properties = properties;
        PoolManager.AA( _prefab, 4 );
        ReturnUnusedInstancesToPool();

        SetTime( timeOffset );
    }
}
