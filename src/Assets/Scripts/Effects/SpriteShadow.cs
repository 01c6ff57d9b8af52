/*
 * Gives a sprite a black, offset copy of itself, drawn one sorting order behind it. Setup builds
 * that child object only when environment effects are enabled. It can also copy the parent's
 * WindEffect onto the copy and register with a ShadowController. UpdateShadow then places and
 * fades the copy, and OnDestroy unregisters and destroys it. If effects are off, UpdateShadow does
 * nothing.
 */
using UnityEngine;

[DisallowMultipleComponent]
[AddComponentMenu("⧫ Valrotra Lab ⧫/Sprite Shadow")]
[RequireComponent(typeof(SpriteRenderer))]
public class SpriteShadow : MonoBehaviour {
    [HideInInspector, SerializeField]
    private GameObject _shadow;

    private SpriteRenderer _spriteRenderer;
    private ShadowController _shadowController;
    private SpriteRenderer _gameObjectSpriteRenderer;
    
    public void Setup(ShadowController shadowController, bool forceDontUseWind = false)
    {
        if(UserDataManager.UserPreferences.AreEnvironementEffectsEnabled) {
            _gameObjectSpriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();

            // Create shadow
            _shadow = GameDataHelper.CreateGameObjectWithSprite(_gameObjectSpriteRenderer.sprite, "Shadow", _gameObjectSpriteRenderer.sortingLayerName, _gameObjectSpriteRenderer.sortingOrder - 1);
            _shadow.transform.SetParent(this.transform);
            if (ScriptableObjectsManager.Settings != null) {
                _shadow.tag = ScriptableObjectsManager.Settings.ShadowTag;
            }
            // The local transform is reset so the copy overlaps the sprite exactly; UpdateShadow
            // adds the offset later.
            _shadow.transform.localRotation = Quaternion.identity;
            _shadow.transform.localScale = Vector3.one;
            _shadow.transform.localPosition = Vector3.zero;

            _spriteRenderer = _shadow.GetComponent<SpriteRenderer>();

            // Force shadow to use wind effect (if used)
            if (!forceDontUseWind && ScriptableObjectsManager.Settings != null && ScriptableObjectsManager.Settings.ShadowsHaveWindEffect) {
                var parentsWindEffect = this.gameObject.GetComponent<WindEffect>();
                if(parentsWindEffect != null) {
                    var windEffect = _shadow.AddComponent<WindEffect>();
                    windEffect.CopyFrom(parentsWindEffect);

                    // Update shader - not very optimal but only done once per shadow
                    _shadow.SetActive(false);
                    _shadow.SetActive(true);
                }
            }

            if (shadowController != null) {
                _shadowController = shadowController;
                _shadowController.RegisterShadow(this);
            }
        }
    }

    public GameObject Shadow { get { return _shadow; } }

    void OnDestroy()
    {
        if (_shadowController != null) {
            _shadowController.UnregisterShadow(this);
        }
        if (_shadow != null) {
            DestroyImmediate(_shadow);
        }
    }
    
	public void UpdateShadow(float strength, float offset, float angle)
    {
        if(_shadow != null && _spriteRenderer != null) {
			// Subtracting the object's own z rotation keeps the offset pointing at angle in world
			// space. With angle 0 and the object turned 90°, realAngle is -90° and the local
			// position is (0, -offset), which the parent's rotation turns back to (+offset, 0).
			var realAngle = Mathf.Deg2Rad * (angle - transform.rotation.eulerAngles.z);
			_shadow.transform.localPosition = new Vector3(offset * Mathf.Cos(realAngle), offset * Mathf.Sin(realAngle), 0);

            // The shadow's alpha follows the sprite's: a sprite alpha of 0.8 with strength 0.1
            // gives 0.08.
            var alpha = _gameObjectSpriteRenderer.GetAlpha() * strength;
            _spriteRenderer.color = new Color(0, 0, 0, alpha);

			// Flip flags are copied so the silhouette matches a mirrored sprite.
			_spriteRenderer.flipX = _gameObjectSpriteRenderer.flipX;
			_spriteRenderer.flipY = _gameObjectSpriteRenderer.flipY;
		}
    }
}
