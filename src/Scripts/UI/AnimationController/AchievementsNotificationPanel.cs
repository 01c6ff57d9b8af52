using DG.Tweening;

using UnityEngine;
using UnityEngine.UI;

public class AchievementsNotificationPanel : MonoBehaviour
{
    public Text Text;

    public void Show(string text)
    {
        var wasParentActive = transform.parent.gameObject.activeInHierarchy;
        transform.parent.gameObject.SetActive(true);
        gameObject.SetActive(true);

        Text.text = text;

        CanvasGroup canvasGroup = GetComponent<CanvasGroup>();

        Sequence sequence = DOTween.Sequence();

        sequence
            .Append(canvasGroup.DOFade(1f, 0.3f))
            .Append(canvasGroup.DOFade(0f, 0.3f).SetDelay(3f))
            // Just to make sure everything worked : 
            .OnComplete(() =>
            {
                gameObject.SetActive(false);
                if (!wasParentActive)
                {
                    this.transform.parent.gameObject.SetActive(false);
                }
            });
    }
}
