/*
 * Picks the icon that shows a goal's completion state, either setting it directly or blinking it
 * against the unknown icon to draw attention to a change.
 */
using System.Collections;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class ObjectiveFulfilIndicatorController : MonoBehaviour
{
    public Sprite CompletedSprite;
    public Sprite UnknownSprite;
    public Sprite WillFailSprite;
    public Sprite WillSucceedSprite;

    public void Setup(GoalCompletionEnum goalCompletion)
    {
        // Setup only delegates to SetResultImage.
        SetResultImage(goalCompletion);
    }

    public void SetResultImage(GoalCompletionEnum goalCompletion)
    {
        var image = gameObject.SafeGetComponent<Image>();
        image.sprite = GetMatchingSprite(goalCompletion);
    }

    public IEnumerator DoAnimationUpdateCompletion(GoalCompletionEnum goalCompletion)
    {
        var image = gameObject.SafeGetComponent<Image>();
        
        // Even steps (0, 2, 4, 6) show the result and odd steps show the unknown icon. The blink
        // therefore lasts about 0.7 s and ends on the result sprite.
        for (int i = 0; i < 7; i++)
        {
            if (i % 2 == 1)
            {
                image.sprite = UnknownSprite;
            }
            else
            {
                image.sprite = GetMatchingSprite(goalCompletion);
            }

            yield return new WaitForSeconds(0.1f);
        }
    }

    private Sprite GetMatchingSprite(GoalCompletionEnum goalCompletion)
    {
        switch (goalCompletion)
        {
            case GoalCompletionEnum.Completed:
                return CompletedSprite;

            case GoalCompletionEnum.WillFail:
                return WillFailSprite;

            case GoalCompletionEnum.WillSucceed:
                return WillSucceedSprite;

            default:
                // Any value not listed, including future enum members, falls back to
                // UnknownSprite.
                return UnknownSprite;
        }
    }
}
