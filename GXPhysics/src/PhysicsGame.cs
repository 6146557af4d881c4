/*
 * A game whose Add and Remove also attach bodies to a single shared World and keep a list of
 * bodies. Update advances the world by the frame's seconds after the normal update.
 */
using Red;
using GXPEngine;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using System.Collections.Generic;
using FarseerPhysics.Factories;

namespace GXPhysics {
	public abstract class PhysicsGame : Game {
		public static PhysicsGame game { get; private set; }
		public World world { get; }

		public List<AbstractPhysicsBody> bodies { get; } = new List<AbstractPhysicsBody>();

		public PhysicsGame(Vector2 gravity, int pWidth, int pHeight, bool pFullScreen, bool pVSync = true)
			: base(pWidth, pHeight, pFullScreen, pVSync) {
			this.world = new World(gravity);
			AbstractPhysicsBody.game = this;

			game = this;
		}

		public override void Add(params object[] gameObjects) {
			foreach (object o in gameObjects) {
				if (o is AbstractPhysicsBody) {
					AbstractPhysicsBody body = o as AbstractPhysicsBody;
					// A body that is already owned is skipped entirely, including the engine Add,
					// so adding it twice does nothing.
					if (body.owner != null) continue;

					// The debugger overlay is attached and initialised but kept out of bodies.
					if (!(o is ShapeDebugger)) bodies.Add(body);

					body.owner = world;
					body.Init(world);
				}
				base.Add(o);
			}
		}

		public override void Remove(params object[] gameObjects) {
			foreach (object o in gameObjects) {
				if (o is AbstractPhysicsBody) {
					AbstractPhysicsBody body = o as AbstractPhysicsBody;
					if (body.owner == null) continue;

					// The debugger has no body, so only real bodies are taken out of the world.
					if (!(o is ShapeDebugger)) {
						bodies.Remove(body);
						world.RemoveBody(body.body);
					}
					body.owner = null;
				}

				base.Remove(o);
			}
		}

		public override void Update() {
			base.Update();
			world.Step(Time.deltaTimeSecond);
		}
	}
}
