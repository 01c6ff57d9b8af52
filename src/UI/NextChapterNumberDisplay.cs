/*
 * Shows the number of the chapter after the current one as a Roman numeral, once, when the object
 * wakes.
 */
using UnityEngine;
using UnityEngine.UI;

public class NextChapterNumberDisplay : MonoBehaviour
{
    public Text NextChapterText;

    private void Awake()
    {
        // For current chapter 3, this passes 4 to ToRoman.
        NextChapterText.text = GameDataHelper.ToRoman(UserDataManager.CurrentChapter + 1);
    }
}
