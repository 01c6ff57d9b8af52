/// <summary>
/// A TiledItem that moves: it counts its completed moves and its moves per turn, the latter unset
/// and read as 0 until it is assigned, copied or loaded.
/// </summary>
public class PoolObject : TiledItem
{
    #region Internal Functions
    public PoolObject(TiledItem tiledItem)
        : base(tiledItem)
    {
    }

    public PoolObject(PoolObject original)
        : this((TiledItem)original)
    {
        NbCompletedMoves = original.NbCompletedMoves;
        _nbMovesPerTurn = original._nbMovesPerTurn;
    }

    public int NbCompletedMoves { get; set; }
    public int NbMovesPerTurn
    {
        get { return _nbMovesPerTurn.HasValue ? _nbMovesPerTurn.Value : 0; }
        set { _nbMovesPerTurn = value; }
    }

    public void LoadMovingValues(int nbMovePerTurnByDefault, int nbCompletedMove, bool preserveExistingValues = false)
    {
        // preserveExistingValues keeps a moves per turn that is already set, as from a copy; when
        // it is unset, the default is taken either way, while NbCompletedMoves is always
        // overwritten.
        if (!preserveExistingValues || !_nbMovesPerTurn.HasValue)
        {
            _nbMovesPerTurn = nbMovePerTurnByDefault;
        }
        NbCompletedMoves = nbCompletedMove;
    }
    #endregion //Internal Functions

    #region Privates
    int? _nbMovesPerTurn;
    #endregion //Privates
}
