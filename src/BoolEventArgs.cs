/*
 * Event data that carries one bool, such as Firebase's init result.
 */
using System;

public class BoolEventArgs : EventArgs
{
    public bool Value;

    public BoolEventArgs(bool b)
    {
        Value = b;
    }
}
