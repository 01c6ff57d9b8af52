/*
 * Asset listing chapter and level pairs; Contains reports whether a given pair appears in the
 * list.
 */
using System;
using System.Linq;
using UnityEngine;

[Serializable]
public class DemoLevel
{
    public int ChapterNumber;
    public int LevelNumber;
}

[Serializable]
public class DemoLevelsSO : ScriptableObject
{
    public DemoLevel[] DemoLevels;

    /// <summary>
    /// Returns true when one or more entries match both numbers, so duplicate entries do not change
    /// the result.
    /// </summary>
    public bool Contains(int chapterNumber, int levelNumber)
    {
        int nbOccurrences = DemoLevels.Where(z => z.ChapterNumber == chapterNumber && z.LevelNumber == levelNumber).Count();
        return nbOccurrences > 0;
    }
}
