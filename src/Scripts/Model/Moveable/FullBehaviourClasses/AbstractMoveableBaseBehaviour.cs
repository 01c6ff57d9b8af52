/*
 * Base for components that move on the board. It holds the per-turn move count and the tween
 * durations, caches a path-finding component in Awake and runs rule checks in Start. Subclasses
 * supply the IMoveable and a DoWaitMove coroutine, and EndMove ends path finding when a finder was
 * cached.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public abstract class AbstractMoveableBaseBehaviour : MonoBehaviour
{
    [SerializeField]
    public int NbMovesPerTurnByDefault = 1;

    [Header("Move Durations")]
    [Range(0, 1)]
    public float MoveDuration = 0.4f;
    [Range(0, 1)]
    public float Rotate90Duration = 0.3f;
    [Range(0, 1)]
    public float Rotate180Duration = 0.15f;
    [Range(0, 1)]
    public float StayPutDuration = 0.4f;
    [Range(0, 1.5f)]
    public float StayPutBumpScale = 1.1f;
    
    protected PathFindingBaseBehaviour _pathFindingBehaviour;

    public abstract IMoveable Moveable
    {
        get;
    }

    public virtual void Awake()
    {
        _pathFindingBehaviour = gameObject.SafeGetComponent<PathFindingBaseBehaviour>(false);
    }

    public virtual void OnEnable()
    {
    }

    public virtual void OnDestroy()
    {
        _pathFindingBehaviour = null;
    }

    public virtual void Start()
    {
        CheckRulesConsistency();
    }
    protected virtual void CheckRulesConsistency()
    {
    }

    public abstract IEnumerator DoWaitMove(GameView gameView);

    public virtual void EndMove()
    {
        // The path-finding component is optional, so the cached reference can be null here.
        if (_pathFindingBehaviour != null)
        {
            _pathFindingBehaviour.EndPathFinding();
        }
    }
}
