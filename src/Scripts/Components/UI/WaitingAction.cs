// Input kept while the board is busy, played once the player's turn comes back (GamePage)
public class WaitingAction
{
    #region Public members

    /// <summary>
    /// Tells whether Value is read as a hero move direction or as the index of a molus to activate.
    /// </summary>
    public WaitingActionTypeEnum Type { get; private set; }

    // Direction (as a byte) to move the hero, or index of the molus to activate
    public int Value { get; private set; }

    #endregion



    #region Constructors

    public WaitingAction(WaitingActionTypeEnum type, int value)
    {
        Type = type;
        Value = value;
    }

    #endregion
}
