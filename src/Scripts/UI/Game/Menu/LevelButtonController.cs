/*
 * Prepares one level button on the level select screen: it shows the level number, spins its image
 * endlessly from a random angle, adds one completion indicator per goal mission and fades in after
 * a given delay. ClickHandler passes the stored chapter and level number back to the owning
 * LevelSelectPage, so Setup must run first. Highlight and StopHighlight only fire Animator
 * triggers.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class LevelButtonController : MonoBehaviour
{
    [Header("Elements")]
    public Text NumberText;
    public GameObject Image;
    public Transform ObjectivesPanel;

    [Header("Prefabs")]
    public GameObject ObjectiveFulfilIndicatorPrefab;

    private int _chapter;
    private int _number;
    private LevelSelectPage _levelSelectPage;
    private CanvasGroup _canvasGroup;

    public void Setup(int chapter, LevelMission levelMission, LevelSelectPage levelSelectPage, float delayToShow, bool isLocked)
    {
        _chapter = chapter;
        _number = levelMission.Number;
        _levelSelectPage = levelSelectPage;
        _canvasGroup = gameObject.SafeGetComponent<CanvasGroup>(true);

        NumberText.text = _number.ToString();

        // With int arguments, Range returns 0 to 359, which becomes the starting z rotation.
        float angle = UnityEngine.Random.Range(0, 360);
        Image.transform.rotation = Quaternion.Euler(0, 0, angle);
        int direction = DataHelper.RandomSign;
        float duration = UnityEngine.Random.Range(0.02f, 0.03f);
        // Incremental loops add the same offset on every cycle, so the image keeps turning in the
        // chosen direction instead of snapping back to the start angle.
        Image.transform.DORotate(new Vector3(0, 0, angle + direction * 359.9f), duration, RotateMode.Fast).SetLoops(-1, LoopType.Incremental);

        foreach (KeyValuePair<int, GoalCompletionEnum> kvp in levelMission.GetGoalMissions())
        {
            GameObject go = Instantiate(ObjectiveFulfilIndicatorPrefab);
            go.transform.SetParent(ObjectivesPanel);
            var controller = go.SafeGetComponent<ObjectiveFulfilIndicatorController>(true);
            if (controller != null)
            {
                controller.Setup(kvp.Value);
            }
        }

        if (_canvasGroup != null)
        {
            _canvasGroup.alpha = 0;
            // Locked levels end at half opacity and others at full opacity; alpha is first set to
            // 0 so the delayed fade is visible.
            float alpha = isLocked ? 0.5f : 1;
            _canvasGroup.DOFade(alpha, 0.4f).SetDelay(delayToShow);
        }
    }

    public void ClickHandler()
    {
        _levelSelectPage.OnLevelButtonClicked(_chapter, _number);
    }

    public void Highlight()
    {
        var anim = gameObject.SafeGetComponent<Animator>(true);
        if (anim != null)
        {
            anim.SetTrigger("Joystick Highlighted");
        }
    }

    public void StopHighlight()
    {
        var anim = gameObject.SafeGetComponent<Animator>(true);
        if (anim != null)
        {
            anim.SetTrigger("Normal");
        }
    }
}
