// Stand-in for UFPS's vp_Activity: an event-handler activity (running, jumping...) that is started and stopped.
using System;

public class vp_Activity
{
	private readonly Func<bool> getActive;
	private readonly Action<bool> setActive;

	public vp_Activity(Func<bool> getActive, Action<bool> setActive)
	{
		this.getActive = getActive;
		this.setActive = setActive;
	}

	public bool Active
	{
		get { return getActive(); }
		set { setActive(value); }
	}

	public bool TryStart(bool startIfAllowed = true)
	{
		if (startIfAllowed)
			Active = true;
		return true;
	}

	public bool TryStop(bool stopIfAllowed = true)
	{
		if (stopIfAllowed)
			Active = false;
		return true;
	}
}
