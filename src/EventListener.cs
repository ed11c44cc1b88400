/*
 * Relays application lifecycle notifications, which arrive as string messages at the public
 * handler methods, into four static C# events that any script can subscribe to.
 * ApplicationDidBecomeActive splits on its message. Only the exact text
 * "didBecomeActiveFromBackground" raises the after-background event, and any other message raises
 * the plain became-active event. Each handler logs first, then raises its event only when it has
 * subscribers, because invoking a null event would throw.
 */
using UnityEngine;

public class EventListener : MonoBehaviour {

    public static event System.Action ApplicationDidBecomeActiveAfterBackgroundEvent;
    public static event System.Action ApplicationDidEnterBackgroundEvent;
    public static event System.Action ApplicationWillResignActiveEvent;
    public static event System.Action ApplicationDidBecomeActiveEvent;

    // Init application state.
    void Awake() {
        EventListenerInit.InitEventListener();
    }

    // Application handlers:
    public void ApplicationDidBecomeActive(string message) {
        // The comparison is exact and case-sensitive, and a null message would throw here before
        // either event fires.
        if (message.Equals("didBecomeActiveFromBackground")) {
            Debug.LogError("ApplicationDidBecomeActiveAfterBackgroundEvent Fired");
            if (ApplicationDidBecomeActiveAfterBackgroundEvent != null) {
                ApplicationDidBecomeActiveAfterBackgroundEvent();
            }
        } else {
            Debug.LogError("ApplicationDidBecomeActiveEvent Fired");
            if (ApplicationDidBecomeActiveEvent != null) {
                ApplicationDidBecomeActiveEvent();
            }
        }
    }


    public void ApplicationDidEnterBackground(string message) {
        Debug.LogError("ApplicationDidEnterBackgroundEvent Fired");
        if (ApplicationDidEnterBackgroundEvent != null) {
            ApplicationDidEnterBackgroundEvent();
        }
    }

    public void ApplicationWillResignActive(string message) {
        Debug.LogError("ApplicationWillResignActiveEvent Fired");
        if (ApplicationWillResignActiveEvent != null) {
            ApplicationWillResignActiveEvent();
        }
    }
    
}
