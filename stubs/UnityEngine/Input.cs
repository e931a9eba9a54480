// Stands in for UnityEngine.Input: keys, mouse buttons, mouse position and axes, fed through Host.
using System;
using System.Collections.Generic;

namespace UnityEngine
{
	public static class Input
	{
		static readonly HashSet<KeyCode> held = new HashSet<KeyCode>(), down = new HashSet<KeyCode>(), up = new HashSet<KeyCode>();
		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		// Host input waiting for a frame; an action returns false to wait for the next one (a key or
		// button changes at most once a frame, a mouse move waits after a button change).
		static readonly List<Func<bool>> pending = new List<Func<bool>>();
		static Vector3 pos;
		static bool buttonChanged;
		// This frame's events as the GUI sees them (ResetInputAxes does not clear these).
		internal static readonly List<KeyCode> keysDown = new List<KeyCode>();
		internal static string typed = "";
		internal static float wheel;

		public static Vector3 mousePosition => pos;
		public static bool GetKey(KeyCode key) => held.Contains(key);
		public static bool GetKeyDown(KeyCode key) => down.Contains(key);
		public static bool GetKeyUp(KeyCode key) => up.Contains(key);
		public static bool GetMouseButton(int button) => GetKey(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonDown(int button) => GetKeyDown(KeyCode.Mouse0 + button);
		public static bool GetMouseButtonUp(int button) => GetKeyUp(KeyCode.Mouse0 + button);
		public static float GetAxis(string axisName) => axes.TryGetValue(axisName, out float v) ? v : 0f;

		public static void ResetInputAxes()
		{
			down.Clear();
			up.Clear();
			axes.Clear();
		}

		internal static void QueueKey(KeyCode key, bool isDown) => pending.Add(() =>
		{
			if (down.Contains(key) || up.Contains(key)) return false;
			if (held.Contains(key) == isDown) return true;
			if (isDown)
			{
				held.Add(key);
				down.Add(key);
				if (key < KeyCode.Mouse0) keysDown.Add(key);
				if (key == KeyCode.Backspace) typed += "\b";
			}
			else
			{
				held.Remove(key);
				up.Add(key);
			}
			buttonChanged |= key >= KeyCode.Mouse0 && key <= KeyCode.Mouse6;
			return true;
		});

		internal static void QueueMove(float x, float y) => pending.Add(() =>
		{
			if (buttonChanged) return false;
			pos = new Vector3(x, y, 0);
			return true;
		});

		internal static void QueueAxis(string axis, float value) => pending.Add(() =>
		{
			axes[axis] = GetAxis(axis) + value;
			if (axis == "Mouse ScrollWheel") wheel += value;
			return true;
		});

		internal static void QueueType(string text) => pending.Add(() => { typed += text; return true; });

		internal static void BeginFrame()
		{
			Vector3 last = pos;
			buttonChanged = false;
			int n = 0;
			while (n < pending.Count && pending[n]()) n++;
			pending.RemoveRange(0, n);
			// Mouse movement between frames also drives the mouse axes.
			axes["Mouse X"] = GetAxis("Mouse X") + (pos.x - last.x) * 0.1f;
			axes["Mouse Y"] = GetAxis("Mouse Y") + (pos.y - last.y) * 0.1f;
		}

		internal static void EndFrame()
		{
			ResetInputAxes();
			keysDown.Clear();
			typed = "";
			wheel = 0;
		}

		internal static void Reset()
		{
			EndFrame();
			held.Clear();
			pending.Clear();
			pos = Vector3.zero;
			Screen.lockCursor = false;
		}
	}
}
