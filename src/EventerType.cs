/// <summary>
/// The kinds of event a subscriber can register for on EventerBus.
/// </summary>
public enum EventerType {
	SegmentEnded,
	ExplodeBall,
	RequestToExplode
}
