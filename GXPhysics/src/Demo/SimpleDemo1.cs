/*
 * Demo scene: a deck hinged to a static post at the bottom centre is nudged back toward level each
 * frame. Clicks drop random triangles, bodies that fall out of view are destroyed, and Q rebuilds
 * the scene.
 */
using GXPEngine;
using GXPhysics;
using GXPhysics.Shapes;
using System;
using System.Collections.Generic;
using Red;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics.Joints;
using FarseerPhysics.Dynamics;
using FarseerPhysics;

namespace GXPhysics.Demo {
	public class SimpleDemo1 : PhysicsGame {
		public static void Main() {
			new SimpleDemo1().Start();
		}

		public SimpleDemo1() : base(new Vector2(0, 9.81f), 1024, 768, false, false) {
			ShapeDebugger.enable();
			// There are 20 display units per simulation unit, so a gravity of 9.81 sim units per
			// second squared is about 196 px per second squared on screen.
			FarseerPhysics.ConvertUnits.SetDisplayUnitToSimUnitRatio(20);

			CreateBoat();
		}

		public void Reset() {
			Action action = null;
			// The lambda removes itself after one run, so the clear and rebuild happen once, after
			// the next draw, rather than inside the Update that saw the key.
			action = () => {
				//destroy all bodies
				this.Clear();
				// Clear destroyed the debugger too, so it is brought back.
				ShapeDebugger.disable();
				ShapeDebugger.enable();

				CreateBoat();

				this.OnAfterDraw -= action;
			};
			OnAfterDraw += action;
		}

		public void SpawnBox(Vector2 pos) {
			float minSides = 3;
			float maxSides = 3;

			// Both bounds are 3, so sides is always 3 + 0 * random = 3.
			int sides = (int)(minSides + (maxSides - minSides) * Util.RANDOM.NextDouble());
			double radius = (20 + 40 * Util.RANDOM.NextDouble());

			PhysicsEdgePolygon boxMesh = new PhysicsEdgePolygon(sides, (float)radius);
			Add(boxMesh);

			boxMesh.body.Mass = (float)(100 * Util.RANDOM.NextDouble());

			boxMesh.position = new Vector2(pos.x, pos.y);
		}

		public void CreateBoat() {
			PhysicsRectangle boat = new PhysicsRectangle(10, 30);
			Add(boat);
			boat.position = new Vector2(PhysicsGame.game.centerX, PhysicsGame.game.height + 10);
			boat.body.BodyType = BodyType.Static;

			PhysicsRectangle deck = new PhysicsRectangle(width / 2f, 10);
			Add(deck);

			// These fixtures are sized in simulation units, unlike the display-unit rectangles; at
			// ratio 20 this one is 20 by 400 px.
			FixtureFactory.AttachRectangle(1, 20, 1, new Microsoft.Xna.Framework.Vector2(0, -10), deck.body);

			FixtureFactory.AttachRectangle(30, 1, 1, new Microsoft.Xna.Framework.Vector2(0, -10), deck.body);
			FixtureFactory.AttachRectangle(25, 1, 1, new Microsoft.Xna.Framework.Vector2(0, -20), deck.body);

			deck.position = new Vector2(PhysicsGame.game.centerX, PhysicsGame.game.height - 15);
			deck.body.BodyType = BodyType.Dynamic;
			deck.body.Mass = 200;

			Vector2 anchor = new Vector2(PhysicsGame.game.centerX, PhysicsGame.game.height).ToSim();
			RevoluteJoint joint = JointFactory.CreateRevoluteJoint(world, boat.body, deck.body, anchor, anchor, true);
			float lastAngle = 0;
			Action rock = () => {
				// An angle of 90 counts as level. Inside 60..120, f pushes back toward 90: for
				// example, 75 gives f = 0.5. Moving away from 90 adds f * 0.08, while moving
				// toward it adds only f * 0.04. Outside that band nothing is added.
				float angle = (float)Util.NormalizeDegrees(deck.positionSimulation.GetAngleDegrees(joint.WorldAnchorB));
				float range = 30;
				float f = ((90 - angle) / range);
				float diff = angle - lastAngle;

				bool belowLevel = angle < 90;
				bool inRangeBelow = angle < 90 && angle > 90 - range;
				bool inRangeAbove = !belowLevel && angle < 90 + range;
				if (inRangeBelow || inRangeAbove) {
					if ((inRangeBelow && (diff < 0)) || (inRangeAbove && diff > 0)) {//continue
						deck.body.AngularVelocity += f * 0.08f;
					} else {
						deck.body.AngularVelocity += f * 0.04f;
					}
				}

				lastAngle = angle;
			};
			this.OnAfterDraw += rock;
			// Q destroys the deck, and its push goes with it.
			deck.OnDestroy += () => this.OnAfterDraw -= rock;
		}

		public override void Update() {
			base.Update();
			
			// The loop runs over a copy because Destroy removes the body from bodies through
			// Remove.
			foreach(AbstractPhysicsBody b in new List<AbstractPhysicsBody>(bodies)) {
				if(b.position.y > this.height + 100) {
					b.Destroy();
				}
			}

			if (Input.GetMouseButtonDown(0)) SpawnBox(Input.mouse);

			if (Input.GetKeyDown(Key.Q)) this.Reset();
		}

		private int ticksHeld;
		public override void Tick() {
			base.Tick();

			if (Input.GetMouseButton(0)) {
				ticksHeld++;
				// Once the button has been held longer than half a second's worth of ticks, one
				// box spawns every tick until it is released.
				if (ticksHeld > Duration.Seconds(0.5)[Unit.TICK]) SpawnBox(Input.mouse);
			} else ticksHeld = 0;
		}
	}
}
