/*
 * Singleton full-screen overlay that marks each body in the world with its mass centre, heading,
 * origin, mass and owner canvas size. Its enabled flag and its static brush, pen and filled
 * settings also control whether and how each PhysicsBody draws its own shape.
 */
using Red;
using GXPEngine;
using System.Drawing;
using FarseerPhysics;
using FarseerPhysics.Dynamics;

namespace GXPhysics {
	public class ShapeDebugger : AbstractPhysicsBody {
		public static Brush brush { get; set; } = Brushes.White;
		public static Pen pen { get; set; } = Pens.White;

		public static bool filled { get; set; } = true;

		private static bool enabled = false;
		public static bool isEnabled() { return enabled; }

		private static ShapeDebugger instance;

		public static void enable() {
			// Repeat enable calls are ignored, so only one overlay exists at a time.
			if (instance != null) return;

			enabled = true;
			instance = new ShapeDebugger();

			Game.game.Add(instance);
		}

		public static void disable() {
			if (instance == null) return;

			enabled = false;
			Game.game.Remove(instance);

			instance = null;
		}

		/// <summary>
		/// With no body, PhysicsGame.Remove leaves the world untouched when the overlay is removed.
		/// </summary>
		public override Body body { get { return null; } }
		private ShapeDebugger() {
			canvas = new Canvas(Game.game.width, Game.game.height);
			// The maximum z-index keeps the overlay above the other objects.
			zIndex = int.MaxValue;
		}

		protected internal override void Init(World world) { }

		public override void RenderShape(World world) {
			canvas.graphics.Clear(Color.Transparent);

			foreach (Body body in world.BodyList) {
				//gameobject
				AbstractPhysicsBody owner = null;
				// A linear scan over all game objects finds the one wrapping this body; owner
				// stays null when none does.
				foreach (object o in AbstractPhysicsBody.game.GetGameObjects()) {
					if (o is AbstractPhysicsBody) {
						AbstractPhysicsBody candidate = o as AbstractPhysicsBody;
						if (candidate.body == body) {
							owner = candidate;
							break;
						}
					}
				}

				//center
				Vector2 _center = body.WorldCenter;

				//body center
				float x = FarseerPhysics.ConvertUnits.ToDisplayUnits(_center.x);
				float y = FarseerPhysics.ConvertUnits.ToDisplayUnits(_center.y);

				// The red square marks the centre of mass and the red line runs 40 px in the
				// rotation direction, while the blue square below marks body.Position.
				Vector2 center = new Vector2(x, y);
				//body center mark
				canvas.graphics.FillRectangle(Brushes.Red,
					new RectangleF(x - 5, y - 5, 10, 10)
				);
				//body direction
				canvas.graphics.DrawLine(Pens.Red,
					center,
					center.Clone().Add(Vector2.NewUnitVectorRadians(body.Rotation).Multiply(40))
				);

				//position
				Vector2 _position = ((Vector2)body.Position).ToDisplay();

				//body position
				canvas.graphics.FillRectangle(Brushes.Blue,
					new RectangleF(_position.x - 5, _position.y - 5, 10, 10)
				);

				Font font = SystemFonts.DefaultFont;
				//info
				canvas.DrawCenteredString(center.Add(0, -25), Util.RoundOff(body.Mass, 2) + " KG", font, Brushes.Red);
				if (owner != null && owner.canvas != null) canvas.DrawCenteredString(center.Add(0, -15), owner.canvas.width + "x" + owner.canvas.height, font, Brushes.Red);
			}
		}
	}
}
