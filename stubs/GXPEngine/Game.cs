// Stand-in for the GXPEngine game engine: the game with its loop (60 ticks a second), drawn with
// System.Drawing into one Windows Forms window. RunFrame runs one frame without a window, for the
// loop and for tests alike.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Drawing2D;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using GXPEngine.Core;
using GXPEngine.IGameObject;
using Red;

namespace GXPEngine {
	public class Game : GameObject {
		private static readonly Dictionary<Type, MethodInfo> updates = new Dictionary<Type, MethodInfo>();

		private readonly List<object> objects = new List<object>();
		private readonly HashSet<object> added = new HashSet<object>();
		private List<KeyValuePair<int, Action>> later = new List<KeyValuePair<int, Action>>();

		public new static Game game { get; private set; }

		public int width { get; }
		public int height { get; }
		public float centerX => width / 2f;
		public float centerY => height / 2f;
		public Vector2 center => new Vector2(centerX, centerY);

		/// <summary>The last frame drawn.</summary>
		public Bitmap frame { get; }

		public event Action OnAfterDraw;
		public event Action OnceAfterDraw;

		public Game(int width, int height, bool fullScreen, bool vSync) {
			this.width = width;
			this.height = height;
			frame = new Bitmap(width, height);
			game = this;
			Time.ticks = 0;
			Time.deltaTimeSecond = 1f / UnitExtensions.TICKS_PER_SECOND;
		}

		public virtual void Add(params object[] gameObjects) {
			foreach (object o in gameObjects) {
				if (o != null && added.Add(o)) objects.Add(o);
			}
		}

		public virtual void Remove(params object[] gameObjects) {
			foreach (object o in gameObjects) {
				if (o != null && added.Remove(o)) objects.Remove(o);
			}
		}

		public List<object> GetGameObjects() => new List<object>(objects);

		/// <summary>Destroys everything that was added.</summary>
		public void Clear() {
			foreach (object o in objects.ToArray()) {
				(o as IDestroyable)?.Destroy();
				Remove(o);
			}
		}

		public void ExecuteLater(Duration delay, Action action) {
			int due = Time.ticks + (int)Math.Round(delay[Unit.TICK]);
			later.Add(new KeyValuePair<int, Action>(due, action));
		}

		public virtual void Update() { }

		/// <summary>One frame of the loop: tick, update, due actions, render, then the after-draw events.</summary>
		public void RunFrame() {
			Time.ticks++;
			// Each frame counts as exactly one sixtieth of a second here, however long the Windows
			// Forms timer took, while GXPEngine measures the real time between frames.
			Time.deltaTimeSecond = 1f / UnitExtensions.TICKS_PER_SECOND;

			Tick();
			foreach (object o in objects.ToArray()) {
				if (added.Contains(o)) (o as ITickable)?.Tick();
			}

			UpdateMethod(GetType())?.Invoke(this, null);
			foreach (object o in objects.ToArray()) {
				if (added.Contains(o)) UpdateMethod(o.GetType())?.Invoke(o, null);
			}

			List<KeyValuePair<int, Action>> due = later.Where(l => l.Key <= Time.ticks).ToList();
			later = later.Where(l => l.Key > Time.ticks).ToList();
			foreach (KeyValuePair<int, Action> action in due) action.Value();

			using (Graphics g = Graphics.FromImage(frame)) {
				g.Clear(Color.Black);
				g.InterpolationMode = InterpolationMode.NearestNeighbor;
				g.PixelOffsetMode = PixelOffsetMode.Half;
				GLContext context = new GLContext(g);
				foreach (object o in objects.OrderBy(o => (o as ZIndexable)?.zIndex ?? 0).ToArray()) {
					if (added.Contains(o)) (o as IRenderable)?.Render(context);
				}
			}

			OnAfterDraw?.Invoke();
			Action once = OnceAfterDraw;
			OnceAfterDraw = null;
			once?.Invoke();
			Input.EndFrame();
		}

		/// <summary>A public, parameterless method named Update on the object's own type, found by reflection.</summary>
		private static MethodInfo UpdateMethod(Type type) {
			if (!updates.TryGetValue(type, out MethodInfo method)) {
				// Only a public Update is found here, while GXPEngine also calls a non-public one.
				method = type.GetMethod("Update", BindingFlags.Public | BindingFlags.Instance, null, Type.EmptyTypes, null);
				updates[type] = method;
			}
			return method;
		}

		/// <summary>Opens the window and runs the loop until it is closed.</summary>
		public void Start() {
			Window window = new Window(this);
			Application.Run(window);
		}

		private class Window : Form {
			private readonly Game game;
			private readonly Timer timer = new Timer { Interval = 1000 / UnitExtensions.TICKS_PER_SECOND };

			public Window(Game game) {
				this.game = game;
				Text = game.GetType().Name;
				ClientSize = new Size(game.width, game.height);
				DoubleBuffered = true;
				KeyPreview = true;
				timer.Tick += (s, e) => {
					game.RunFrame();
					Invalidate();
				};
				timer.Start();
			}

			protected override void OnPaint(PaintEventArgs e) => e.Graphics.DrawImageUnscaled(game.frame, 0, 0);
			protected override void OnPaintBackground(PaintEventArgs e) { }
			protected override void OnKeyDown(KeyEventArgs e) => Input.PressKey((int)e.KeyCode);
			protected override void OnKeyUp(KeyEventArgs e) => Input.ReleaseKey((int)e.KeyCode);
			protected override void OnMouseMove(MouseEventArgs e) => Input.MoveMouse(e.X, e.Y);

			protected override void OnMouseDown(MouseEventArgs e) {
				Input.MoveMouse(e.X, e.Y);
				Input.PressMouseButton(Button(e));
			}

			protected override void OnMouseUp(MouseEventArgs e) => Input.ReleaseMouseButton(Button(e));

			private static int Button(MouseEventArgs e) => e.Button == MouseButtons.Right ? 1 : e.Button == MouseButtons.Middle ? 2 : 0;
		}
	}
}
