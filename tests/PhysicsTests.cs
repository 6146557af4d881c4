/*
 * Drives the physics library and its demo through whole frames, checking body registration, sizes
 * and positions in pixels against simulation units, the shape debugger, and the demo's spawning
 * and clean-up. Each test first calls Support.Enter. Enter switches to the program's folder,
 * disables the debugger, releases keys and the mouse button, and runs a frame of a fresh Game.
 * Input and ShapeDebugger are static, so without this their state would carry over from an earlier
 * test.
 */
using System;
using System.Linq;
using FarseerPhysics.Dynamics;
using GXPEngine;
using GXPhysics;
using GXPhysics.Demo;
using Red;
using Xunit;

namespace Tests {
	public class PhysicsTests {
		private class TestGame : PhysicsGame {
			/// <summary>
			/// A 1024 by 768 game with gravity 9.81 along positive y; the ratio of 20 pixels per
			/// simulation unit is what the pixel-to-unit numbers below are worked from.
			/// </summary>
			public TestGame() : base(new Vector2(0, 9.81f), 1024, 768, false) {
				FarseerPhysics.ConvertUnits.SetDisplayUnitToSimUnitRatio(20);
			}
		}

		/// <summary>
		/// Runs one frame after construction, so each demo test starts from the demo as its first
		/// frame leaves it.
		/// </summary>
		private static SimpleDemo1 StartDemo() {
			Support.Enter("GXPhysics");
			SimpleDemo1 demo = new SimpleDemo1();
			demo.RunFrame();
			return demo;
		}

		[Fact]
		public void PhysicsGameAddsABodyOnceAndTakesItOutOnDestroy() {
			Support.Enter("GXPhysics");
			TestGame game = new TestGame();
			PhysicsCircle circle = new PhysicsCircle(20);
			// Adding the same body twice must register it once: in the game's list, in the Farseer
			// world and among the game objects.
			game.Add(circle);
			game.Add(circle);
			Assert.Single(game.bodies);
			Assert.Single(game.world.BodyList);
			Assert.Same(circle.body, game.world.BodyList[0]);
			Assert.Single(game.GetGameObjects());

			// Destroy must undo all three registrations.
			circle.Destroy();
			Assert.Empty(game.bodies);
			Assert.Empty(game.world.BodyList);
			Assert.Empty(game.GetGameObjects());
		}

		[Fact]
		public void ShapesAreSizedInPixelsAndPlacedInPixels() {
			Support.Enter("GXPhysics");
			TestGame game = new TestGame();
			PhysicsRectangle rect = new PhysicsRectangle(40, 20);
			PhysicsCircle circle = new PhysicsCircle(20);
			PhysicsEdgePolygon square = new PhysicsEdgePolygon(4, 20);
			PhysicsPolygon triangle = new PhysicsPolygon(new[] { new Vector2(0, 0), new Vector2(60, 0), new Vector2(0, 60) });
			game.Add(rect, circle, square, triangle);
			// At 20 pixels per unit, the asserted masses equal the shapes' areas in units: 40 by
			// 20 pixels is 2 by 1, area 2; a 20-pixel radius is 1 unit, area π; the triangle's
			// 60-pixel legs are 3 units, area 3·3/2 = 4.5.
			Assert.Equal(2, rect.body.Mass, 4);
			Assert.Equal(Math.PI, circle.body.Mass, 4);
			Assert.Equal(2, square.body.Mass, 4);
			Assert.Equal(4.5, triangle.body.Mass, 4);
			Assert.All(game.bodies, b => Assert.Equal(BodyType.Dynamic, b.body.BodyType));

			// Position is kept in pixels and converted, so (100, 200) / 20 gives (5, 10). The
			// centre lies (20, 20) from the position, at the centroid of the triangle's corners.
			// That gives a centre of (120, 220), and setting the centre to (0, 0) moves the
			// position to -20.
			triangle.position = new Vector2(100, 200);
			Assert.Equal(5, triangle.positionSimulation.x, 4);
			Assert.Equal(10, triangle.positionSimulation.y, 4);
			Assert.Equal(120, triangle.center.x, 3);
			Assert.Equal(220, triangle.center.y, 3);
			triangle.center = new Vector2(0, 0);
			Assert.Equal(-20, triangle.position.x, 3);
			// Rotation is read and written in degrees while the body holds radians: 90 becomes
			// π/2.
			triangle.rotation = 90;
			Assert.Equal(Math.PI / 2, triangle.body.Rotation, 4);
			Assert.Equal(90, triangle.rotation, 3);
		}

		[Fact]
		public void ShapeDebuggerIsEnabledOnceAndDisabled() {
			Support.Enter("GXPhysics");
			TestGame game = new TestGame();
			// Enabling twice still leaves a single debugger object, and it is not counted as a
			// body.
			ShapeDebugger.enable();
			ShapeDebugger.enable();
			Assert.True(ShapeDebugger.isEnabled());
			Assert.Single(game.GetGameObjects().OfType<ShapeDebugger>());
			Assert.Empty(game.bodies);
			ShapeDebugger.disable();
			Assert.False(ShapeDebugger.isEnabled());
			Assert.Empty(game.GetGameObjects());
		}

		[Fact]
		public void DemoStartsWithTheDeckJointedToItsBaseAndDrawsIt() {
			SimpleDemo1 demo = StartDemo();
			// The demo starts with a static base and the deck, of mass 200; the spin given here
			// shows that the joint lets the deck turn.
			Assert.Equal(2, demo.bodies.Count);
			Assert.Equal(BodyType.Static, demo.bodies[0].body.BodyType);
			AbstractPhysicsBody deck = demo.bodies[1];
			Assert.Equal(200, deck.body.Mass);
			deck.body.AngularVelocity = 0.5f;
			Support.Frames(demo, 30);
			Assert.NotEqual(0, deck.rotation);
			// The deck turns about the joint at the bottom middle, 15 pixels below its position.
			Assert.Equal(15, deck.position.Distance(new Vector2(demo.centerX, demo.height)), 1);
			Assert.Single(demo.GetGameObjects().OfType<ShapeDebugger>());
			// The debugger draws a red mark at the deck's centre into the rendered frame, which is
			// read back pixel by pixel.
			System.Drawing.Color mark = demo.frame.GetPixel((int)deck.center.x, (int)deck.center.y);
			Assert.Equal(System.Drawing.Color.Red.ToArgb(), mark.ToArgb());
		}

		[Fact]
		public void ClickSpawnsATriangleAtTheMouseAndHoldingSpawnsEveryTickAfterHalfASecond() {
			SimpleDemo1 demo = StartDemo();
			// Click holds the button for one frame and lets go on the next, so exactly one
			// triangle spawns, within a pixel of the mouse's x.
			Support.Click(demo, 300, 100);
			AbstractPhysicsBody triangle = demo.bodies.Last();
			Assert.Equal(3, ((FarseerPhysics.Collision.Shapes.PolygonShape)triangle.body.FixtureList[0].Shape).Vertices.Count);
			Assert.InRange(triangle.position.x, 299, 301);
			Assert.InRange(triangle.body.Mass, 0, 100);

			// With the button held at (600, 100), after 25 frames only the press has spawned:
			// base, deck and two triangles. By frame 40, past the half second, one triangle spawns
			// each tick. The range of two counts allows for the frame on which the half second is
			// first passed.
			Input.MoveMouse(600, 100);
			Input.PressMouseButton(0);
			Support.Frames(demo, 25);
			Assert.Equal(4, demo.bodies.Count);
			Support.Frames(demo, 15);
			Assert.InRange(demo.bodies.Count, 14, 15);
			// Released here so the static button state is not left pressed.
			Input.ReleaseMouseButton(0);
		}

		[Fact]
		public void BodiesFarBelowTheScreenAreDestroyedAndQRebuildsTheDeck() {
			SimpleDemo1 demo = StartDemo();
			Support.Click(demo, 100, 700);
			AbstractPhysicsBody fallen = demo.bodies.Last();
			// ResetDynamics stops the body, so the frame leaves it near where it was put. At 99
			// pixels below the screen it is kept, at 110 it is destroyed, so the limit lies
			// between the two.
			fallen.position = new Vector2(100, demo.height + 99);
			fallen.body.ResetDynamics();
			demo.RunFrame();
			Assert.Contains(fallen, demo.bodies);
			fallen.position = new Vector2(100, demo.height + 110);
			demo.RunFrame();
			Assert.DoesNotContain(fallen, demo.bodies);

			// After another spawn, Q must bring the bodies back to a base and a new deck, and
			// leave one debugger rather than adding a second.
			Support.Click(demo, 300, 100);
			AbstractPhysicsBody oldDeck = demo.bodies[1];
			Support.Key(demo, GXPEngine.Key.Q);
			Assert.Equal(2, demo.bodies.Count);
			Assert.NotSame(oldDeck, demo.bodies[1]);
			Assert.Single(demo.GetGameObjects().OfType<ShapeDebugger>());
		}
	}
}
