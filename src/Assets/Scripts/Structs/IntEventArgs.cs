/*
 * Event data holding a single integer, set at construction.
 */
using System;

internal class IntEventArgs : EventArgs {
    public int Value;

    public IntEventArgs(int value) {
        Value = value;
    }
}
