// Stand-in for the touch-gesture library: recognizers and detectors, scripts that read the engine's touches every frame
// and raise events. Plain version for running the game's scripts outside the engine. Thresholds: a tap moves less than
// 15 px and lasts at most 0.5 s; a drag starts past 8 px; a swipe covers at least 50 px in at most 0.6 s.
using System;
using System.Collections.Generic;
using UnityEngine;

public class GestureRecognizerTS<T> : MonoBehaviour where T : Gesture
{
    public event Action<T> OnGesture;

    // Touches whose Began this recognizer saw: where and when they began.
    internal readonly Dictionary<int, (Vector2 start, float time, Vector2 last, bool active)> tracked = new Dictionary<int, (Vector2, float, Vector2, bool)>();

    protected void Raise(T gesture) => OnGesture?.Invoke(gesture);

    internal static Finger[] FingersOf(Touch t) => new[] { new Finger { Index = t.fingerId } };
}

public class TapRecognizer : GestureRecognizerTS<TapGesture>
{
    private void Update()
    {
        foreach (Touch t in Input.touches)
        {
            if (t.phase == TouchPhase.Began) tracked[t.fingerId] = (t.position, Time.time, t.position, false);
            else if (tracked.TryGetValue(t.fingerId, out var s) && t.phase == TouchPhase.Ended)
            {
                tracked.Remove(t.fingerId);
                if (t.phase == TouchPhase.Ended && Vector2.Distance(t.position, s.start) < 15 && Time.time - s.time <= 0.5f + 1e-4f)
                    Raise(new TapGesture { Position = t.position, Fingers = FingersOf(t) });
            }
        }
    }
}

public class DragRecognizer : GestureRecognizerTS<DragGesture>
{
    private void Update()
    {
        foreach (Touch t in Input.touches)
        {
            if (t.phase == TouchPhase.Began)
            {
                tracked[t.fingerId] = (t.position, Time.time, t.position, false);
                continue;
            }
            if (!tracked.TryGetValue(t.fingerId, out var s)) continue;
            if (t.phase == TouchPhase.Ended)
            {
                tracked.Remove(t.fingerId);
                if (s.active) Raise(new DragGesture { Phase = ContinuousGesturePhase.Ended, Position = s.last, DeltaMove = Vector2.zero, Fingers = FingersOf(t) });
            }
            else if (!s.active && Vector2.Distance(t.position, s.start) > 8)
            {
                tracked[t.fingerId] = (s.start, s.time, t.position, true);
                Raise(new DragGesture { Phase = ContinuousGesturePhase.Started, Position = t.position, DeltaMove = t.position - s.last, Fingers = FingersOf(t) });
            }
            else if (s.active && t.phase == TouchPhase.Moved)
            {
                tracked[t.fingerId] = (s.start, s.time, t.position, true);
                Raise(new DragGesture { Phase = ContinuousGesturePhase.Updated, Position = t.position, DeltaMove = t.position - s.last, Fingers = FingersOf(t) });
            }
        }
    }
}

public class SwipeRecognizer : GestureRecognizerTS<SwipeGesture>
{
    private void Update()
    {
        foreach (Touch t in Input.touches)
        {
            if (t.phase == TouchPhase.Began) tracked[t.fingerId] = (t.position, Time.time, t.position, false);
            else if (tracked.TryGetValue(t.fingerId, out var s) && t.phase == TouchPhase.Ended)
            {
                tracked.Remove(t.fingerId);
                Vector2 d = t.position - s.start;
                if (t.phase != TouchPhase.Ended || d.magnitude < 50 || Time.time - s.time > 0.6f + 1e-4f) continue;
                FingerGestures.SwipeDirection dir = Math.Abs(d.x) > Math.Abs(d.y)
                    ? (d.x > 0 ? FingerGestures.SwipeDirection.Right : FingerGestures.SwipeDirection.Left)
                    : (d.y > 0 ? FingerGestures.SwipeDirection.Up : FingerGestures.SwipeDirection.Down);
                Raise(new SwipeGesture { StartPosition = s.start, Position = t.position, Direction = dir, Fingers = FingersOf(t) });
            }
        }
    }
}

public class FingerDownDetector : MonoBehaviour
{
    public event Action<FingerDownEvent> OnFingerDown;

    private void Update()
    {
        foreach (Touch t in Input.touches)
            if (t.phase == TouchPhase.Began)
                OnFingerDown?.Invoke(new FingerDownEvent { Finger = new Finger { Index = t.fingerId }, Position = t.position });
    }
}

public class FingerUpDetector : MonoBehaviour
{
    public event Action<FingerUpEvent> OnFingerUp;
    private readonly HashSet<int> seen = new HashSet<int>();

    private void Update()
    {
        foreach (Touch t in Input.touches)
        {
            if (t.phase == TouchPhase.Began) seen.Add(t.fingerId);
            else if (t.phase == TouchPhase.Ended && seen.Remove(t.fingerId))
                OnFingerUp?.Invoke(new FingerUpEvent { Finger = new Finger { Index = t.fingerId }, Position = t.position });
        }
    }
}
