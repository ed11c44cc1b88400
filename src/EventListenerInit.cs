/*
 * Holds the static hook that EventListener.Awake calls, and its body is empty.
 */
using UnityEngine;
using GooglePlayGames.OurUtils;

public class EventListenerInit : MonoBehaviour {

    public static void InitEventListener() {
    }
}
