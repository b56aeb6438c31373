using System;
using System.Collections.Generic;
using System.Linq;
using A;
using UnityEngine;

namespace A
{
    //Контроллер уровня
    [ExecuteInEditMode]
    public sealed class LevelController : MonoBehaviour
    {
        //Ссылка на главный конфиг уровней
        private static ZXO _assetConfigurationReference;
        private static readonly string ConfigurationPath = ZPY.CO("_LevelAssetConfiguration");

        public static ZXO Configuration
        {
            get
            {
                // Unity's null check also treats a destroyed or unloaded asset as null, so the
                // load is retried on the next access.
                if(_assetConfigurationReference==null)
                {
                    _assetConfigurationReference = Resources.Load<ZXO>(ConfigurationPath);
                }

                return _assetConfigurationReference;
            }
        }

        public float LevelLength;

        //Образец круга, который будет дублироваться
        public UFO LapTemplate;
        //Позиция старта в первом круге
        public Vector2 StartPosition { get; private set; }
        //Длина одного круга
        public float LapDistance { get; private set; }
        //Позиция финиша в последнем круге
        public float FinishX { get; private set; }

        /// <summary>
        /// Computed on the first read of LevelBounds and not recomputed afterwards.
        /// </summary>
        private Bounds? _levelBounds;
        /// <summary>Returns bounds of all renderers in level</summary>
        public Bounds LevelBounds => _levelBounds??(_levelBounds = CalculateBounds(transform)).Value;
    
        static Bounds CalculateBounds(Transform root)
        {
            var renderers = root.GetComponentsInChildren<Renderer>();
    
            // With no renderers, the result is a zero-size box at the origin.
            if(renderers.Length==0)
            {
                return new Bounds();
            }
    
            // Starting from the first renderer's box keeps the origin from being pulled into the
            // result.
            var bounds = renderers[0].bounds;
    
            for(var i = 1; i<renderers.Length; i++)
            {
                bounds.Encapsulate(renderers[i].bounds);
            }
    
            return bounds;
        }

        public void UpdateLevel(Camera camera, YUO mediatorView)
        {
            if(LapTemplate!=null)
            {
                // The x part is the distance between laps, and the y part is the vertical step
                // from one lap to the next.
                var offset = (Vector2)(LapTemplate.I.transform.position - LapTemplate.Z.transform.position);
                LapDistance = offset.x;

                // Lap i sits i steps above lap 0, so shifting down half the total span centres the
                // stack. With offset.y 4 and 3 laps, the span is 8 and the level moves down 4.
                transform.Translate(0, -offset.y * (LapCount-1) / 2f, 0);

                // These calls run on the template before it is cloned, so the clones are
                // instantiated from the resulting state.
                var blocks = LapTemplate.GetComponentsInChildren<WFO>();
                foreach(var b in blocks)
                {
                    b.CO();
                }

                var p0 = LapTemplate.Z.transform.position;
                FindStartPosition(p0);

                // Foreground layers are collected before DuplicateLaps creates copies, so the
                // copies are not themselves duplicated.
                var filterLayerSource = FindObjectsOfType<LevelLayer>().Where(IsForeground).ToArray();

                DuplicateLaps(LapTemplate.transform.position, offset, filterLayerSource, camera);
            }

// отдельно обновляем глобальные слои
            var foundLover = FindObjectsOfType<LevelLayer>();
            foreach(var l in foundLover) l.Apply(this, camera);

            var foundOd = FindObjectsOfType<SignRenderer>();
            foreach(var s in foundOd) s.Apply(mediatorView);
        }

        private void DuplicateLaps(Vector2 pos, Vector2 step, LevelLayer[] filterLayerSource, Camera cam)
        {
            // Starts at 1 because the template itself serves as lap 0.
            for(var i = 1; i<LapCount; i++)
            {
                var pp = pos + step * i;
                var lap = (UFO)Instantiate(LapTemplate, pp, Quaternion.identity);
                lap.transform.parent = transform;
                foreach(var filterLayer in filterLayerSource)
                {
                    var ins = Instantiate(filterLayer);
                    var ol = ins.GetComponentsInChildren<FFO>();

                    foreach(var o in ol)
                    {
                        // In each copy, only FFO objects whose OO is true are kept.
                        if(o.OO) continue;
                        Destroy(o.gameObject);
                    }

                    ins.transform.position = filterLayer.transform.position;
                    // Translate defaults to local space, so the copy moves LapDistance per lap
                    // along its own x axis.
                    ins.transform.Translate(LapDistance * i, 0, 0);
                    ins.transform.parent   = filterLayer.transform.parent;
                    ins.name               = filterLayer.name + " (Lap " + i + ")";
                }
                SetupLap(lap, i);
            }

            // In the source layers, the non-OO FFO objects are instead repeated across the whole
            // level length. With LapDistance 50, LapCount 3 and Z 30, fields is 5 and YO is called
            // for 1 through 4.
            foreach(var filterLayer in filterLayerSource)
            {
                var combiningLayers = filterLayer.GetComponentsInChildren<FFO>();
                foreach(var combiningLayer in combiningLayers)
                {
                    if(combiningLayer.OO) continue;
                    var fields = Mathf.RoundToInt(LapDistance * LapCount / combiningLayer.Z);
                    for(var i = 1; i<fields; i++)
                    {
                        combiningLayer.YO(i);
                    } 
                }
            }

            SetupLap(LapTemplate, 0);
        }

        private void SetupLap(UFO ins, int id)
        {
            ins.name = "Lap " + id;
            ins.Z.AO();
            if(id==0)
            {
                ins.Z.VO();
            }

            if(id==LapCount - 1)
            {
                FinishX = ins.I.transform.position.x;
                ins.I.AO();

                ins.I.DO(FinishColor1, FinishColor2);
            }
            else
            {
                Destroy(ins.I.gameObject);
            }

            if(ins.CO!=null)
            {
                _obstacles.Add(ins.CO);
            }
        }

        private void FindStartPosition(Vector3 v)
        {
            // Casts 100 units straight down, hitting only colliders on the Platform layer.
            var h = Physics2D.Raycast(v, Vector2.down, 100, LayerMask.GetMask("Platform"));

            if(h.collider==null)
            {
                throw new Exception("Failed to find starting position below " + LapTemplate.Z.transform.position);
            }

            // The start is one unit above the hit point.
            StartPosition = h.point + Vector2.up;
        }

        /// <summary>
        /// The range is enforced only in the Inspector.
        /// </summary>
        [Range(1, 9)]
        public int LapCount = 1;

        public void ClearObstacles()
        {
            DestroyObstacles();
        }
        private void DestroyObstacles()
        {
            foreach(var obstacle in _obstacles)
            {
                Destroy(obstacle.gameObject);
            }

            // Cleared after destroying, so later calls don't touch destroyed obstacles.
            _obstacles.Clear();
        }

        public Color FinishColor1 = new Color(181f / 255f, 232f / 255f, 247f / 255f);
        public Color FinishColor2 = new Color( 47f / 255f, 119f / 255f, 136f / 255f);

        /// <summary>
        /// Passing false destroys every collected obstacle instead of applying the sign type.
        /// </summary>
        public void ApplySignType(ZFO signType, bool apply)
        {
            if(apply)
            {
                foreach(var obstacle in _obstacles)
                {
                    obstacle.OO(signType);
                }
            }
            else
            {
                DestroyObstacles();
            }
        }

        /// <summary>
        /// Filled by SetupLap with each lap's CO.
        /// </summary>
        private List<BXO> _obstacles = new List<BXO>();

        private static bool IsForeground(LevelLayer a)
        {
            return a.Descriptor.ForegroundElement;
        }
    }
}
