/*
 * A lazily created singleton maps each event type to its subscribers, and FireEventer calls
 * HandleEventer on each subscriber of the event's type whose handler is not null.
 */
using System.Collections.Generic;

/**
 * Delivers a fired event to every handler subscribed to its type.
 * */
public class EventerBus {

	private static EventerBus instance;

	private Dictionary<EventerType, List<EventerSubscriber>> subscribers = new Dictionary<EventerType, List<EventerSubscriber>>();

	public static EventerBus Instance {
		get {
			if (instance == null) {
				instance = new EventerBus ();
			}
			return instance;
		}
	}

	public void AddSubscriber(EventerSubscriber subscriber)
	{
		foreach (EventerType type in subscriber.EventerTypes) {
			if (!subscribers.ContainsKey(type)) {
				subscribers[type] = new List<EventerSubscriber>();
			}
			// A subscriber added twice receives each event twice.
			subscribers[type].Add(subscriber);
		}
	}

	/// <summary>
	/// Removes by Id under one type only, so a subscriber listed under other types still receives
	/// those.
	/// </summary>
	public void RemoveSubscriber(EventerType type, int id)
	{
		if (subscribers.ContainsKey(type)) {
			subscribers[type].RemoveAll(s => s.Id == id);
		}
	}

	public void FireEventer(Eventer eventer)
	{
		if (!subscribers.ContainsKey(eventer.Type)) {
			return;
		}
		// handlers of destroyed objects are passed over
		foreach (EventerSubscriber subscriber in new List<EventerSubscriber>(subscribers[eventer.Type])) {
			if (subscriber.Handler != null) {
				subscriber.Handler.HandleEventer(eventer);
			}
		}
	}
}
