/*
 * Dynamic circle body with density 1. The radius is given in display units and converted, and the
 * body is created only when Init supplies the world.
 */
using Red;
using System;
using FarseerPhysics;
using GXPhysics.Shapes;
using FarseerPhysics.Factories;
using FarseerPhysics.Dynamics;

namespace GXPhysics {
	public class PhysicsCircle : GXPhysics.Shapes.PhysicsBody {
		private static Func<World, Body> createCircle(float radius) {
			return (World w) => {
				Body body = BodyFactory.CreateCircle(w, FarseerPhysics.ConvertUnits.ToSimUnits(radius), 1);
				body.BodyType = BodyType.Dynamic;

				return body;
			};
		}

		public PhysicsCircle(float radius) : base (createCircle(radius)) { }
	}
}
