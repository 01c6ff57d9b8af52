/*
 * Rebuilds the achievement list every time the panel is shown: it removes the old rows and adds
 * one row per AchievementEnum value, in the enum's value order, each showing the manager's title
 * and completion state.
 */
using UnityEngine;

public class AchievementsListPanel : OverBasePanel
{
    public GameObject SingleAchievementResultPrefab;
    public GameObject AchievementsPanel;

    public void Show(AchievementsManager achievementsManager)
    {
        base.Show();

        AchievementsPanel.DestroyChildren();
        foreach (AchievementEnum achievement in System.Enum.GetValues(typeof(AchievementEnum)))
        {
            GameObject row = Instantiate(SingleAchievementResultPrefab, AchievementsPanel.transform, false);
            row.GetComponent<SingleAchievementDisplayInList>().Setup(achievementsManager.GetTitle(achievement), achievementsManager.IsCompleted(achievement));
        }
    }
}
