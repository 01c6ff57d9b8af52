using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class AchievementsNotificationPanel : MonoBehaviour
{
    public Text Text;

    private Sequence _sequence;
    private bool _wasParentActive;

    public void Show(string text)
    {
        // a notification still showing is replaced: the parent goes back as it was before the first one
        if (!gameObject.activeSelf)
        {
            _wasParentActive = transform.parent.gameObject.activeInHierarchy;
        }
        // Killing the previous sequence drops its OnComplete, so it cannot hide the panel while
        // the new text is showing.
        _sequence.Kill();
        transform.parent.gameObject.SetActive(true);
        gameObject.SetActive(true);

        Text.text = text;

        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

        _sequence = DOTween.Sequence();

        // Fade in 0.3 s, hold 3 s, fade out 0.3 s: the panel hides 3.6 s after the last Show.
        _sequence
            .Append(canvasGroup.DOFade(1f, 0.3f))
            .Append(canvasGroup.DOFade(0f, 0.3f).SetDelay(3f))
            // Just to make sure everything worked : 
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                if (!_wasParentActive)
                {
                    this.transform.parent.gameObject.SetActive(false);
                }
            });
    }
}
