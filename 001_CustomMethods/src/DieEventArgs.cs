/*
 * Event arguments that carry one object, which GetObject returns as given.
 */
using System;

public class DieEventArgs : EventArgs
{
    private object obj;

    public DieEventArgs(object obj)
    {
        this.obj = obj;
    }

    public object GetObject()
    {
        return obj;
    }


}
