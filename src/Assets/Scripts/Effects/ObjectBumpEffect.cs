/*
 * Makes an object pulse in scale with a shadow that swells further and shrinks back in step. Start
 * adds a fresh SpriteShadow, with no wind and no controller, then starts two looping DOTween
 * tweens. While playing, Update keeps the shadow's offset and alpha in sync each frame. StopEffect
 * kills the tweens, and OnDestroy removes the shadow component, which in turn destroys its shadow
 * object.
 */
using UnityEngine;
using DG.Tweening;

[DisallowMultipleComponent]
[AddComponentMenu("⧫ Valrotra Lab ⧫/Object Bump Effect")]
public class ObjectBumpEffect : MonoBehaviour {
    public bool IsPlaying { get; private set; }
    private Tween _scaleTween;
    private Tween _shadowTween;
    private SpriteShadow _shadow;

    [Range(0, 0.4f)]
    public float ScaleIncrease = 0.1f;
    [Range(-4, 4)]
    public float ShadowScaleIncreaseFactor = 2;
    [Range(0, 10)]
    public float ScaleDuration = 3;
    [Range(0, 1)]
    public float ShadowStrength = 0.1f;
    [Range(0, 0.3f)]
    public float ShadowOffset = 0.1f;
    public Ease Easing = Ease.InOutQuad;

    void Start()
    {
        Setup();
        StartEffect();
    }

    void OnDisable()
    {
        StopEffect();
    }

    void OnDestroy()
    {
        if(_shadow != null) {
            Destroy(_shadow);
        }
    }

    private void Setup()
    {
        IsPlaying = false;

        // Try to destroy already existing bump effect - can happen when we script it in the Prefab
        var existingShadow = this.gameObject.SafeGetComponent<SpriteShadow>(errorIfNotFound: false);
        if(existingShadow != null) {
            // DestroyImmediate removes the old shadow at once, so the AddComponent below does not
            // meet an existing SpriteShadow in the same frame.
            DestroyImmediate(existingShadow);
        }

        // Add sprite shadow
        _shadow = this.gameObject.AddComponent<SpriteShadow>();
        _shadow.Setup(null, forceDontUseWind: true);
    }

    private void Update()
    {
        if (IsPlaying && _shadow != null) {
            _shadow.UpdateShadow(ShadowStrength, ShadowOffset, 0);
        }
    }

    public void StartEffect()
    {
        if (!IsPlaying) {
            // A yoyo over two loops grows by ScaleIncrease and shrinks back. OnComplete restarts
            // it while IsPlaying, which gives an endless pulse. Being blendable, it adds to any
            // other scale tween.
            _scaleTween =
                transform.
                DOBlendableScaleBy(new Vector3(ScaleIncrease, ScaleIncrease, 0), ScaleDuration).
                SetEase(Easing).
                SetLoops(2, LoopType.Yoyo).
                OnComplete(() => {
                    if (IsPlaying)
                        _scaleTween.Restart();
                });

            // Shadow is unset when environment effects are off, because SpriteShadow.Setup then
            // creates nothing.
            if (_shadow.Shadow != null)
            {
                // The shadow grows ShadowScaleIncreaseFactor times as much. With the defaults 0.1
                // and 2 it reaches 1.2 local scale, on top of the scale it inherits from the
                // parent.
                _shadowTween =
                    _shadow.Shadow.transform.
                    DOScale(new Vector3(1 + ShadowScaleIncreaseFactor * ScaleIncrease, 1 + ShadowScaleIncreaseFactor * ScaleIncrease, 0), ScaleDuration).
                    SetEase(Easing).
                    SetLoops(2, LoopType.Yoyo).
                    OnComplete(() =>
                    {
                        if (IsPlaying)
                            _shadowTween.Restart();
                    });
            }

            IsPlaying = true;
        }
    }

    public void StopEffect()
    {
        if (IsPlaying) {
            // Kill(true) completes each tween before killing it, so a two-loop yoyo ends back at
            // its start scale.
            _scaleTween.Kill(true);
            _shadowTween.Kill(true);
            IsPlaying = false;
        }
    }
}
