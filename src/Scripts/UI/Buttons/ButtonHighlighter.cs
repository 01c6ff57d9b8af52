/*
 * Enlarges whichever direct child Button or Toggle holds the EventSystem selection, and shrinks
 * the previously selected one back. Start records each child's original sizeDelta. Update polls
 * the selection every frame and calls Highlight on the new control before UnHighlight on the old
 * one. _previous is the only state carried between frames. Both tweens target a size derived from
 * the stored original, not the current size, so interrupted tweens never compound the growth.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.EventSystems;
using UnityEngine.UI;

public class ButtonHighlighter : MonoBehaviour
{
    public float ScaleFactor = 1.2f;

    private Selectable _previous;
    /// <summary>
    /// Original sizes keyed by Selectable, filled once in Start; any selectable missing from it is
    /// never resized.
    /// </summary>
    private Dictionary<Selectable, Vector2> _sizes;

    private void Start()
    {
        _sizes = new Dictionary<Selectable, Vector2>();

        // Only direct children are scanned; a Button or Toggle deeper in the hierarchy is ignored.
        foreach (Transform tr in transform)
        {
            var button = tr.GetComponent<Button>();

            if (button != null)
            {
                var rect = button.GetComponent<RectTransform>();
                _sizes.Add(button, rect.sizeDelta);
            }

            var toggle = tr.GetComponent<Toggle>();

            if (toggle != null)
            {
                var rect = toggle.GetComponent<RectTransform>();
                _sizes.Add(toggle, rect.sizeDelta);
            }
        }
    }

    private void Update()
    {
        // Before Start has run, or when no child was registered, Update does nothing.
        if (_sizes != null && _sizes.Count > 0)
        {
            GameObject selected = EventSystem.current.currentSelectedGameObject;

            if (selected == null)
            {
                if (_previous != null)
                {
                    UnHighlight(_previous);
                    _previous = null;
                }
                return;
            }

            var button = selected.GetComponent<Button>();

            if (button != null)
            {
                if (button != _previous)
                {
                    Highlight(button);

                    if (_previous != null)
                    {
                        UnHighlight(_previous);
                    }

                    _previous = button;
                }
            }
            else
            {
                var toggle = selected.GetComponent<Toggle>();

                // If the selection is neither a Button nor a Toggle, _previous stays enlarged
                // until a registered control or nothing is selected.
                if (toggle != null && toggle != _previous)
                {
                    Highlight(toggle);

                    if (_previous != null)
                    {
                        UnHighlight(_previous);
                    }

                    _previous = toggle;
                }
            }
        }
    }

    private void OnDisable()
    {
        if (_previous != null)
        {
            UnHighlight(_previous);
            _previous = null;
        }
    }

    private void Highlight(Selectable selectable)
    {
        if (_sizes.ContainsKey(selectable))
        {
            RectTransform rect = selectable.GetComponent<RectTransform>();
            // Width and height both scale: with ScaleFactor 1.2, a 200x60 button animates to
            // 240x72 over 0.2 s.
            rect.DOSizeDelta(_sizes[selectable] * ScaleFactor, 0.2f);
        }
    }

    private void UnHighlight(Selectable selectable)
    {
        if (_sizes.ContainsKey(selectable))
        {
            RectTransform rect = selectable.GetComponent<RectTransform>();
            rect.DOSizeDelta(_sizes[selectable], 0.2f);
        }
    }
}
