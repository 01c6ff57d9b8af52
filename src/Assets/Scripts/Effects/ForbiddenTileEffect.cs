/*
 * Draws a moving strip sprite over a tile. Enabling creates a child sprite one tile wide and a
 * Thickness fraction of a tile tall, drawn above this object's own sprite. Each frame two
 * animation curves, scaled to half the tile size, move it inside the tile. Disabling destroys the
 * child, and the next enable builds it again because a destroyed Unity object compares equal to
 * null.
 */
using UnityEngine;

[DisallowMultipleComponent]
[AddComponentMenu("⧫ Valrotra Lab ⧫/Forbidden Tile Effect")]
public class ForbiddenTileEffect : MonoBehaviour {
    [Range(0, 1)]
    public float Alpha = 0.4f;
    [Range(0, 0.25f)]
    public float Thickness = 0.05f;
    [Range(0, 10)]
    public float Speed = 1;

    public Sprite Sprite;
    public AnimationCurve PositionXCurve;
    public AnimationCurve PositionYCurve;

    private GameObject _effectGO;
    private SpriteRenderer _spriteRenderer;
    private float _time;

    void OnEnable()
    {
        if (_effectGO == null) {
            _effectGO = new GameObject("Forbidden Tile Effect");
            _effectGO.transform.SetParent(this.transform);

            _spriteRenderer = _effectGO.AddComponent<SpriteRenderer>();
            _spriteRenderer.sprite = Sprite;
            _spriteRenderer.SetAlpha(Alpha);
            ChangeSpriteScale();

            // Needs a SpriteRenderer on this same GameObject; copying its layer and adding one to
            // its order draws the strip on top of the tile.
            var spriteRenderer = this.gameObject.GetComponent<SpriteRenderer>();
            _spriteRenderer.sortingLayerID = spriteRenderer.sortingLayerID;
            _spriteRenderer.sortingOrder = spriteRenderer.sortingOrder + 1;
        }

        // A random start between 0 and 1 keeps several tiles from moving in step.
        _time = Random.value;
    }

    void OnDisable()
    {
        Destroy(_effectGO);
    }

    void Update ()
    {
        // A curve value of 1 with a tile width of 1 gives x = 0.5, half a tile from the parent's
        // origin.
        var positionByX = PositionXCurve.Evaluate(_time) * ScriptableObjectsManager.Settings.TileSize.x / 2;
        var positionByY = PositionYCurve.Evaluate(_time) * ScriptableObjectsManager.Settings.TileSize.y / 2;
        _effectGO.transform.localPosition = new Vector3(positionByX, positionByY, 0);

        _time += Time.deltaTime * Speed;
    }

    private void ChangeSpriteScale()
    {
        var spriteSize = GetSpriteSize(inPixels: false);
        // With a 1×1 tile, 1×1 sprite bounds and Thickness 0.05, the scale is (1, 0.05, 1): a full
        // tile wide and a twentieth of it tall.
        _effectGO.transform.localScale = new Vector3(ScriptableObjectsManager.Settings.TileSize.x / spriteSize.x,
                                                     ScriptableObjectsManager.Settings.TileSize.y / spriteSize.y * Thickness,
                                                     1);
    }

    private Vector2 GetSpriteSize(bool inPixels)
    {
        if (_spriteRenderer != null && _spriteRenderer.sprite != null) {
            var spriteSizeX = _spriteRenderer.sprite.bounds.size.x;
            var spriteSizeY = _spriteRenderer.sprite.bounds.size.y;
            if (inPixels) {
                var pixelsPerUnit = _spriteRenderer.sprite.pixelsPerUnit;
                spriteSizeX *= pixelsPerUnit;
                spriteSizeY *= pixelsPerUnit;
            }

            return new Vector2(spriteSizeX, spriteSizeY);
        }
        return Vector2.zero;
    }
}
