using UnityEngine;
using UnityEngine.UI;

public class GoalController : MonoBehaviour
{
    [Header("Elements")]
    public Transform AimsPanel;
    public Image GoalCompletionImage;

    [Header("Sprites")]
    public Sprite CompletedSprite;
    public Sprite UnknownSprite;
    public Sprite WillFailSprite;
    public Sprite WillSucceedSprite;

    public void Setup(AimedGoal goal)
    {
        GoalCompletionImage.sprite = GetMatchingSprite(goal.GoalCompletion);
        GoalCompletionImage.gameObject.SetActive(true);

        int indexOnPanel = 4;
        foreach (BaseAim aim in goal.Aims)
        {
            Transform tr = AimsPanel.GetChild(indexOnPanel);
            var mc = tr.gameObject.GetComponent<AimController>();
            mc.Setup(aim);
            indexOnPanel--;
        }

        Vector3 localPos = transform.position;
        localPos.x = Mathf.Floor(localPos.x);
        transform.position = localPos;
    }

    private Sprite GetMatchingSprite(GoalCompletionEnum goalCompletion)
    {
        switch (goalCompletion)
        {
            case GoalCompletionEnum.Completed:
                return CompletedSprite;
            case GoalCompletionEnum.Unknown:
                return UnknownSprite;
            case GoalCompletionEnum.WillFail:
                return WillFailSprite;
            case GoalCompletionEnum.WillSucceed:
                return WillSucceedSprite;
            default:
                return UnknownSprite;
        }
    }

}
