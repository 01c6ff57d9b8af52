using UnityEngine;

public class AchievementsListPanel : OverBasePanel
{
    public GameObject SingleAchievementResultPrefab;
    public GameObject AchievementsPanel;

    public void Show(AchievementsManager achievementsManager)
    {
        base.Show();

        AchievementsPanel.DestroyChildren();
    }
}
