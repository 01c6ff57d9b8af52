using System.Collections.Generic;
using UnityEngine;





public class Pool
{
    #region Public Variables
    public int Id;
    // Water tiles of this pool, indexed [x, y] on the level grid (null where there is no water)
    public TiledItem[,] Water;
    // Pool objects (PoolObject), lines and corners
    public List<TiledItem> Items;
    public List<Character> Characters;
    public List<BaseItem> Decos;
    public Vector2 CameraPos;
    public float CameraZoomLevel;
    #endregion //Public Variables

    #region Constructors
    public Pool(int id, int levelWidth, int levelHeight)
    {
        Id = id;
        Water = new TiledItem[levelWidth, levelHeight];
        Items = new List<TiledItem>();
        Characters = new List<Character>();
        Decos = new List<BaseItem>();
    }
    #endregion //Constructors
}
