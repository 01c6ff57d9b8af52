public class Portal : TiledItem
{
    #region Public Variables
    public int PortalId;
    // Id of the portal it leads to; 0 for a ladder (swimming out ends the level)
    public int DestinationId;
    public int PoolId;
    #endregion //Public Variables

    #region Constructors
    public Portal(TiledItem tiledItem, int portalId, int destinationId, int poolId)
        : base(tiledItem)
    {
        PortalId = portalId;
        DestinationId = destinationId;
        PoolId = poolId;
    }
    #endregion //Constructors
}
