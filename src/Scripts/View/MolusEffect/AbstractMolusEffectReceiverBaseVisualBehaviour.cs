/*
 * Visual side of effects on a receiver. It adds and removes a FrozenEffect component on
 * ReceiverSprite and turns off any WaterShadesController while frozen. It also spawns or destroys
 * a speed particle object parented to the sprite, and each apply plays a sound. Start requires
 * ReceiverSprite to carry a SpriteRenderer. Both withdraw methods check for null first, so they do
 * nothing when the matching effect was not applied.
 */
using System;
using DG.Tweening;
using UnityEngine;

public abstract class AbstractMolusEffectReceiverBaseVisualBehaviour : MonoBehaviour
{
    [Tooltip("Sprite on which effects will apply")]
    public GameObject ReceiverSprite;

    public Color FrozenEffectColor = new Color(1, .25f, .1f, 0.85f);

    [HideInInspector, SerializeField]
    protected FrozenEffect _effectFreezeOnReceiver;

    [HideInInspector, SerializeField]
    protected GameObject _speedParticleSystem;

    protected virtual void OnDestroy()
    {
        ReceiverSprite = null;

        if (_speedParticleSystem != null)
        {
            Destroy(_speedParticleSystem);
            _speedParticleSystem = null;
        }
    }

    void Start()
    {
        CheckRulesConsistency();
    }

    protected virtual void CheckRulesConsistency()
    {
        if (ReceiverSprite == null || !ReceiverSprite.HasComponent<SpriteRenderer>())
        {
            throw new Exception("RULE CONSISTENCY VIOLATION : A MolusEffectReceiverBehaviour cannot have a NULL ReceiverSprite or a ReceiverSprite without SpriteRenderer component. Incriminated :" + gameObject.name);
        }
    }

    public virtual void ApplyVisualEffectFreezeOnReceiver(GameView gameView)
    {
        // Subclasses call Apply on this reference right after the base call, so it must be
        // assigned here.
        _effectFreezeOnReceiver = ReceiverSprite.AddComponent<FrozenEffect>();

        WaterShadesController waterShadesController = gameObject.SafeGetComponent<WaterShadesController>(false);
        if(waterShadesController != null)
        {
            waterShadesController.enabled = false;
        }

        gameView.SoundManager.PlayFreezeSound();
    }

    public virtual void WithdrawVisualEffectFreezeFromReceiver()
    {
        if (_effectFreezeOnReceiver != null)
        {
            // The effect's Withdraw runs first, then DestroyImmediate removes the component within
            // this same call.
            _effectFreezeOnReceiver.Withdraw();

            DestroyImmediate(_effectFreezeOnReceiver);
            _effectFreezeOnReceiver = null;
        }

        // Water shading is turned back on, reversing the disable done when the freeze was applied.
        WaterShadesController waterShadesController = gameObject.SafeGetComponent<WaterShadesController>(true);
        if (waterShadesController != null)
        {
            waterShadesController.enabled = true;
        }
    }

    public virtual void ApplyVisualEffectSpeedOnReceiver(GameView gameView)
    {
        _speedParticleSystem = Instantiate(ScriptableObjectsManager.PrefabLibrary.SpeedParticleSystem);
        // Passing false keeps the prefab's local position, rotation and scale relative to the
        // sprite instead of preserving its world transform.
        _speedParticleSystem.transform.SetParent(ReceiverSprite.transform, false);

        gameView.SoundManager.PlaySpeedBoostSound();
    }

    public virtual void WithdrawVisualEffectSpeedFromReceiver()
    {
        if (_speedParticleSystem != null)
        {
            Destroy(_speedParticleSystem);
            _speedParticleSystem = null;
        }
    }

    public virtual void ApplyVisualEffectSizeChangedOnReceiver(GameView gameView)
    {

    }
}
