// Stand-in for EasyTouch (Hedgehog Team): the Gesture record and EasyTouch's static gesture
// events that the cameras subscribe to. There is no touch screen; the host turns its typed input
// into gestures and raises them with EasyTouch.Raise. Written from the calls in src/.
using UnityEngine;

public class Gesture
{
	public Vector2 position;
	public Vector2 startPosition;
	public float deltaPinch;
	public int touchCount = 1;
}

public class EasyTouch : MonoBehaviour
{
	public delegate void GestureHandler(Gesture gesture);

	public enum EventType { On_TouchStart, On_TouchUp, On_SimpleTap, On_LongTapStart, On_LongTap, On_SwipeStart, On_Swipe, On_SwipeEnd, On_PinchIn, On_PinchOut }

	public static EasyTouch instance;
	public bool enabledNGuiMode;

	public static event GestureHandler On_TouchStart, On_TouchUp, On_SimpleTap, On_LongTapStart, On_LongTap, On_SwipeStart, On_Swipe, On_SwipeEnd, On_PinchIn, On_PinchOut;

	void Awake()
	{
		instance = this;
	}

	void OnDestroy()
	{
		if (instance == this) instance = null;
	}

	// Delivers one gesture to the subscribers of the event (the host's input hook).
	public static void Raise(EventType type, Gesture gesture)
	{
		GestureHandler handler = null;
		switch (type) {
		case EventType.On_TouchStart: handler = On_TouchStart; break;
		case EventType.On_TouchUp: handler = On_TouchUp; break;
		case EventType.On_SimpleTap: handler = On_SimpleTap; break;
		case EventType.On_LongTapStart: handler = On_LongTapStart; break;
		case EventType.On_LongTap: handler = On_LongTap; break;
		case EventType.On_SwipeStart: handler = On_SwipeStart; break;
		case EventType.On_Swipe: handler = On_Swipe; break;
		case EventType.On_SwipeEnd: handler = On_SwipeEnd; break;
		case EventType.On_PinchIn: handler = On_PinchIn; break;
		case EventType.On_PinchOut: handler = On_PinchOut; break;
		}
		if (handler != null) handler(gesture);
	}
}
