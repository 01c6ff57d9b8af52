/*
 * Hides its panel on Awake by zeroing its CanvasGroup alpha, and exposes a Setup coroutine that
 * takes a goal, its completion result and whether that result changed.
 */
using System.Collections;
using DG.Tweening;
using Rewired;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveContainerPanel : MonoBehaviour
{
    public GameObject TypeImage;
    public Transform ItemsPanel;
    public GameObject ResultImage;

    private void Awake()
    {
        var canvasGroup = GetComponent<CanvasGroup>();
        // The panel starts fully transparent.
        canvasGroup.alpha = 0f;
    }

    public IEnumerator Setup(AimedGoal objective, GoalCompletionEnum result, bool hasResultChanged)
    {
        yield return null;
    }
}
