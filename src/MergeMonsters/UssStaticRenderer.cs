using JetBrains.Annotations;
using UnityEngine;
using UnityEngine.UI;
using DarkTonic.MasterAudio;

namespace A
{
    /// <summary>
    /// This example renders a star shape using a texture. This example shows how you can modify the vertex
    /// data using the Graphic.OnPopulateMesh() function to create your own mesh and send it to the canvas.
    /// </summary>
    public sealed class UssStaticRenderer : Graphic {
        [SerializeField] [UsedImplicitly] private Sprite _sprite;
        public Sprite Sprite => _sprite;

        [UsedImplicitly] [SerializeField] private float _rotationRange;

        public string FA;

        [SerializeField] [UsedImplicitly] private Vector2 _radii;

        [SerializeField] [UsedImplicitly] private Transform _particleTarget;

        private Material _materialInstance;
        private int      _numParticlesInUse;
        private float    _duration;
        private float    _timer;
        private float    _timePerStar;
        private float    _totalTime;
        private float    _timeToSpawn;
        private bool     _enableSimulation;
        private bool     _isMeshBuilt;
        private bool     _shouldUseParentTransform;

        public override Texture mainTexture {
            get {
                if (_sprite == null) {
                    return s_WhiteTexture;
                }

                return _sprite.texture;
            }
        }

        /// <summary>
        /// How many stars are rendered.
        /// Use Rebuild Mesh button on inspector if you want to set this value in editor
        /// </summary>
        [UsedImplicitly] [SerializeField] private int _numStars = 20;

        public float AA = 1f;

        [Range(0f, 5f)] [UsedImplicitly] [SerializeField] private float _initialScale = 1f;

        [UsedImplicitly] [SerializeField] [Range(0f, 2f)] private float _targetScale = 1f;

        [SerializeField] [UsedImplicitly] private Vector2 _targetSizeRange = new Vector2(5f, 5f);

        public bool IsPlayEffectSounds = true;

        public override Material materialForRendering {
            get {
                if (_materialInstance == null) {
                    _materialInstance = new Material(material);
                }

                return _materialInstance;
            }
        }

        public override void SetMaterialDirty() {
            if (_materialInstance != null) {
                if (Application.isPlaying) {
                    Destroy(_materialInstance);
                } else {
                    DestroyImmediate(_materialInstance);
                }
            }
            _materialInstance = null;
            base.SetMaterialDirty();
        }

        public void NA(Transform target) {
            _particleTarget = target;
        }

        protected override void Awake() {
            base.Awake();
            // Graphic has special requirements. Disable those for legacy mesh generation
            useLegacyMeshGeneration = false;
        }

        /// <summary>
        /// This is our tick function.
        /// </summary>
        [UsedImplicitly]
        void Update() {
            if (!_enableSimulation) {
                return;
            }
            // Progress through one flight, as a fraction of TotalDuration; the shader reads this
            // each frame. With TotalDuration 1 and _timer 0.5 it sends 0.5.
            float normalizedTime = _timer / AA;
            materialForRendering.SetFloat("_SimulationTime", normalizedTime);
            
            // The stop check runs before the timer advances, so one more frame of time is added
            // after the last set value. The simulation ends once the last particle, spawned up to
            // _duration late, has had a full TotalDuration to fly.
            if (_timer > _duration + AA) {
                DisableSimulation();
            }
            // Unscaled time keeps the effect running while the game's time scale is paused or
            // slowed.
            float delta = Time.unscaledDeltaTime;
            _timer        += delta;
            _totalTime    += delta;
            _timeToSpawn  += delta;
            // Handle our sounds
            if (_timer >= AA && _timer <= AA + _duration) {
                if (_timeToSpawn >= _timePerStar) {
                    _timeToSpawn = 0;

                    if (IsPlayEffectSounds && !string.IsNullOrEmpty(FA)) {
                        // dynamic sounds
                        MasterAudio.PlaySoundAndForget(FA);
                    }
                }
            }

            // _totalTime is reset on the same cadence as spawning but only during the spawn
            // window; nothing else in this class reads it.
            if (_timer <= _duration && _totalTime >= _timePerStar) {
                _totalTime = 0;
            }
        }

        public void DisableSimulation() {
            
            // A repeated call returns early, so _SimulationTime is not reset twice.
            if (!_enableSimulation) {
                return;
            }
            _enableSimulation = false;
            materialForRendering.SetFloat("_SimulationTime", 0);
        }

        /// <summary>
        /// Function that allows other functions to modify or re-trigger this animation
        /// </summary>
        /// <param name="duration"> how long we should run this animation</param>
        /// <param name="number"> how many stars we're rendering (capped at total number of stars in the texture</param>
        /// <param name="scalingFactor"> how initially big the stars should be.</param>
        public void ZA(float duration, int number = 0, float scalingFactor = 1f, bool shouldForceEntireDuration = false, bool shouldUseParent = false) {
            // Marks vertices and material dirty so OnPopulateMesh rebuilds the quads with the new
            // count and duration.
            SetAllDirty();
            materialForRendering.SetFloat("_SimulationTime", 0);
            _initialScale = scalingFactor;
            _shouldUseParentTransform = shouldUseParent;

            // A number of zero or less means use all _numStars; larger values are clamped to
            // _numStars. For example, with _numStars 20, number 50 gives 20 and number 5 gives 5.
            int numParticles = number <= 0 ? _numStars : Mathf.Min(_numStars, number);

            // The spawn interval is spread over the shorter of duration and TotalDuration. With
            // TotalDuration 1, duration 3 and 20 particles, _timePerStar is 0.05.
            if (duration > AA) {
                _timePerStar = AA / numParticles;
            } else {
                _timePerStar = duration / numParticles;
            }

            // Starting both accumulators at a full interval makes the first sound tick fire on the
            // first eligible frame.
            _totalTime = _timePerStar;
            _timeToSpawn = _timePerStar;

            // The count and duration only change when forced, or when they differ from the
            // previous run by more than 0.01 seconds. Otherwise the stored values are kept, so a
            // near-identical retrigger reuses them.
            if (shouldForceEntireDuration || _numParticlesInUse != numParticles || System.Math.Abs(_duration - duration) > 0.01f) {
                _numParticlesInUse = numParticles;
                _duration        = duration;
            }

            // The shader gets the spawn span in units of TotalDuration. For example, _duration 2
            // with TotalDuration 1 sends 2.
            var totalSimulationTime = _duration / AA;
            materialForRendering.SetFloat("_TotalDuration", totalSimulationTime);

            _timer = 0;

            _enableSimulation = true;
        }

        protected override void OnPopulateMesh(VertexHelper vh) {
            // Without a target there is no end position, so the default Graphic quad is drawn
            // instead of particles.
            if (_particleTarget == null) {
                base.OnPopulateMesh(vh);
                return;
            }

            // Get our unscaled texture aspect ratio
            float aspect = _sprite.rect.width / _sprite.rect.height;

            // Get our position of the target in local space
            Vector3 position;
            if (_shouldUseParentTransform) {
                // With shouldUseParent, the target is expressed in the grandparent's space instead
                // of the parent's. This requires that both ancestors exist.
                position = transform.parent.parent.InverseTransformPoint(_particleTarget.position);
            } else {
                position = transform.parent.InverseTransformPoint(_particleTarget.position);
            }

            // Update material for calculations in vert shader
            materialForRendering.SetVector("_FinalPosition", position);
            // Scales and the target are per-material uniforms, so they apply equally to every
            // particle in this mesh.
            materialForRendering.SetFloat("_FinalScale", _targetScale);
            materialForRendering.SetFloat("_StartScale", _initialScale);

            // Get the preset/caches UV's for the texture
            var sliceOutput = NLF.AA(_sprite);
            var uvArray     = sliceOutput.AA;
            var trisArray   = sliceOutput.FA;

            vh.Clear();

            for (int i = 0; i < _numParticlesInUse; ++i) {
                // Stagger is stored in position z. Particle 0 gets the largest delay; with 4
                // particles the delays are 0.75, 0.5, 0.25 and 0.
                float baseTime = (_numParticlesInUse - i - 1f) / (_numParticlesInUse);

                // When spawning is shorter than one flight, the delays are compressed to fit. For
                // example, _duration 0.5 with TotalDuration 1 halves every delay.
                if (_duration > 0 && _duration < AA) {
                    baseTime *= _duration / AA;
                }
                
                // Calculate the xRange and yRange from the center that we should be generating 
                float xRange = _radii.x;
                float yRange = _radii.y;

                // Defines the random starting point of this star. Scaled by xRange and yRange
                Vector3 startingPoint = new Vector3(Random.Range(0f, 1f) * xRange, Random.Range(0f, 1f) * yRange, baseTime);

                // Each particle's size and rotation are randomised at mesh build time. A rebuild
                // therefore re-rolls them and the random start points.
                float weightedSize = Random.Range(_targetSizeRange.x, _targetSizeRange.y);
                // Only w carries data: a random rotation within plus or minus _rotationRange, sent
                // per vertex for the shader.
                var   shader       = new Vector4(0, 0, 0, Random.Range(-_rotationRange, _rotationRange));

                // Vertex indices from the slice are relative to this quad, so they are offset by
                // the count already in the helper.
                int baseVertexIndex = vh.currentVertCount;

                // compute full size at unit scale; the offsets go to uv1 for the projection in the shader
                var baseSize = new Vector2(-weightedSize * aspect, weightedSize);
                vh.AddVert(startingPoint + (Vector3) baseSize * 0.00001f, color, uvArray[0], baseSize, Vector3.zero, shader);

                baseSize = new Vector2(weightedSize * aspect, weightedSize);
                vh.AddVert(startingPoint + (Vector3) baseSize * 0.00001f, color, uvArray[1], baseSize, Vector3.zero, shader);

                baseSize = new Vector2(-weightedSize * aspect, -weightedSize);
                vh.AddVert(startingPoint + (Vector3) baseSize * 0.00001f, color, uvArray[2], baseSize, Vector3.zero, shader);

                baseSize = new Vector2(weightedSize * aspect, -weightedSize);
                vh.AddVert(startingPoint + (Vector3) baseSize * 0.00001f, color, uvArray[3], baseSize, Vector3.zero, shader);

                // The six slice indices are assumed to form two triangles over the four corners
                // added above, in that order.
                vh.AddTriangle(baseVertexIndex + trisArray[0], baseVertexIndex + trisArray[1], baseVertexIndex + trisArray[2]);
                vh.AddTriangle(baseVertexIndex + trisArray[3], baseVertexIndex + trisArray[4], baseVertexIndex + trisArray[5]);
            }
        }

        [ContextMenu("Rebuild Mesh")]
        public void TestRebuild() {
            // This is an editor path: it builds every star with zero duration so the delays are
            // not compressed.
            _numParticlesInUse = _numStars;
            _duration        = 0;
            SetAllDirty();
        }
    }
}
