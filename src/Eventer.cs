/**
 * One event fired on the EventerBus.
 * */
public class Eventer {

	public EventerType Type {
		get;
		private set;
	}

	public Eventer(EventerType type)
	{
		Type = type;
	}
}
