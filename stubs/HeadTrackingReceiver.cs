// Stand-in for the head-tracking device's receiver (HeadTrackingReceiver). Plain version for running the game's scripts
// outside the engine: the host sets whether a device is there and its last event.
public static class HeadTrackingReceiver
{
    public static bool isAvailable;
    public static HeadTrackingEvent lastEvent;
}

public class HeadTrackingEvent
{
    public bool isTracking;
    public float x, y;
}
