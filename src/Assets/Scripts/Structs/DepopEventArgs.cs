/*
 * Event data carrying a PoolObjectDepopTypeEnum value, set at construction.
 */
using System;
using UnityEngine;

public class DepopEventArgs : EventArgs
{
    public PoolObjectDepopTypeEnum DepopType;

    public DepopEventArgs(PoolObjectDepopTypeEnum depopType)
    {
        DepopType = depopType;
    }
}
