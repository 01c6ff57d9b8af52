/*
 * Fills one achievement row: its label, a black or gray color, and a sprite index chosen by
 * completion.
 */
using UnityEngine;
using UnityEngine.UI;

public class SingleAchievementDisplayInList : MonoBehaviour
{
    public Text Text;
    public Image Image;

    public void Setup(string text, bool isCompleted)
    {
        Text.text = text;
        Text.color = isCompleted ? Color.black : Color.gray;

        MultipleSpritesController controller = Image.GetComponent<MultipleSpritesController>();
        // Index 1 is used for completed achievements and 0 for the rest.
        controller.ForceCurrentsprite(isCompleted ? 1 : 0);
    }
}
