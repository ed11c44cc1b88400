/*
 * MonoBehaviours that EventerBus calls with each event fired for their types.
 */
using UnityEngine;

public abstract class EventerHandler : MonoBehaviour {

	public abstract void HandleEventer(Eventer eventer);
}
