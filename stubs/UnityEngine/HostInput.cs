// Stands in for the host's input and GUI side (the input and GUI part of Host, which the start program drives).
using System.Collections.Generic;

namespace UnityEngine
{
	public static partial class Host
	{
		public static void SetScreen(int width, int height)
		{
			Screen.width = width;
			Screen.height = height;
		}
		public static void MoveMouse(float x, float y) => Input.QueueMove(x, y);
		public static void SetMouseButton(int button, bool down) => Input.QueueKey(KeyCode.Mouse0 + button, down);
		public static void SetKey(KeyCode key, bool down) => Input.QueueKey(key, down);
		public static void AddAxis(string axis, float value) => Input.QueueAxis(axis, value);
		public static void Type(string text) => Input.QueueType(text);
		public static IReadOnlyList<GUIControl> Controls => GUI.lastPass;
	}

	// One control of an OnGUI pass: Rect in GUI coordinates (y from the top) after scroll-view offsets.
	public class GUIControl
	{
		public string Kind;
		public Rect Rect;
		public string Text;
		public string State;
		internal int Order; // its place among the pass's controls of its kind
	}
}
