/*
 * Draws a stream of sprite quads that flows from this object toward a target RectTransform, or a
 * fixed distance along its up axis, as one static mesh rendered by a custom shader. OnEnable
 * builds the material and the mesh, and Update rewrites the phase and displacement every frame, so
 * a moving target or a changed phase is followed without rebuilding the mesh. Each particle's
 * start time, position jitter, spread and flips are baked into mesh channels. Progress is driven
 * only by _phase rather than by elapsed time.
 */
using System;
using System.Collections.Generic;
using A;
using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using Random = UnityEngine.Random;

[RequireComponent(typeof(CanvasRenderer))]
[ExecuteInEditMode]
public class ParticleStream : AnimationElement
{
    [SerializeField, UsedImplicitly] private Sprite _particleSprite;
    public Sprite ParticleSprite => _particleSprite;

    [SerializeField, UsedImplicitly] private int _particleCount = 10;
    [SerializeField, UsedImplicitly] private float _particleSize = 10f;
    [SerializeField, UsedImplicitly] private float _positionJitter;

    [SerializeField, UsedImplicitly, Range(0, 1)] private float _particleLifespan = 0.5f;
    [SerializeField, UsedImplicitly, Range(0, 1)] private float _phase;
    [SerializeField, UsedImplicitly, Range(0, 1)] private float _phaseJitter;

    [SerializeField, UsedImplicitly] private Vector2 _initialScale = Vector2.one;
    [SerializeField, UsedImplicitly] private Vector2 _finalScale = Vector2.one;

    [SerializeField, UsedImplicitly, Range(0, 360)] private float _spreadAngle;

    [SerializeField, UsedImplicitly] private RectTransform _target;
    [InspectorComment("This is used only when no target is set!")]
    [SerializeField, UsedImplicitly] private float _travelDistance;

    [SerializeField, UsedImplicitly, Range(0, 1)]
    private float _opacity = 1.0f;

    [SerializeField, UsedImplicitly] private bool _randomFlipHorizontal;
    [SerializeField, UsedImplicitly] private bool _randomFlipVertical;

    [SerializeField, UsedImplicitly] private bool _additiveTintable = true;

    private CanvasRenderer _renderer;
    private AnimationRoot.Properties _properties;
    private Material _material;
    private bool _initialised;

    private static Shader _shader;
    /// <summary>
    /// Separate cached shaders for the two variants, each looked up once and shared by all
    /// instances.
    /// </summary>
    private static Shader _shaderAdditiveTintable;

    private static readonly List<Vector3> Vertices = new List<Vector3>(100 * 4);
    private static readonly List<int> Indices = new List<int>(100 * 6);
    private static readonly List<Vector2> UVs = new List<Vector2>(100 * 4);
    private static readonly List<Vector3> LocalPositions = new List<Vector3>(100 * 4);
    private static readonly List<Vector2> AngleJitters = new List<Vector2>(100 * 4);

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
    }

    private void RefreshMaterial(bool init)
    {
        if (_renderer == null)
        {
            _renderer = GetComponent<CanvasRenderer>();
        }

        if (init)
        {
            if (_additiveTintable)
            {
                if (_shaderAdditiveTintable == null)
                {
                    _shaderAdditiveTintable = Shader.Find("Custom/Particle Stream Tintable");
                }
            }
            else if (_shader == null)
            {
                _shader = Shader.Find("Custom/Particle Stream");
            }

            _material = new Material(_additiveTintable ? _shaderAdditiveTintable : _shader);
            _renderer.materialCount = 1;
            _renderer.SetMaterial(_material, 0);

            if (_properties != null)
            {
                GradientDefinitions.InitMaterial(_properties.TintGradient, _material);
            }

            if (_particleSprite)
            {
                _material.mainTexture = _particleSprite.texture;
            }

            _material.SetVector(
                "_InitialFinalScale",
                new Vector4(
                    _initialScale.x,
                    _initialScale.y,
                    _finalScale.x,
                    _finalScale.y));
        }

        // Maps _phase from 0..1 onto -maxTime..1, where maxTime is the latest particle offset from
        // RefreshParticles; e.g. lifespan 0.5 gives -1 at phase 0, 0 at 0.5 and 1 at 1. Lifespan
        // must be above zero because it divides here and there.
        _material.SetFloat(
            "_SimulationPhase",
            Mathf.Lerp(
                (_particleLifespan - 1) / _particleLifespan,
                1,
                _phase));

        // With a target, its position relative to this object is taken into local space and turned
        // back to world orientation, which drops this object's scale; without a target it is this
        // object's up direction times _travelDistance.
        var target =
            _target != null
                ? transform.TransformDirection(transform.InverseTransformPoint(_target.position))
                : (transform.TransformDirection(Vector2.up) * _travelDistance);
        // Only x and y are passed on; z is discarded.
        var displacement = (Vector2) target;
        // The direction is expressed in local space and normalized; a zero displacement stays
        // zero.
        var directionVec3 = transform.InverseTransformDirection(displacement).normalized;

        _material.SetVector(
            "_Displacement",
            new Vector4(
                displacement.x,
                displacement.y,
                directionVec3.x,
                directionVec3.y));
        _renderer.SetAlpha(_opacity);
    }

    private void RefreshParticles()
    {
        var mesh = new Mesh();

        if (_particleSprite == null)
        {
            _renderer.SetMesh(mesh);
            return;
        }

        var w = _particleSprite.rect.width / _particleSprite.rect.height;

        Vertices.Clear();
        Indices.Clear();
        UVs.Clear();
        LocalPositions.Clear();
        AngleJitters.Clear();

        // Time offsets run from 0 to maxTime, evenly spaced; e.g. lifespan 0.5 and 10 particles
        // give maxTime 1 and a step of 1/9. Max keeps a single particle from dividing by zero.
        var maxTime = (1 - _particleLifespan) / _particleLifespan;
        var baseDt = maxTime / Mathf.Max(1, _particleCount - 1);

        var topologyTemplate = NLF.AA(_particleSprite);
        for (var i = 0; i < _particleCount; i++)
        {
            // The first and last particles are not jittered, so the stream's ends stay at 0 and
            // maxTime; the others move within half the jitter either way before clamping.
            var phaseJitter =
                (0 < i) && (i < (_particleCount - 1))
                    ? ((Random.value - 0.5f) * _phaseJitter)
                    : 0;
            // x and y carry a position jitter within half _positionJitter either way, and z
            // carries the time offset.
            var timeOffset = new Vector3(
                (Random.value - 0.5f) * _positionJitter,
                (Random.value - 0.5f) * _positionJitter,
                Mathf.Clamp((i * baseDt) + phaseJitter, 0, maxTime));
            Vertices.Add(timeOffset);
            Vertices.Add(timeOffset);
            Vertices.Add(timeOffset);
            Vertices.Add(timeOffset);

            for (var j = 0; j < 6; j++)
            {
                Indices.Add(
                    (i * 4)
                    + topologyTemplate.FA[j]);
            }

            for (var j = 0; j < 4; j++)
            {
                UVs.Add(topologyTemplate.AA[j]);
            }

            var localAngle = (Random.value - 0.5f) * _spreadAngle * Mathf.Deg2Rad;
            var axis = new Vector2(Mathf.Cos(localAngle), Mathf.Sin(localAngle));
            var axis2 = new Vector2(-Mathf.Sin(localAngle), Mathf.Cos(localAngle));

            // A sign of -1 mirrors the corner offsets on that axis while the UVs stay in order,
            // which flips the sprite on the quad.
            var sx = _randomFlipHorizontal
                         ? Random.value < 0.5f ? -1 : 1
                         : 1;
            var sy = _randomFlipVertical
                         ? Random.value < 0.5f ? -1 : 1
                         : 1;

            // Same corner layout as the explosion, but with no travel factor, so z is zero.
            LocalPositions.Add((Vector3) (((-axis * w * sx) + (axis2 * sy)) * _particleSize));
            LocalPositions.Add((Vector3) (((axis * w * sx) + (axis2 * sy)) * _particleSize));
            LocalPositions.Add((Vector3) (((-axis * w * sx) - (axis2 * sy)) * _particleSize));
            LocalPositions.Add((Vector3) (((axis * w * sx) - (axis2 * sy)) * _particleSize));
            // UV1 carries the quad's rotated up axis, i.e. its random spread direction.
            AngleJitters.Add(axis2);
            AngleJitters.Add(axis2);
            AngleJitters.Add(axis2);
            AngleJitters.Add(axis2);
        }

        mesh.SetVertices(Vertices);
        mesh.SetUVs(0, UVs);
        mesh.SetUVs(1, AngleJitters);
        mesh.SetNormals(LocalPositions);
        mesh.SetTriangles(Indices, 0);
        // Vertex positions hold jitter and time rather than drawn positions, so a fixed unit
        // bounds is set.
        mesh.bounds = new Bounds(Vector3.zero, Vector3.one);
        _renderer.SetMesh(mesh);
    }

    /// <summary>
    /// timeOffset is ignored here, and only the material is rebuilt.
    /// </summary>
    public override void Init(AnimationRoot.Properties properties, float timeOffset)
    {
        _properties = properties;
        RefreshMaterial(true);
    }
}
