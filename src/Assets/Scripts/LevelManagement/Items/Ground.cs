/*
 * A tiled item tagged with a ground type; building one from a TiledItem alone gives RaisedGround,
 * while the other constructor takes the type explicitly.
 */
using UnityEngine;





public class Ground : TiledItem
{
    #region Variables
    public GroundTypeEnum GroundType;
    #endregion //Variables

    #region Constructors
    public Ground(TiledItem tiledItem) : this(GroundTypeEnum.RaisedGround, tiledItem)
    {
    }

    public Ground(GroundTypeEnum groundType, TiledItem tiledItem)
        : base(tiledItem)
    {
        GroundType = groundType;
    }
    #endregion //Constructors
}
