/*
 * Shows a number badge next to a character. SetupFromCharacterController creates or reuses the
 * badge object and caches its renderers, so it must run before any other method. UpdateBadge then
 * shows the count of skipped turns, or hides the badge when the count is zero. The pool enter and
 * exit methods fade the badge in and out. The enter fade runs only while _lastKnownBadgeValue
 * holds a value, so a badge hidden at zero stays hidden.
 */
using DG.Tweening;
using UnityEngine;


public class CharacterBadgeController : MonoBehaviour
{
    [HideInInspector]
    [SerializeField]
    private GameObject _badgeWithFont;

    [HideInInspector]
    [SerializeField]
    private SpriteRenderer _spriteRenderer;

    [HideInInspector]
    [SerializeField]
    private TextMesh _textMesh;

    [HideInInspector]
    [SerializeField]
    private IntHolder _lastKnownBadgeValue;

    public void SetupFromCharacterController(CharacterBaseController characterController)
    {
        if (_badgeWithFont == null)
        {
            // Built only once; later setups reuse this object and only re-cache its components.
            _badgeWithFont = Instantiate(ScriptableObjectsManager.PrefabLibrary.BadgeWithFontPrefab);
            _badgeWithFont.transform.SetParent(characterController.GlobalTransform);
            Vector3 pos = GameDataHelper.GetBadgeLocalPositionFromTiledItem(characterController.Item);
            _badgeWithFont.transform.localPosition = pos;
            // Scales X and Y by BadgeScaling and keeps Z at 1.
            _badgeWithFont.transform.localScale = new Vector3(ScriptableObjectsManager.Settings.BadgeScaling * _badgeWithFont.transform.localScale.x, ScriptableObjectsManager.Settings.BadgeScaling * _badgeWithFont.transform.localScale.y, 1f);
        }

        _spriteRenderer = _badgeWithFont.GetComponentInChildren<SpriteRenderer>();
        _textMesh = _badgeWithFont.GetComponentInChildren<TextMesh>();

        MeshRenderer mr = _badgeWithFont.GetComponentInChildren<MeshRenderer>();

        // Puts the text mesh on the sprite's sorting layer, with sorting order 1.
        mr.sortingLayerID = _badgeWithFont.GetComponentInChildren<SpriteRenderer>().sortingLayerID;
        mr.sortingOrder = 1;
        // Setup resets the remembered value, so pool entry won't show the badge again until
        // UpdateBadge stores a positive count.
        _lastKnownBadgeValue = new IntHolder();
    }

    public void ForceDeactivateToHideFromPopBehaviour()
    {
        _badgeWithFont.SetActive(false);
    }

    public void AnimateOnEnterPool()
    {
        if (!_lastKnownBadgeValue.IsEmpty)
        {
            _badgeWithFont.SetActive(true);
            // Stops any running fade before starting a new one, so the enter and exit fades don't
            // compete.
            _spriteRenderer.DOKill();
            _spriteRenderer.DOFade(1, 1f);
            // The text alpha changes at once, while the sprite fades over 1 second.
            _textMesh.SetAlpha(1);
        }
    }

    public void AnimateOnExitPool()
    {
        if (_badgeWithFont.activeInHierarchy)
        {
            _spriteRenderer.DOKill();
            _spriteRenderer.DOFade(0, 0.6f);
            _textMesh.SetAlpha(0);
        }
    }

    public void UpdateBadge(int nbTurnSkipped)
    {
        if (nbTurnSkipped > 0)
        {
            if (!_badgeWithFont.activeInHierarchy)
            {
                _badgeWithFont.SetActive(true);
            }
            _lastKnownBadgeValue.SetValue(nbTurnSkipped);
            // The "0" format gives a plain integer; for example, 3 shows as "3".
            _textMesh.text = nbTurnSkipped.ToString("0");
        }
        else
        {
            // A count of zero or less clears the stored value and hides the badge.
            _lastKnownBadgeValue.Empty();
            if (_badgeWithFont.activeInHierarchy)
            {
                _badgeWithFont.SetActive(false);
                _textMesh.text = "0";
            }
        }
    }
}
