/*
 * Embeds a nested animation. On the first Init it instantiates the prefab root under this object.
 * If that root has no CanvasGroup, it adds one that is neither interactable nor blocks raycasts.
 * Update copies _opacity to that group every frame, so animating the field fades the whole nested
 * instance.
 */
using Core;
using JetBrains.Annotations;
using UnityEngine;

[ExecuteInEditMode]
public class AnimationNode : AnimationElement
{
    [UsedImplicitly, SerializeField] private AnimationRoot _prefab;

    [AnimationFrame("Start Frame"), SerializeField, UsedImplicitly]
    private float _startTime;

    [SerializeField, Range(0, 1), UsedImplicitly]
    private float _opacity = 1;

    private AnimationRoot _instance;
    private CanvasGroup   _canvasGroup;

    [UsedImplicitly]
    private void Update()
    {
        if( _canvasGroup != null )
        {
            _canvasGroup.alpha = _opacity;
        }
    }

    public override void Init( AnimationRoot.Properties properties, float timeOffset )
    {
        if( _instance == null )
        {
            _instance = Instantiate( _prefab );
            var instanceGameObject = _instance.gameObject;
            _canvasGroup = instanceGameObject.GetComponent<CanvasGroup>();
            if( _canvasGroup == null )
            {
                _canvasGroup                = instanceGameObject.AddComponent<CanvasGroup>();
                _canvasGroup.interactable   = false;
                _canvasGroup.blocksRaycasts = false;
            }

            _instance.transform.SetParent( transform, false );
            instanceGameObject.SetActive( true );
        }

        // Every Init call re-inits the existing instance with this node's start added to the
        // offset. For example, _startTime 0.5 with offset 1 starts the nested root at 1.5.
        _instance.Init( false, properties, _startTime + timeOffset );
        _instance.ResetAnimationTime();
    }
}
