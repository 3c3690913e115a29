// Stand-in for UFPS's vp_Value: an event-handler value, read through its Get delegate and written through its Set delegate.
using System;

public class vp_Value<V>
{
	public Func<V> Get;
	public Action<V> Set;

	public vp_Value(Func<V> get, Action<V> set)
	{
		Get = get;
		Set = set;
	}
}
