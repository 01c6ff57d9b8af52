/*
 * Describes one level: chapter and number, grid size, inventory slots, per-cell grounds,
 * decorations, portals, pools, hero, initial camera and goals. The constructor sizes the ground
 * grid to Width by Height and creates empty lists, leaving grid cells and Hero null until filled.
 * The other members look up pools by id, derive a hash and a label from chapter and number, and
 * format the goals for logging.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using System;





public class Level
{
    #region Exposed Variables

    public int Number;
    public int Chapter;

    public int Width;
    public int Height;

    public int TMXVersionNumber;

    public int NbInventorySlots;

    public List<Pool> Pools
    {
        get;
        private set;
    }

    public Ground[,] Grounds;
    public List<BaseItem> Decos;
    public List<Portal> Portals;

    public Character Hero;

    public Vector3 CameraInitialPos;
    public float CameraInitialZoomLevel;

    public List<AimedGoal> Goals;
    #endregion //Exposed Variables

    #region Constructors
    public Level(int chapter, int number, int width, int height, int nbInventorySlots)
    {
        Number = number;
        Chapter = chapter;
        Width = width;
        Height = height;
        NbInventorySlots = nbInventorySlots;
        // The first index runs over Width and the second over Height; every cell starts null.
        Grounds = new Ground[Width, Height];
        Decos = new List<BaseItem>();
        Portals = new List<Portal>();
        Pools = new List<Pool>();
        Goals = new List<AimedGoal>();
    }
    #endregion //Constructors

    /// <summary>
    /// Returns null when no pool has the id, and throws when two pools share it, since
    /// SingleOrDefault accepts at most one match.
    /// </summary>
    public Pool GetPool(int poolId)
    {
        return Pools.SingleOrDefault(p => p.Id == poolId);
    }

    /// <summary>
    /// Chapter 3, level 12 gives 3012; values stay distinct between levels only while Number is
    /// below 1000.
    /// </summary>
    public override int GetHashCode()
    {
        // Equals is not overridden, so this hash does not make two Level objects compare equal.
        return (Chapter * 1000) + Number;
    }
    
    public override string ToString()
    {
        // Chapter 3, level 12 prints as 3-12.
        return string.Format("{0}-{1}", Chapter, Number);
    }
    /// <summary>
    /// Each goal becomes "Goal at index i: INDEX=…, UID=…" in bold tags, then its aim sprite names
    /// in quotes joined by " + ", with " / " between goals. A null goal adds nothing and a null
    /// Goals list gives an empty string.
    /// </summary>
    public string LogGoals()
    {
        string goalsStr = string.Empty;
        if (Goals != null)
        {
            int goalCount = Goals.Count;
            for (int i = 0; i < goalCount; ++i)
            {
                AimedGoal goal = Goals[i];
                if (goal != null)
                {
                    goalsStr += "<b>" + "Goal at index " + i + ": INDEX=";
                    goalsStr += goal.Index.ToString() +", UID=" + goal.UniqueId.ToString() + "</b> ";
                    if (goal.Aims != null)
                    {
                        for (int i2 = 0; i2 < goal.Aims.Count; ++i2)
                        {
                            IAim aim = goal.Aims[i2];
                            goalsStr += "\""+aim.SpriteName+"\"";
                            if (i2 < goal.Aims.Count - 1)
                            {
                                goalsStr += " + ";
                            }
                        }
                    }
                    if (i < goalCount - 1)
                    {
                        goalsStr += " / ";
                    }
                }
            }
        }

        return goalsStr;
    }
}
