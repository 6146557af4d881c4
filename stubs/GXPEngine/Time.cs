// Stand-in for the GXPEngine game engine: time and input, fed by the loop and the window (or by a
// test through the same public calls).
using System.Collections.Generic;
using Red;

namespace GXPEngine {
	public static class Time {
		public static float deltaTimeSecond { get; internal set; }
		public static int ticks { get; internal set; }
	}

	public static class Key {
		public const int Q = 'Q';
	}

	public static class Input {
		private static readonly HashSet<int> held = new HashSet<int>();
		private static readonly HashSet<int> down = new HashSet<int>();
		private static readonly HashSet<int> buttonsHeld = new HashSet<int>();
		private static readonly HashSet<int> buttonsDown = new HashSet<int>();

		public static float mouseX { get; private set; }
		public static float mouseY { get; private set; }
		public static Vector2 mouse => new Vector2(mouseX, mouseY);

		public static bool GetKey(int key) => held.Contains(key);
		public static bool GetKeyDown(int key) => down.Contains(key);
		public static bool GetMouseButton(int button) => buttonsHeld.Contains(button);
		public static bool GetMouseButtonDown(int button) => buttonsDown.Contains(button);

		public static void PressKey(int key) {
			if (held.Add(key)) down.Add(key);
		}

		public static void ReleaseKey(int key) {
			held.Remove(key);
		}

		public static void MoveMouse(float x, float y) {
			mouseX = x;
			mouseY = y;
		}

		public static void PressMouseButton(int button) {
			if (buttonsHeld.Add(button)) buttonsDown.Add(button);
		}

		public static void ReleaseMouseButton(int button) {
			buttonsHeld.Remove(button);
		}

		/// <summary>Ends a frame: what went down in it is no longer new.</summary>
		internal static void EndFrame() {
			down.Clear();
			buttonsDown.Clear();
		}
	}
}
