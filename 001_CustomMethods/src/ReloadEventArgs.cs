/*
 * Event arguments that carry one object, which GetObject returns exactly as passed to the
 * constructor.
 */
using System;

public class ReloadEventArgs : EventArgs {
    private Object obj;
	
	public ReloadEventArgs(Object obj)
	{
	    this.obj = obj;
	}
	
	public Object GetObject()
	{
	    return obj;
	}
}
