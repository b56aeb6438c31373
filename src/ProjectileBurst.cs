/*
 * Draws a burst of sprite particles as one mesh on a CanvasRenderer, leaving their motion to the
 * "Custom/Projectile Burst" shader. RefreshParticles builds the mesh on enable and packs
 * per-particle data into vertex channels: positions hold vertical jitter and start phase, normals
 * hold corner offsets, the second UV set holds the particle normal and tangents hold the lateral
 * offset. RefreshMaterial(true) creates the material and sets its fixed parameters, while Update
 * calls it with false to push phase, displacement and opacity each frame. Init stores the
 * animation properties and recreates the material so their tint gradient applies.
 */
using System.Collections.Generic;
using JetBrains.Annotations;
using UnityEngine;
using AnimationSupport;
using A;

[RequireComponent(typeof(CanvasRenderer))]
public class ProjectileBurst : AnimationElement
{
	[SerializeField, UsedImplicitly] private Sprite _particleSprite;
	[SerializeField, UsedImplicitly] private int _particleCount = 10;
	[SerializeField, UsedImplicitly] private float _particleSize = 10f;
	[SerializeField, UsedImplicitly] private float _lateralSpread;
	[SerializeField, UsedImplicitly] private Vector2 _positionJitter;
	[SerializeField, UsedImplicitly, Range(0f, 1f)] private float _phaseJitter;
	[SerializeField, UsedImplicitly] private Vector2 _initialScale = Vector2.one;
	[SerializeField, UsedImplicitly] private Vector2 _finalScale = Vector2.one;
	[SerializeField, Range(0f, 1f), UsedImplicitly] private float _bendingFactor;
	[SerializeField, UsedImplicitly, Range(0f, 1f)] private float _finalSpeedRatio = 1f;
	[SerializeField, UsedImplicitly, Range(0f, 1f)] private float _turningFactor;
	[SerializeField, Range(0f, 1f), UsedImplicitly] private float _opacity = 1f;

	[SerializeField, UsedImplicitly] private RectTransform _target;
	[SerializeField, UsedImplicitly, InspectorComment("This is used only when no target is set!")] private float _travelDistance;
	[SerializeField, UsedImplicitly, Range(0f, 1f)] private float _phase;

	private CanvasRenderer _renderer;
	private AnimationRoot.Properties _properties;
	private Material _material;
	private bool _initialised;

	private static Shader _shader;
	
	/// <summary>
	/// Scratch buffers shared by all instances and cleared at the start of each build. A capacity
	/// of 400 fits 100 particles at four vertices each; larger counts just grow the lists.
	/// </summary>
	private static readonly List<Vector3> Vertices = new List<Vector3>(400);
	private static readonly List<int> Indices = new List<int>(600);
	private static readonly List<Vector2> UVs = new List<Vector2>(400);
	private static readonly List<Vector3> LocalPositions = new List<Vector3>(400);
	private static readonly List<Vector2> AngleJitters = new List<Vector2>(400);
	private static readonly List<Vector4> LateralOffsets = new List<Vector4>(400);

	[UsedImplicitly]
	private void OnEnable()
	{
		RefreshMaterial(true);
		RefreshParticles();
	}

	[UsedImplicitly]
	private void OnDisable()
	{
		// OnEnable rebuilds both the material and the mesh after this clear.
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
			if (_shader == null)
			{
				_shader = Shader.Find("Custom/Projectile Burst");
			}

			_material = new Material(_shader);

			_renderer.materialCount = 1;
			_renderer.SetMaterial(_material, 0);

			// _properties stays null until Init, so the material made on enable carries no
			// gradient until Init recreates it.
			if (_properties != null)
			{
				GradientDefinitions.InitMaterial(_properties.TintGradient, _material);
			}

			if (_particleSprite != null)
			{
				_material.mainTexture = _particleSprite.texture;
			}

			_material.SetVector("_InitialFinalScale", new Vector4(_initialScale.x, _initialScale.y, _finalScale.x, _finalScale.y));
			_material.SetVector("_PathParameters", new Vector4(_bendingFactor, _finalSpeedRatio));
		}

		_material.SetFloat("_SimulationPhase", _phase);

		Vector3 targetPosition;

		if (_target != null)
		{
			// Converts the target into this transform's local space, then rotates it back to world
			// orientation, giving the offset without this object's position.
			targetPosition = transform.TransformDirection(transform.InverseTransformPoint(_target.position));
		}
		else
		{
			// With no target the burst travels along local up; for example, a distance of 100 on
			// an unrotated object gives (0, 100).
			targetPosition = transform.TransformDirection(Vector2.up) * _travelDistance;
		}

		var displacement = (Vector2) targetPosition;
		// The same offset in local axes, as a unit vector; a zero displacement yields a zero
		// vector.
		var normalisedDisplacement = transform.InverseTransformDirection(displacement).normalized;

		_material.SetVector("_Displacement", new Vector4(displacement.x, displacement.y, normalisedDisplacement.x, normalisedDisplacement.y));

		_renderer.SetAlpha(_opacity);
	}

	private void RefreshParticles()
	{
		var mesh = new Mesh();


		// Without a sprite an empty mesh is still set, so earlier particles disappear.
		if (_particleSprite == null)
		{
			_renderer.SetMesh(mesh);
			return;
		}


		// For example, a 64 by 32 sprite gives 2, making each quad twice as wide as tall.
		var aspect = _particleSprite.rect.width / _particleSprite.rect.height;
		
		Vertices.Clear();
		Indices.Clear();
		UVs.Clear();
		LocalPositions.Clear();
		AngleJitters.Clear();
		LateralOffsets.Clear();

		var quad = NLF.AA(_particleSprite);

		for (var i = 0; i < _particleCount; ++i)
		{
			var phase = Random.value * _phaseJitter;
			// Spreads particles across the lateral range; with 10 particles, i = 0 gives -0.5 and
			// i = 9 gives 0.4.
			var normalisedIndex = i / (float) _particleCount - 0.5f;

			var jitteredX = normalisedIndex * _lateralSpread + (Random.value - 0.5f) * _positionJitter.x;
			var jitteredY = (Random.value - 0.5f) * _positionJitter.y;

			// All four corners share this position; they differ only in the normals channel.
			var vertexData = new Vector3(0f, jitteredY, phase);

			Vertices.Add(vertexData);
			Vertices.Add(vertexData);
			Vertices.Add(vertexData);
			Vertices.Add(vertexData);

			for (var j = 0; j < 6; ++j)
			{
				// Adding i * 4 makes the six indices address this particle's own four vertices.
				Indices.Add(i * 4 + quad.FA[j]);
			}

			for (var j = 0; j < 4; ++j)
			{
				UVs.Add(quad.AA[j]);
			}

			var angle = (Random.value - 0.5f) * 0f;

			const float degtorad = Mathf.Deg2Rad;

			var direction = new Vector2(Mathf.Cos(angle * degtorad), Mathf.Sin(angle * degtorad));
			var normal = new Vector2(-Mathf.Sin(angle * degtorad), Mathf.Cos(angle * degtorad));

			// The first two corners get +z and the other two get -z; a turning factor of 1 gives
			// ±0.5.
			var forward = (Vector3.forward * _turningFactor) * 0.5f;

			// With direction (1, 0), normal (0, 1), aspect 2 and size 10, this first corner is
			// (-20, 10, 0.5·turning).
			LocalPositions.Add((Vector3) (-direction * aspect + normal) * _particleSize + forward);
			LocalPositions.Add((Vector3) (direction * aspect + normal) * _particleSize + forward);
			LocalPositions.Add((Vector3) (-direction * aspect - normal) * _particleSize - forward);
			LocalPositions.Add((Vector3) (direction * aspect - normal) * _particleSize - forward);

			AngleJitters.Add(normal);
			AngleJitters.Add(normal);
			AngleJitters.Add(normal);
			AngleJitters.Add(normal);

			// Only w carries data, the particle's lateral position.
			var lateralOffset = new Vector4(0f, 0f, 0f, jitteredX);

			LateralOffsets.Add(lateralOffset);
			LateralOffsets.Add(lateralOffset);
			LateralOffsets.Add(lateralOffset);
			LateralOffsets.Add(lateralOffset);
		}

		mesh.SetVertices(Vertices);
		mesh.SetUVs(0, UVs);
		mesh.SetUVs(1, AngleJitters);
		mesh.SetNormals(LocalPositions);
		mesh.SetTangents(LateralOffsets);
		mesh.SetTriangles(Indices, 0);

		// Fixed unit box around the origin, not computed from the vertex data.
		mesh.bounds = new Bounds(Vector3.zero, Vector3.one);

		_renderer.SetMesh(mesh);
	}

	public override void Init(AnimationRoot.Properties properties, float timeOffset)
	{
		// Only the material is rebuilt here; the mesh keeps the particles from enable.
		_properties = properties;
		RefreshMaterial(true);
	}
}
