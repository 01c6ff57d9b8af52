/*
 * Base for timed effects placed on a character. Setup stores the receiver and copies LastForXTurns
 * from the molus template. Apply starts the countdown, and CountDownFromRemainingTurns is called
 * once per receiver turn to lower it. If the effect is applied during the receiver's own turn, the
 * first countdown only clears a flag, so that turn is not counted. A move-count change requested
 * in that same turn is held back and pushed at the next countdown. Withdraw resets the receiver's
 * skip-turn offset to 0.
 */
using System;
using UnityEngine;

[DisallowMultipleComponent]
public abstract class AbstractMolusEffectBaseBehaviour : MonoBehaviour
{
    /// <summary>
    /// True when Apply ran while the receiver was moving; the next countdown clears it instead of
    /// decrementing.
    /// </summary>
    protected bool HasEffectJustAppliedWithinReceiverTurn { get; private set; }

    [HideInInspector, SerializeField]
    private CharacterBaseController _receiver;
    protected IMolusEffectReceiverRestricted Receiver { get { return _receiver; } }

    [Tooltip("Nb of turns effect will last, -1 for permanent")]
    public int LastForXTurns = 1;
    [HideInInspector, SerializeField]
    private int _lastForXRemainingTurns = 0;
    public int LastForXRemainingTurns
    {
        get { return _lastForXRemainingTurns; }
        private set
        {
            _lastForXRemainingTurns = value;
            RaiseOnLastForXTurnsChangedEvent(_lastForXRemainingTurns);
        }
    }

    /// <summary>
    /// Subclasses set this to skip exactly one decrement; the next countdown that would decrement
    /// consumes it and resets it.
    /// </summary>
    protected bool DoNotCountDownNextTurnFromRemainingTurns { set; private get; }

    /// <summary>
    /// -1 means nothing is pending; otherwise it holds a move count deferred by
    /// UpdateReceiverNbMovesPerTurn until the next countdown.
    /// </summary>
    private int _storeNbMovesPerTurnUntilTurnEnded = -1;

    public event EventHandler OnLastForXTurnsChangedEvent;
    private void RaiseOnLastForXTurnsChangedEvent(int lastForXTurns)
    {
        if (OnLastForXTurnsChangedEvent != null)
        {
            OnLastForXTurnsChangedEvent(this, new IntEventArgs(lastForXTurns));
        }
    }

    protected virtual void OnDestroy()
    {
        _receiver = null;
    }

    void Start()
    {
        CheckRulesConsistency();
    }

    protected virtual void CheckRulesConsistency()
    {
        // Accepts 1 or more, or exactly -1 for permanent; 0 and other negatives throw when Start
        // runs.
        if (LastForXTurns < 1 && LastForXTurns != -1)
        {
            throw new Exception("RULE CONSISTENCY VIOLATION : A MolusEffectBehaviour cannot last less than 1 turn (or use -1 for infinite). Incriminated :" + gameObject.name);
        }
    }

    protected virtual void SetupPropertiesFromMolus(MolusBaseBehaviour molus)
    {
        LastForXTurns = molus.MolusEffectBehaviour.LastForXTurns;
    }

    public virtual void Setup(CharacterBaseController receiver, MolusBaseBehaviour molus)
    {
        _receiver = receiver;
        SetupPropertiesFromMolus(molus);
    }

    public virtual void Apply(bool receiverIsMoving, GameView gameView)
    {
        HasEffectJustAppliedWithinReceiverTurn = receiverIsMoving;
        LastForXRemainingTurns = LastForXTurns;
    }

    public virtual void Withdraw()
    {
        _receiver.UpdateSkipXTurnsMolusEffectOffset(0);
    }

    public virtual void CountDownFromRemainingTurns()
    {
        // Flushes the deferred move count first, so the change made during the apply turn takes
        // effect from the following turn.
        if (_storeNbMovesPerTurnUntilTurnEnded != -1)
        {
            _receiver.UpdateNbMovesPerTurn(_storeNbMovesPerTurnUntilTurnEnded);
            _storeNbMovesPerTurnUntilTurnEnded = -1;
        }

        if (HasEffectJustAppliedWithinReceiverTurn)
        {
            HasEffectJustAppliedWithinReceiverTurn = false;
        }
        else if (LastForXRemainingTurns != -1)
        {
            if (DoNotCountDownNextTurnFromRemainingTurns)
            {
                DoNotCountDownNextTurnFromRemainingTurns = false;
            }
            else
            {
                LastForXRemainingTurns--;
            }

            // Clamps at 0, so a countdown from 0 yields 0 and not -1, which would read as
            // permanent.
            if (LastForXRemainingTurns <= 0)
            {
                LastForXRemainingTurns = 0;
            }
        }
    }

    protected void UpdateReceiverNbMovesPerTurn(int nbMovesPerTurn, bool forceImmediateUpdateWithinTurn = false)
    {
        if (HasEffectJustAppliedWithinReceiverTurn && !forceImmediateUpdateWithinTurn)
        {
            _storeNbMovesPerTurnUntilTurnEnded = nbMovesPerTurn;
        }
        else
        {
            _receiver.UpdateNbMovesPerTurn(nbMovesPerTurn);
        }
    }

    protected void UpdateReceiverSkipXTurns(int nbTurnsToSkip)
    {
        if (nbTurnsToSkip > 0)
        {
            // The effect landed during the receiver's turn, so the receiver is flagged to skip one
            // countdown of its skip offset.
            if(HasEffectJustAppliedWithinReceiverTurn)
            {
                _receiver.DoNotCountDownNextTurnFromSkipXTurnsMolusOffset = true;
            }
            _receiver.UpdateSkipXTurnsMolusEffectOffset(nbTurnsToSkip);
        }
        else if(nbTurnsToSkip == -1)
        {
            _receiver.ForceSkipTurnsForever();
            LastForXRemainingTurns = -1;
        }
        else
        {
            throw new Exception("RULE CONSISTENCY VIOLATION : a molus effect cannot set the receiver nbTurnsToSkip to 0 or a negative value");
        }
    }
}
