// Stand-in for the FingerGestures plugin: the gesture records that the host fills and sends to
// the scene as OnTap / OnDrag / OnLongPress / OnFingerDown messages.
using UnityEngine;

public static class FingerGestures
{
	public enum SwipeDirection { None, Right, Left, Up, Down }
}

public enum ContinuousGesturePhase { None, Started, Updated, Ended }

public class Gesture
{
	public Vector2 Position { get; set; }
	public GameObject Selection { get; set; }
}

public class TapGesture : Gesture { }

public class LongPressGesture : Gesture { }

public class DragGesture : Gesture
{
	public ContinuousGesturePhase Phase { get; set; }
}

public class FingerDownEvent : Gesture { }
