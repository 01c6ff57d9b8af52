/*
 * Animates a wind-sway shader by advancing two wave phases and writing them as _WaveTimeX and
 * _WaveTimeY on the sprite's shared material each frame. When environment effects are off, and on
 * disable, the renderer falls back to DefaultMaterial. CopyFrom lets another object, such as a
 * sprite's shadow, reuse the materials and auto-play settings.
 */
using UnityEngine;

[DisallowMultipleComponent]
[AddComponentMenu("⧫ Valrotra Lab ⧫/Wind Effect")]
public class WindEffect : MonoBehaviour {
    public Material Material;
    public Material DefaultMaterial;

    [Range(0, 2 * 3.14f)]
    public float WaveTimeX;
    [Range(0, 2 * 3.14f)]
    public float WaveTimeY;

    public bool AutoPlayWaveX;
    public bool AutoPlayWaveY;

    public bool AutoRandom;

    private SpriteRenderer _spriteRenderer;

    [ConditionalHide("AutoPlayWaveX")]
    public float AutoPlaySpeedX = 5;

    [ConditionalHide("AutoPlayWaveY")]
    public float AutoPlaySpeedY = 5;

    [ConditionalHide("AutoRandom")]
    public float AutoRandomRange = 10;

    void Awake()
    {
        _spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
    }

    void Update()
    {
        if(UserDataManager.UserPreferences.AreEnvironementEffectsEnabled) {
			// Values are written on the shared material itself, so every renderer using it sees
			// whichever values were set last.
			_spriteRenderer.sharedMaterial = Material;

            // Wind
            var speedFactor = AutoRandom ? Random.Range(1, AutoRandomRange) / 5 * Time.deltaTime : Time.deltaTime;
            // AutoRandom scales the step by Random.Range(1, AutoRandomRange) / 5, which is 0.2 to
            // 2 for the default 10. For example, speed 5, factor 1 and a 0.02 s frame add 0.1.
            if (AutoPlayWaveX) {
                WaveTimeX += AutoPlaySpeedX * speedFactor;
            }
            if (AutoPlayWaveY) {
                WaveTimeY += AutoPlaySpeedY * speedFactor;
            }

            // Phases wrap to 0 just past 2 × 3.14, matching the inspector range.
            if (WaveTimeX > 2 * 3.14f) {
                WaveTimeX = 0;
            }
            if (WaveTimeY > 2 * 3.14f) {
                WaveTimeY = 0;
            }

            _spriteRenderer.sharedMaterial.SetFloat("_WaveTimeX", WaveTimeX);
            _spriteRenderer.sharedMaterial.SetFloat("_WaveTimeY", WaveTimeY);
        }
        else {
            _spriteRenderer.sharedMaterial = DefaultMaterial;
        }
    }

    private void OnDisable()
    {
        if (_spriteRenderer != null && _spriteRenderer.sharedMaterial != null) {
            // The phases are zeroed only on the wind material, since that material is shared.
            if(_spriteRenderer.sharedMaterial == Material) {
                _spriteRenderer.sharedMaterial.SetFloat("_WaveTimeX", 0);
                _spriteRenderer.sharedMaterial.SetFloat("_WaveTimeY", 0);
            }
            _spriteRenderer.sharedMaterial = DefaultMaterial;
        }
    }

    public void CopyFrom(WindEffect fx)
    {
        // Wave phases and the AutoRandom settings are not copied, so they keep this component's
        // own values.
        Material = fx.Material;
        DefaultMaterial = fx.DefaultMaterial;

        AutoPlaySpeedX = fx.AutoPlaySpeedX;
        AutoPlaySpeedY = fx.AutoPlaySpeedY;
        AutoPlayWaveX = fx.AutoPlayWaveX;
        AutoPlayWaveY = fx.AutoPlayWaveY;
    }
}
