// Stands in for UnityEngine.Event and EventType: what happened in the frame of the current OnGUI pass.
namespace UnityEngine
{
	public enum EventType { MouseDown = 0, MouseUp = 1, KeyDown = 4, ScrollWheel = 6, Repaint = 7 }

	public class Event
	{
		internal static readonly Event pass = new Event();
		public static Event current => pass;

		// GUI coordinates (y from the top), inside the current scroll view.
		public Vector2 mousePosition => GUI.MouseLocal;
		public int button { get; internal set; }
		public KeyCode keyCode { get; internal set; }
		public EventType type { get; internal set; } = EventType.Repaint;
	}
}
