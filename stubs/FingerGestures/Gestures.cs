// Stand-in for the touch-gesture library: fingers, gestures and finger events. Plain version for running the game's
// scripts outside the engine.
using UnityEngine;

public static class FingerGestures
{
    public enum SwipeDirection { Right, Left, Up, Down }
}

public enum ContinuousGesturePhase { Started, Updated, Ended }

public class Finger
{
    public int Index { get; internal set; }
}

public class Gesture
{
    public Vector2 Position { get; internal set; }
    public Finger[] Fingers { get; internal set; }
}

public class TapGesture : Gesture { }

public class DragGesture : Gesture
{
    public ContinuousGesturePhase Phase { get; internal set; }
    public Vector2 DeltaMove { get; internal set; }
}

public class SwipeGesture : Gesture
{
    public Vector2 StartPosition { get; internal set; }
    public FingerGestures.SwipeDirection Direction { get; internal set; }
}

public class FingerDownEvent
{
    public Finger Finger { get; internal set; }
    public Vector2 Position { get; internal set; }
}

public class FingerUpEvent
{
    public Finger Finger { get; internal set; }
    public Vector2 Position { get; internal set; }
}
