/*
 * Manages the bag UI as a row of slot buttons under ButtonsPanel. Init creates empty slots once,
 * and later calls fill, clear, highlight or badge them by index. Each slot's BagItemController
 * keeps an Index that is checked against its sibling position, and clicks are reported through
 * MolusClickedEvent with that Index. A CanvasGroup on the same object handles visibility: Show and
 * Hide fade it with DOTween, and Enable/DisableActions toggle interactability and dim it to the
 * disabled alpha while the bag is shown. The navigation helpers scan the slots for non-empty ones
 * and return positions, or -1 when there are none.
 */
using DG.Tweening;
using System;
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class BagPanelController : MonoBehaviour
{
    public GameObject MolusButtonPrefab;
    public Transform ButtonsPanel;

    /// <summary>
    /// Required on the same GameObject. It starts at alpha 0, so the bag is invisible until Show
    /// runs.
    /// </summary>
    CanvasGroup _canvasGroup;

    /// <summary>
    /// Records whether Show or Hide was called last, not the current alpha. Enable/DisableActions
    /// use it so they don't fade in a hidden bag.
    /// </summary>
    bool _isDisplayed;

    void Awake()
    {
        _canvasGroup = this.gameObject.GetComponent<CanvasGroup>();

        _canvasGroup.alpha = 0f;

        _isDisplayed = false;
    }

    public void Init(int nbSlots)
    {
        for (int i = 0; i < nbSlots; i++)
        {
            AddEmptySlot();
        }
    }

    /// <summary>
    /// The slot is parented before SetupEmpty because its index is read from childCount. For
    /// example, the third slot added to an empty panel gets index 2, which matches its sibling
    /// position.
    /// </summary>
    void AddEmptySlot()
    {
        GameObject button = Instantiate(MolusButtonPrefab);

        button.name = "[Empty Bag Slot]";
        button.transform.SetParent(ButtonsPanel);

        BagItemController buttonController = button.SafeGetComponent<BagItemController>(true);
        buttonController.SetupEmpty(ButtonsPanel.childCount - 1);

        // The lambda captures the controller and reads Index at click time, so the event reports
        // the slot's current Index.
        buttonController.GetComponent<Button>().onClick.AddListener(() => OnMolusButton(buttonController));
    }

    /// <summary>
    /// Reuses the slot that Init already created at this position, so the index must be below the
    /// number of slots.
    /// </summary>
    public void AddMolusButton(int index, Sprite sprite, int activationNb)
    {
        GameObject button = ButtonsPanel.GetChild(index).gameObject;

        button.name = sprite.name + " Button";

        BagItemController buttonController = button.SafeGetComponent<BagItemController>(true);
        buttonController.Setup(sprite, activationNb);
    }

    public event EventHandler MolusClickedEvent;
    public virtual void RaiseMolusClickedEvent(int index)
    {
        // With no subscribers the null-conditional makes this a no-op.
        MolusClickedEvent?.Invoke(this, new IntEventArgs(index));
    }

    void OnMolusButton(BagItemController buttonController)
    {
        RaiseMolusClickedEvent(buttonController.Index);
    }

    public void RemoveMolusButtonAtIndex(int index)
    {
        GameObject buttonGameObject = ButtonsPanel.GetChild(index).gameObject;

        BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

        // The button may have already changed, so the items don't match and shouldn't be deleted
        if (buttonController.Index != index)
        {
            return;
        }

        // The slot is reset in place and keeps its index, so positions of the other slots don't
        // shift.
        buttonController.SetupEmpty(index);
    }

    /// <summary>
    /// Because this is an iterator, none of the body runs until the coroutine first advances. The
    /// lookup, the index check and its exception therefore happen at that point, not at the call.
    /// The coroutine then waits one frame after starting the highlight.
    /// </summary>
    public IEnumerator DoWaitHighlightMolusButtonAtIndex(int index)
    {
        GameObject buttonGameObject = ButtonsPanel.GetChild(index).gameObject;

        BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

        // In case of doubt -_-
        if (buttonController.Index != index)
        {
            throw new Exception("Incoherent Synchronization between MolusButtonPanel indexes and _activableMolus indexes");
        }

        buttonController.StartHighlight();

        yield return null;
    }

    public void StopHighlightMolusButtons()
    {
        for (int i = 0; i < ButtonsPanel.childCount; i++)
        {
            GameObject buttonGameObject = ButtonsPanel.GetChild(i).gameObject;

            BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

            buttonController.StopHighlight();
        }
    }

    /// <summary>
    /// Unlike the coroutine above, this performs the same index check immediately and throws on the
    /// spot.
    /// </summary>
    public void StartHighlightSelection(int index)
    {


        GameObject buttonGameObject = ButtonsPanel.GetChild(index).gameObject;

        BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

        // In case of doubt -_-
        if (buttonController.Index != index)
        {
            throw new Exception("Incoherent Synchronization between MolusButtonPanel indexes and _activableMolus indexes");
        }

        buttonController.StartHighlightSelection();
    }

    public void StopHighlightSelection(float duration)
    {
        for (int i = 0; i < ButtonsPanel.childCount; i++)
        {
            GameObject buttonGameObject = ButtonsPanel.GetChild(i).gameObject;

            BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

            buttonController.StopHighlightSelection(duration);
        }
    }

    /// <summary>
    /// Matches slots by their stored Index rather than their position, and it updates every slot
    /// whose Index matches.
    /// </summary>
    public void UpdateDisplay(int index, int activationNb)
    {
        for (int i = 0; i < ButtonsPanel.childCount; i++)
        {
            GameObject buttonGameObject = ButtonsPanel.GetChild(i).gameObject;

            BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

            if (buttonController.Index == index)
            {
                buttonController.UpdateBadge(activationNb);
            }
        }
    }

    public void Show()
    {
        _isDisplayed = true;

        // Killing running tweens and restarting from 0 means repeated calls always fade in from
        // transparent. The target is 1 when interactable and BagDisabledAlpha otherwise, so with
        // defaults that is 0.5 over 2.5 s.
        _canvasGroup.DOKill();
        _canvasGroup.alpha = 0f;

        if (_canvasGroup.interactable)
        {
            _canvasGroup.DOFade(1f, ScriptableObjectsManager.Settings.BagFadeInDuration);
        }
        else
        {
            _canvasGroup.DOFade(ScriptableObjectsManager.Settings.BagDisabledAlpha, ScriptableObjectsManager.Settings.BagFadeInDuration);
        }
    }

    public void Hide()
    {
        _isDisplayed = false;

        // Interactability is left unchanged, so a later Show still picks its target alpha from the
        // current state.
        _canvasGroup.DOKill();

        _canvasGroup.DOFade(0f, ScriptableObjectsManager.Settings.BagFadeOutDuration);
    }

    /// <summary>
    /// Counts filled slots, so 4 slots with 2 filled give 2.
    /// </summary>
    public int NbActions
    {
        get
        {
            int nbActions = 0;

            for (int i = 0; i < ButtonsPanel.childCount; i++)
            {
                GameObject buttonGameObject = ButtonsPanel.GetChild(i).gameObject;

                BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

                if (!buttonController.IsEmpty)
                {
                    nbActions++;
                }
            }

            return nbActions;
        }
    }

    /// <summary>
    /// Returns a sibling position, not a stored Index. It returns -1 when every slot is empty or
    /// there are no slots.
    /// </summary>
    public int FirstActionIndex
    {
        get
        {
            for (int i = 0; i < ButtonsPanel.childCount; i++)
            {
                GameObject buttonGameObject = ButtonsPanel.GetChild(i).gameObject;

                BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

                if (!buttonController.IsEmpty)
                {
                    return i;
                }
            }

            return -1;
        }
    }

    /// <summary>
    /// Scans forward with no wrap-around. For example, with slots [filled, empty, filled],
    /// NextActionIndex(0) returns 2 and NextActionIndex(2) returns -1.
    /// </summary>
    public int NextActionIndex(int referenceIndex)
    {
        for (int i = referenceIndex + 1; i < ButtonsPanel.childCount; i++)
        {
            GameObject buttonGameObject = ButtonsPanel.GetChild(i).gameObject;

            BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

            if (!buttonController.IsEmpty)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// The backward counterpart: with the same slots, PreviousActionIndex(2) returns 0 and
    /// PreviousActionIndex(0) returns -1.
    /// </summary>
    public int PreviousActionIndex(int referenceIndex)
    {
        for (int i = referenceIndex - 1; i > -1; i--)
        {
            GameObject buttonGameObject = ButtonsPanel.GetChild(i).gameObject;

            BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

            if (!buttonController.IsEmpty)
            {
                return i;
            }
        }

        return -1;
    }

    /// <summary>
    /// Interactable is set first, so a Show that follows fades to full opacity instead of the
    /// disabled alpha.
    /// </summary>
    public void EnableActions()
    {
        _canvasGroup.interactable = true;

        // Restore opacity if bag was displayed
        if (_isDisplayed)
        {
            _canvasGroup.DOFade(1f, 0.2f);
        }

        for (int i = 0; i < ButtonsPanel.childCount; i++)
        {
            GameObject buttonGameObject = ButtonsPanel.GetChild(i).gameObject;

            BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

            buttonController.EnableActions();
        }
    }

    public void DisableActions()
    {
        // Setting this makes a later Show fade only to BagDisabledAlpha. The 0.2 s dimming here
        // happens only if the bag is currently shown.
        _canvasGroup.interactable = false;

        // Only change opacity if bag was displayed
        if (_isDisplayed)
        {
            _canvasGroup.DOFade(ScriptableObjectsManager.Settings.BagDisabledAlpha, 0.2f);
        }

        for (int i = 0; i < ButtonsPanel.childCount; i++)
        {
            GameObject buttonGameObject = ButtonsPanel.GetChild(i).gameObject;

            BagItemController buttonController = buttonGameObject.GetComponent<BagItemController>();

            buttonController.DisableActions();
        }
    }
}
