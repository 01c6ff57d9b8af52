/*
 * Represents a character on the tile grid: turn skips, threat level, move counts, whether it can
 * receive molus effects, and visual offsets. The gameplay values are nullable so the Load methods
 * can either overwrite them with defaults or, with preserveExistingValues, fill only those never
 * set. The copy constructor clones all of these on top of the copied TiledItem.
 */
using UnityEngine;





public class Character : TiledItem
{
    #region Internal Functions
    public Character()
    {

    }

    public Character(TiledItem tiledItem)
        :base (tiledItem)
    {
    }

    /// <summary>
    /// Copies through the public getters, so the original's SkipXTurns and ThreatLevel must already
    /// be set, since those getters read Value and throw when null. An unset CanReceiveMolus or
    /// NbMovesPerTurn is copied as false or 0, which counts as set in the copy.
    /// </summary>
    public Character(Character original)
        : this((TiledItem)original)
    {
        _skipXTurns = original.SkipXTurns;
        _threatLevel = original.ThreatLevel;
        _canReceiveMolus = original.CanReceiveMolus;
        SkipXTurnsMolusEffectOffset = original.SkipXTurnsMolusEffectOffset;

        NbCompletedMoves = original.NbCompletedMoves;
        _nbMovesPerTurn = original.NbMovesPerTurn;


        _visualPositionOffset = original.VisualPositionOffset;
        _visualScaleOffset = original.VisualScaleOffset;
        _visualSortingOrderOffset = original.VisualSortingOrderOffset;
    }

    /// <summary>
    /// Reading before LoadCharacterValues or an assignment throws, because the nullable backing
    /// field has no value yet.
    /// </summary>
    public int SkipXTurns
    {
        get { return _skipXTurns.Value; }
        set { _skipXTurns = value; }
    }

    public int ThreatLevel
    {
        get { return _threatLevel.Value; }
        set { _threatLevel = value; }
    }

    /// <summary>
    /// Reads as false while unset, but the backing field stays null, so a preserving load can still
    /// fill it.
    /// </summary>
    public bool CanReceiveMolus
    {
        get { return _canReceiveMolus.HasValue ? _canReceiveMolus.Value : false; }
        set { _canReceiveMolus = value; }
    }
    public int SkipXTurnsMolusEffectOffset { get; set; }

    public int NbCompletedMoves { get; set; }
    public int NbMovesPerTurn
    {
        get { return _nbMovesPerTurn.HasValue ? _nbMovesPerTurn.Value : 0; }
        set { _nbMovesPerTurn = value; }
    }

    public Vector3 VisualPositionOffset
    {
        get { return _visualPositionOffset; }
        set { _visualPositionOffset = value; }
    }

    public Vector3 VisualScaleOffset
    {
        get { return _visualScaleOffset; }
        set { _visualScaleOffset = value; }
    }
        
    public int VisualSortingOrderOffset
    {
        get { return _visualSortingOrderOffset; }
        set { _visualSortingOrderOffset = value; }
    }

    /// <summary>
    /// With preserveExistingValues false both values are overwritten; with true only null ones take
    /// the defaults, so a loaded threat level of 2 survives a default of 1.
    /// </summary>
    public void LoadCharacterValues(int skipXTurnsByDefault, int threatLevelByDefault, bool preserveExistingValues = false)
    {
        if (!preserveExistingValues || !_skipXTurns.HasValue)
        {
            _skipXTurns = skipXTurnsByDefault;
        }
        if (!preserveExistingValues || !_threatLevel.HasValue)
        {
            _threatLevel = threatLevelByDefault;
        }
    }

    /// <summary>
    /// NbCompletedMoves is overwritten whatever preserveExistingValues says.
    /// </summary>
    public void LoadMovingValues(int nbMovePerTurnByDefault, int nbCompletedMove, bool preserveExistingValues = false)
    {
        if (!preserveExistingValues || !_nbMovesPerTurn.HasValue)
        {
            _nbMovesPerTurn = nbMovePerTurnByDefault;
        }
        NbCompletedMoves = nbCompletedMove;
    }

    public void LoadMolusEffectReceiverValues(bool canReceiveMolusByDefault, bool preserveExistingValues = false)
    {
        if (!preserveExistingValues || !_canReceiveMolus.HasValue)
        {
            _canReceiveMolus = canReceiveMolusByDefault;
        }
    }
    #endregion //Internal Functions

    #region Privates

    int? _skipXTurns;
    int? _threatLevel;
    bool? _canReceiveMolus;

    int? _nbMovesPerTurn;

    public Vector3 _visualPositionOffset;
    public Vector3 _visualScaleOffset;
    public int _visualSortingOrderOffset;

    #endregion //Privates
}
