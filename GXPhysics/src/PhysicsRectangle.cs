/*
 * Dynamic rectangle body of density 1 whose width and height are given in display units. The sizes
 * are converted to simulation units when Init runs the factory, while the properties keep the
 * display values.
 */
using System;
using FarseerPhysics.Factories;

namespace GXPhysics {
	public class PhysicsRectangle : GXPhysics.Shapes.PhysicsBody {
		private static Func<FarseerPhysics.Dynamics.World, FarseerPhysics.Dynamics.Body> createRectangle(float width, float height) {
			return (FarseerPhysics.Dynamics.World w) => {
				float _width = FarseerPhysics.ConvertUnits.ToSimUnits(width);
				float _height = FarseerPhysics.ConvertUnits.ToSimUnits(height);
				FarseerPhysics.Dynamics.Body body = FarseerPhysics.Factories.BodyFactory.CreateRectangle(w, _width, _height, 1f);
				body.BodyType = FarseerPhysics.Dynamics.BodyType.Dynamic;

				return body;
			};
		}

		public float width { get; private set; }
		public float height { get; private set; }

		public PhysicsRectangle(float width, float height) : base(createRectangle(width, height)) {
			this.width = width;
			this.height = height;
		}
	}
}
