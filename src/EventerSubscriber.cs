/**
 * A subscription to the EventerBus: which types reach which handler.
 * Id is unique and is used to remove the subscription.
 * */
public class EventerSubscriber {

	private static int lastId = 0;

	public EventerType[] EventerTypes {
		get;
		set;
	}

	public EventerHandler Handler {
		get;
		set;
	}

	public int Id {
		get;
		private set;
	}

	public EventerSubscriber()
	{
		Id = ++lastId;
	}
}
