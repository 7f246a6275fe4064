// Stand-in of the CN Controls joystick asset: the static input API the game's scripts read, fed by virtual input that the host or a test sets.
using System.Collections.Generic;
using UnityEngine;

namespace CnControls
{
	public static class CnInputManager
	{
		class Button { public bool pressed, seen; public int frame = -1; }

		static readonly Dictionary<string, float> axes = new Dictionary<string, float>();
		static readonly Dictionary<string, Button> buttons = new Dictionary<string, Button>();

		// Host-facing: the virtual joystick and buttons.
		public static void SetAxis(string name, float value) { axes[name] = value; }
		public static void SetButton(string name, bool pressed) { Get(name).pressed = pressed; }

		public static float GetAxis(string axisName) { return axes.TryGetValue(axisName, out var v) ? v : 0f; }
		public static bool GetButton(string buttonName) { return Observe(buttonName).pressed; }
		public static bool GetButtonDown(string buttonName) { var b = Observe(buttonName); return b.seen && b.frame == Time.frameCount; }
		public static bool GetButtonUp(string buttonName) { var b = Observe(buttonName); return !b.seen && b.frame == Time.frameCount; }

		static Button Get(string name)
		{
			if (!buttons.TryGetValue(name, out var b)) buttons[name] = b = new Button();
			return b;
		}

		// A change of a button counts for the frame in which it is first read (a change the host makes between frames belongs to the next frame).
		static Button Observe(string name)
		{
			var b = Get(name);
			if (b.pressed != b.seen) { b.seen = b.pressed; b.frame = Time.frameCount; }
			return b;
		}
	}
}
