/*
 * Abstract base that holds an event point's interaction list for its concrete action handlers.
 */
using System.Collections.Generic;

public abstract class BaseAction
{
	protected List<InterInfo> interInfos;
	public abstract bool Action(EventPoint eventPoint);
    public BaseAction(List<InterInfo> info)
    {
		interInfos = info;

	}
}
