/*
 * Draws a burst of sprite quads as a single static mesh on a CanvasRenderer and animates it by
 * passing an elapsed time to a custom shader. OnEnable creates the material and builds the mesh
 * once, after which Update only advances _time and writes it together with the opacity. Each
 * particle's random delay, spread angle and travel jitter are baked into the mesh's vertices,
 * normals and second UV channel, so the per-frame motion is computed from those values on the GPU.
 * Init applies the tint gradient and a start time and recreates the material, but keeps the
 * existing mesh and its random layout.
 */
using System.Collections.Generic;
using A;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Serialization;

[RequireComponent(typeof(CanvasRenderer))]
[ExecuteInEditMode]
public class ParticleExplosion : AnimationElement
{
    [SerializeField, UsedImplicitly] private Sprite _particleSprite;
    public Sprite ParticleSprite => _particleSprite;

    [SerializeField, UsedImplicitly, Range(0, 360)] private float _spreadAngle = 90;
    [SerializeField, UsedImplicitly] private float _travelDistance = 100;
    [SerializeField, UsedImplicitly] private int _particleCount = 20;
    [SerializeField, UsedImplicitly] private float _particleSpeed = 100;
    [SerializeField, UsedImplicitly, Range(0, 1)] private float _slowDownStartPhase;
    [SerializeField, UsedImplicitly, Range(0, 1)] private float _finalSpeedRatio = 1.0f;
    [SerializeField, UsedImplicitly, Range(0, 1)] private float _travelDistanceJitterRatio = 0.3f;
    [SerializeField, UsedImplicitly] private float _particleTimeOffsetMin;
    [SerializeField, UsedImplicitly] private float _particleTimeOffsetMax;
    [SerializeField, UsedImplicitly] private float _particleSize = 10f;
    [SerializeField, UsedImplicitly] private Vector2 _initialScale = Vector2.one;
    [SerializeField, UsedImplicitly] private Vector2 _finalScale = Vector2.one;

    [SerializeField, UsedImplicitly, Range(0, 1)]
    private float _opacity = 1.0f;

    private CanvasRenderer _renderer;
    private AnimationRoot.Properties _properties;
    private Material _material;
    /// <summary>
    /// Seconds of unscaled time fed to the shader; OnEnable does not reset it, so re-enabling
    /// continues from the previous value.
    /// </summary>
    private float _time;
    private bool _initialised;

    /// <summary>
    /// Shared by all instances and looked up by name only once.
    /// </summary>
    private static Shader _shader;

    /// <summary>
    /// Static scratch lists shared by every instance and cleared before each build; the capacity
    /// fits 100 particles but the lists grow if more are requested.
    /// </summary>
    private static readonly List<Vector3> Vertices = new List<Vector3>(100 * 4);
    private static readonly List<int> Indices = new List<int>(100 * 6);
    private static readonly List<Vector2> UVs = new List<Vector2>(100 * 4);
    private static readonly List<Vector3> LocalPositions = new List<Vector3>(100 * 4);
    private static readonly List<Vector2> Velocities = new List<Vector2>(100 * 4);

    [UsedImplicitly]
    private void OnEnable()
    {
        RefreshMaterial(true);
        RefreshParticles();
    }

    [UsedImplicitly]
    private void OnDisable()
    {
        _renderer.Clear();
    }

    [UsedImplicitly]
    private void Update()
    {
        RefreshMaterial(false);
        // Unscaled time keeps the effect running while Time.timeScale is zero.
        _time += Time.unscaledDeltaTime;
    }

    /// <summary>
    /// With init true the material is rebuilt and its fixed parameters are set; with false only
    /// time and opacity are written, so the first call must pass true or _material is null.
    /// </summary>
    private void RefreshMaterial(bool init)
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<CanvasRenderer>();
        }

        if (init)
        {
            if (_shader == null)
            {
                _shader = Shader.Find("Custom/Particle Explosion Tintable");
            }

            // The previous material is destroyed before replacement so repeated Init calls do not
            // accumulate materials; edit mode needs DestroyImmediate because deferred Destroy is
            // only allowed while playing.
            if (_material != null)
            {
                if (Application.isPlaying)
                {
                    Destroy(_material);
                }
                else
                {
                    DestroyImmediate(_material);
                }
            }

            _material = new Material(_shader);
            _renderer.materialCount = 1;
            _renderer.SetMaterial(_material, 0);

            // Properties exist only after Init, so the material made in OnEnable stays untinted
            // until Init runs.
            if (_properties != null)
            {
                GradientDefinitions.InitMaterial(_properties.TintGradient, _material);
            }

            if (_particleSprite)
            {
                _material.mainTexture = _particleSprite.texture;
            }

            // Lifespan is distance divided by speed, e.g. 100 / 100 gives 1 second; a speed of
            // zero makes it infinite.
            _material.SetFloat("_ParticleLifespan", _travelDistance / _particleSpeed);
            // Only three components are given, so w is zero.
            _material.SetVector(
                "_ParticleSpeed",
                new Vector4(
                    _particleSpeed,
                    _slowDownStartPhase,
                    _finalSpeedRatio));
            _material.SetVector(
                "_InitialFinalScale",
                new Vector4(
                    _initialScale.x,
                    _initialScale.y,
                    _finalScale.x,
                    _finalScale.y));
        }

        _material.SetFloat("_SimulationTime", _time);
        _renderer.SetAlpha(_opacity);
    }

    private void RefreshParticles()
    {
        // A new mesh is made on every call; with no sprite an empty mesh is set, which removes
        // previously drawn particles.
        var mesh = new Mesh();

        if (_particleSprite == null)
        {
            _renderer.SetMesh(mesh);
            return;
        }

        // Width-to-height ratio of the sprite, e.g. a 20 by 10 sprite gives 2, so each quad is
        // twice as wide as tall.
        var w = _particleSprite.rect.width / _particleSprite.rect.height;
        // The object's rotation is read only here and baked into the velocities, so rotating it
        // later does not change the flight directions until the mesh is rebuilt.
        var baseRotation = transform.eulerAngles.z;

        Vertices.Clear();
        Indices.Clear();
        UVs.Clear();
        LocalPositions.Clear();
        Velocities.Clear();

        var topologyTemplate = NLF.AA(_particleSprite);
        for (var i = 0; i < _particleCount; i++)
        {
            // The per-particle start delay goes in z; all four corners of a quad share it.
            var timeOffset = new Vector3(
                0,
                0,
                Mathf.Lerp(_particleTimeOffsetMin, _particleTimeOffsetMax, Random.value));
            Vertices.Add(timeOffset);
            Vertices.Add(timeOffset);
            Vertices.Add(timeOffset);
            Vertices.Add(timeOffset);

            for (var j = 0; j < 6; j++)
            {
                // Each particle gets six indices offset by i * 4, so they address that particle's
                // own four vertices.
                Indices.Add(
                    (i * 4)
                    + topologyTemplate.FA[j]);
            }

            for (var j = 0; j < 4; j++)
            {
                UVs.Add(topologyTemplate.AA[j]);
            }

            // Uniform angle within half the spread either side of straight ahead, e.g. a spread of
            // 90 gives -45 to 45 degrees.
            var localAngle = (Random.value - 0.5f) * _spreadAngle * Mathf.Deg2Rad;
            // A travel-distance multiplier stored in z, e.g. a jitter ratio of 0.3 gives 0.7 to
            // 1.3.
            var travelOffset = Vector3.forward
                * Mathf.Lerp(
                       1 - _travelDistanceJitterRatio,
                       1 + _travelDistanceJitterRatio,
                       Random.value);
            var axis = new Vector3(Mathf.Cos(localAngle), Mathf.Sin(localAngle));
            var axis2 = new Vector3(-Mathf.Sin(localAngle), Mathf.Cos(localAngle));

            // Corners are width axis times aspect plus or minus height axis, scaled by size and
            // rotated by the local angle; e.g. angle 0, aspect 2, size 10 gives (-20, 10), (20,
            // 10), (-20, -10), (20, -10) before the travel offset.
            LocalPositions.Add(((-axis * w + axis2) * _particleSize) + travelOffset);
            LocalPositions.Add(((axis * w + axis2) * _particleSize) + travelOffset);
            LocalPositions.Add(((-axis * w - axis2) * _particleSize) + travelOffset);
            LocalPositions.Add(((axis * w - axis2) * _particleSize) + travelOffset);

            var worldAngle = localAngle + (baseRotation * Mathf.Deg2Rad);
            // A unit direction; at world angle 0 it is (0, 1), straight up, and a positive angle
            // turns it toward -x.
            var velocity = new Vector2(-Mathf.Sin(worldAngle), Mathf.Cos(worldAngle));
            Velocities.Add(velocity);
            Velocities.Add(velocity);
            Velocities.Add(velocity);
            Velocities.Add(velocity);
        }

        mesh.SetVertices(Vertices);
        mesh.SetUVs(0, UVs);
        mesh.SetUVs(1, Velocities);
        // Channel layout: vertices hold the delay, UV0 the sprite coordinates, UV1 the direction,
        // and normals the corner offset plus travel factor.
        mesh.SetNormals(LocalPositions);
        mesh.SetTriangles(Indices, 0);
        // Vertex positions carry only the delay, so explicit bounds of side _travelDistance around
        // the origin are set in their place.
        mesh.bounds = new Bounds(Vector3.zero, Vector3.one * _travelDistance);
        _renderer.SetMesh(mesh);
    }

    /// <summary>
    /// Negative offsets are clamped to zero; the mesh is not rebuilt, so the particles keep their
    /// random layout.
    /// </summary>
    public override void Init(AnimationRoot.Properties properties, float timeOffset)
    {
        _properties = properties;
        _time = Mathf.Max(0, timeOffset);
        RefreshMaterial(true);
    }
}
