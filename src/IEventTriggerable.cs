/*
 * Exposes an interval in seconds, a list of city events, and a way to save one event.
 */
using System.Collections.Generic;

public interface IEventTriggerable
{
	int IntervalSeconds { get; }
	List<CityEvent> GetEvents ();
	void Save (CityEvent cityEvent);
}
