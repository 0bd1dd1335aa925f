// Stand-in for the head-tracking device's receiver: head positions are fed by the host (the input script's `head X Y`). Written from this project's callers.
public static class HeadTrackingReceiver
{
	public class HeadTrackingEvent
	{
		public bool isTracking;
		public float x;
		public float y;
	}

	// Set by the host before the scene loads to have a tracking device (HeadTracker disables itself in Start without one); Feed sets it too.
	public static bool isAvailable;
	public static HeadTrackingEvent lastEvent;

	public static void Feed(float _x, float _y)
	{
		isAvailable = true;
		lastEvent = new HeadTrackingEvent { isTracking = true, x = _x, y = _y };
	}
}
