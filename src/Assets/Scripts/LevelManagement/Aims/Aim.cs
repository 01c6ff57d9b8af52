/// <summary>
/// Aims are the per-goal conditions that react to game triggers through UpdateOnTrigger. SwimOutAim
/// never changes. BaseAim holds an index, sprite name, regulation type, target occurrence count and
/// a running triggered count. MoveInputAim counts only move-input triggers. ObjectRegulationAim
/// counts every other trigger whose pool object matches a stored prefab name and sprite name. When
/// the count first equals the target, a Mandatory aim reports HasJustSucceed and any other
/// regulation type reports HasJustFailed. Clone copies the running count along with the settings.
/// </summary>
public class SwimOutAim : IAim
{
    public string SpriteName
    {
        get { return string.Empty; }
    }

    public int Index
    {
        get { return 0; }
    }

    IAim IAim.Clone()
    {
        return new SwimOutAim();
    }

    public AimStatusUpdateOnTriggerEnum UpdateOnTrigger(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject)
    {
        // Nothing to check
        return AimStatusUpdateOnTriggerEnum.NoUpdate;
    }
}

public abstract class BaseAim : IAim
{
    /// <summary>
    /// A new aim always starts with a triggered count of zero.
    /// </summary>
    public BaseAim(int index, string spriteName, AimRegulationTypeEnum regulationType, int occurenceNumber)
    {
        _index = index;
        _spriteName = spriteName;
        _regulationType = regulationType;
        _occurenceNumber = occurenceNumber;
        _triggeredNumber = 0;
    }

    public int Index
    {
        get { return _index; }
    }
    public int OccurenceNumber
    {
        get { return _occurenceNumber; }
    }
    public string SpriteName
    {
        get { return _spriteName; }
    }

    public AimRegulationTypeEnum RegulationType
    {
        get { return _regulationType; }
    }


    /// <summary>
    /// Uses &gt;= rather than ==, so it stays true after extra triggers push the count past the
    /// target; AimedGoal relies on this to test Mandatory aims.
    /// </summary>
    public bool HasReachedOccurenceNumber()
    {
        return _triggeredNumber >= _occurenceNumber;
    }
    
    public abstract IAim Clone();

    public abstract AimStatusUpdateOnTriggerEnum UpdateOnTrigger(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject);

    protected string _spriteName;
    protected int _index;
    protected AimRegulationTypeEnum _regulationType;
    protected int _occurenceNumber;
    protected int _triggeredNumber;
}

public class MoveInputAim : BaseAim
{
    public MoveInputAim(int index, string spriteName, AimRegulationTypeEnum regulationType, int occurenceNumber)
        : base(index, spriteName, regulationType, occurenceNumber)
    {
    }

    /// <summary>
    /// Goes through the public constructor, which resets the count to zero, then restores the count
    /// so the clone keeps its progress.
    /// </summary>
    private MoveInputAim(MoveInputAim original)
        : this(original.Index, original.SpriteName, original.RegulationType, original.OccurenceNumber)
    {
        _triggeredNumber = original._triggeredNumber;
    }


    public override IAim Clone()
    {
        return new MoveInputAim(this);
    }

    public override AimStatusUpdateOnTriggerEnum UpdateOnTrigger(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject)
    {
        if (checkTrigger != AimedGoalCompletionTriggerEnum.NbMoveInputsUpdate)
        {
            // No update in this case (do not update triggered count)
            return AimStatusUpdateOnTriggerEnum.NoUpdate;
        }

        // Update triggered count
        ++_triggeredNumber;

        // Check if target is reached
        if (_triggeredNumber == _occurenceNumber)
        {
            // Equality means the result is reported only once: with a target of 3, the third
            // trigger returns a result and the fourth returns NoUpdate even though the count keeps
            // rising.
            return _regulationType == AimRegulationTypeEnum.Mandatory ? AimStatusUpdateOnTriggerEnum.HasJustSucceed : AimStatusUpdateOnTriggerEnum.HasJustFailed;
        }
        else
        {
            return AimStatusUpdateOnTriggerEnum.NoUpdate;
        }
    }
}

public class ObjectRegulationAim : BaseAim
{
    public ObjectRegulationAim(int index, string spriteName, AimRegulationTypeEnum regulationType, int occurenceNumber, string poolObjectPrefabName, string poolObjectSpriteName)
        : base(index, spriteName, regulationType, occurenceNumber)
    {
        _poolObjectPrefabName = poolObjectPrefabName;
        _poolObjectSpriteName = poolObjectSpriteName;
    }

    /// <summary>
    /// Like MoveInputAim's copy constructor, this copies the settings and then the current
    /// triggered count.
    /// </summary>
    private ObjectRegulationAim(ObjectRegulationAim original)
        : this(original.Index, original.SpriteName, original.RegulationType, original.OccurenceNumber, original._poolObjectPrefabName, original._poolObjectSpriteName)
    {
        _triggeredNumber = original._triggeredNumber;
    }

    public override IAim Clone()
    {
        return new ObjectRegulationAim(this);
    }

    public override AimStatusUpdateOnTriggerEnum UpdateOnTrigger(AimedGoalCompletionTriggerEnum checkTrigger, PoolObjectController poolObject)
    {
        // Every trigger other than a move-input update is treated as a pool object event, so
        // poolObject and its Item and Entity must be non-null here.
        if (checkTrigger == AimedGoalCompletionTriggerEnum.NbMoveInputsUpdate)
        {
            // No update in this case (do not update triggered count)
            return AimStatusUpdateOnTriggerEnum.NoUpdate;
        }

        // Check wanted pool object
        bool poolObjectHasSameType = poolObject.Item.Entity.Prefab.name == _poolObjectPrefabName &&
                                     poolObject.Item.SpriteName == _poolObjectSpriteName;
        // Both the prefab name and the sprite name must match; an object that matches only one of
        // them is ignored and not counted.
        if (poolObjectHasSameType)
        {
            // Update triggered count
            ++_triggeredNumber;

            // Check if target is reached
            if (_triggeredNumber == _occurenceNumber)
            {
                // Same once-only rule as MoveInputAim: e.g. a non-Mandatory aim with a target of 2
                // returns HasJustFailed on the second matching object only.
                return _regulationType == AimRegulationTypeEnum.Mandatory ? AimStatusUpdateOnTriggerEnum.HasJustSucceed : AimStatusUpdateOnTriggerEnum.HasJustFailed;
            }
            else
            {
                return AimStatusUpdateOnTriggerEnum.NoUpdate;
            }
        }

        // Wrong pool object type: No update
        return AimStatusUpdateOnTriggerEnum.NoUpdate;
    }

    private string _poolObjectPrefabName;
    private string _poolObjectSpriteName;
}
