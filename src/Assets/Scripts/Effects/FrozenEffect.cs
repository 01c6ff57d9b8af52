/*
 * Tints a sprite as frozen by swapping its shared material between the freeze material and the
 * freeze-disabled one. The tint color goes into _Color through a MaterialPropertyBlock, so no
 * material instance is made. Apply stores the color and Withdraw resets it to white.
 */
using UnityEngine;

[DisallowMultipleComponent]
[AddComponentMenu("⧫ Valrotra Lab ⧫/Frozen Effect")]
public class FrozenEffect : MonoBehaviour {
    [HideInInspector, SerializeField]
    private SpriteRenderer _spriteRenderer;
    [HideInInspector, SerializeField]
    private Color _applyFreezeColor;

    void Awake()
    {
        // Property blocks are not saved with the object, so the serialized color is pushed again
        // when the renderer already uses the freeze material.
        _spriteRenderer = GetComponent<SpriteRenderer>();
        if (_spriteRenderer.sharedMaterial == ScriptableObjectsManager.Effects.FreezeMaterial) {
            var props = new MaterialPropertyBlock();
            // The existing block is read first so any other per-renderer values in it survive the
            // _Color change.
            _spriteRenderer.GetPropertyBlock(props);
            props.SetVector("_Color", _applyFreezeColor);
            _spriteRenderer.SetPropertyBlock(props);
        }
    }

    public void Withdraw()
    {
        _spriteRenderer.sharedMaterial = ScriptableObjectsManager.Effects.FreezeDisabledMaterial;

        var props = new MaterialPropertyBlock();
        _spriteRenderer.GetPropertyBlock(props);
        props.SetVector("_Color", Color.white);
        _spriteRenderer.SetPropertyBlock(props);
    }

    public void Apply(Color color)
    {
        _applyFreezeColor = color;

        _spriteRenderer.sharedMaterial = ScriptableObjectsManager.Effects.FreezeMaterial;
        var props = new MaterialPropertyBlock();
        _spriteRenderer.GetPropertyBlock(props);
        props.SetVector("_Color", _applyFreezeColor);
        _spriteRenderer.SetPropertyBlock(props);
    }
}
