/*
 * Builds and updates a row of goal-completion indicators on a button. Init instantiates one
 * indicator prefab per list entry under GoalsCompletionPanel, then marks the controller as
 * initialized. UpdateCompletionAtIndex later finds an indicator by child index and runs its
 * completion animation as a coroutine on this component. Show and Hide fade the button's
 * CanvasGroup.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class GoalsButtonController : MonoBehaviour
{
    public Transform GoalsCompletionPanel;

    [Header("Prefabs")]
    public GameObject IndicatorPrefab;


    private CanvasGroup _canvasGroup;
    private bool _initialized;

    private void Awake()
    {
        _canvasGroup = gameObject.GetComponent<CanvasGroup>();
        _initialized = false;
    }

    public void Init(List<GoalCompletionEnum> goalsCompletion)
    {
        foreach (GoalCompletionEnum goalCompletion in goalsCompletion)
        {
            GameObject go = Instantiate(IndicatorPrefab);
            // SetParent keeps world scale by default, so the local scale is reset to one
            // afterward.
            go.transform.SetParent(GoalsCompletionPanel);
            var controller = go.SafeGetComponent<ObjectiveFulfilIndicatorController>(true);
            if (controller != null)
            {
                controller.Setup(goalCompletion);
            }

            RectTransform rt = go.GetComponent<RectTransform>();
            rt.localScale = Vector3.one;
            var le = go.SafeGetComponent<LayoutElement>(true);
            if (le != null)
            {
                // The size is copied from the LayoutElement's preferred width and height.
                rt.sizeDelta = new Vector2(le.preferredWidth, le.preferredHeight);
            }
        }

        _initialized = true;
    }

    public bool IsInitialized
    {
        get { return _initialized; }
    }

    public void Show()
    {
        if (_canvasGroup != null)
        {
            _canvasGroup.DOKill();
            _canvasGroup.alpha = 0;
            // The button appears after a 1 s delay and fades in over 0.5 s.
            _canvasGroup.DOFade(1, 0.5f).SetDelay(1f);
        }
    }

    public void Hide()
    {
        if (_canvasGroup != null)
        {
            _canvasGroup.DOKill();
            _canvasGroup.DOFade(0, 0.2f);
        }
    }

    public void UpdateCompletionAtIndex(int index, GoalCompletionEnum goalCompletion)
    {
        // Index i matches the i-th entry passed to Init when the panel had no other children
        // before Init ran.
        var tr = GoalsCompletionPanel.GetChild(index);
        var controller = tr.GetComponent<ObjectiveFulfilIndicatorController>();
        if (controller != null)
        {
            StartCoroutine(controller.DoAnimationUpdateCompletion(goalCompletion));
        }
    }
}
