/*
 * Fills one goal row on the pre-game screen. It sets a completion icon from the goal's
 * GoalCompletion, passes each aim to the AimController on a child of AimsPanel, and then floors
 * the row's world x position.
 */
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

        // Aims are assigned from child 4 downward: the first aim goes to child 4 and the second to
        // child 3, so up to five aims fill children 4 to 0 in reverse order.
        int indexOnPanel = 4;
        foreach (BaseAim aim in goal.Aims)
        {
            Transform tr = AimsPanel.GetChild(indexOnPanel);
            var aimController = tr.gameObject.GetComponent<AimController>();
            aimController.Setup(aim);
            indexOnPanel--;
        }

        Vector3 position = transform.position;
        // Floor rounds toward negative infinity: 123.7 becomes 123, and -2.3 becomes -3.
        position.x = Mathf.Floor(position.x);
        transform.position = position;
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
