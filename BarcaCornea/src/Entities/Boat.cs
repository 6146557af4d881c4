using System;
using BarcaCornea.Gameplay.Loader;
using FarseerPhysics;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Factories;
using GXPhysics.Shapes;
using Red;

namespace BarcaCornea.Entities {
    /// <summary>
    /// The boat: a hull that grows with its size, held at the water line by a static anchor, about
    /// which it rocks. Its deck is level with the anchor, and the hull hangs below it.
    /// </summary>
    public class Boat : PhysicsBody {
        public const float BASE_WIDTH = 160;
        public const float WIDTH_PER_SIZE = 80;
        public const float HULL_HEIGHT = 60;
        /// <summary>
        /// Heavy beside its cargo, so a piece set off centre tilts it a little, not over.
        /// </summary>
        public const float MASS = 2000;

        private static Func<World, Body> createHull(float widthPixels) {
            return (World w) => {
                float width = ConvertUnits.ToSimUnits(widthPixels);
                float height = ConvertUnits.ToSimUnits(HULL_HEIGHT);
                Body body = BodyFactory.CreatePolygon(w, new FarseerPhysics.Common.Vertices(new[] {
                    new Microsoft.Xna.Framework.Vector2(-width / 2, 0),
                    new Microsoft.Xna.Framework.Vector2(width / 2, 0),
                    new Microsoft.Xna.Framework.Vector2(width / 2 - height, height),
                    new Microsoft.Xna.Framework.Vector2(-width / 2 + height, height)
                }), 1, null);
                body.BodyType = BodyType.Dynamic;
                body.Mass = MASS;
                return body;
            };
        }

        private Vector2 anchorPosition;
        private Body anchor;
        private World world;

        public float width { get; private set; }

        public Boat(Vector2 position, BoatSize size) : this(position, BASE_WIDTH + WIDTH_PER_SIZE * (int)size) { }

        private Boat(Vector2 position, float width) : base(createHull(width)) {
            anchorPosition = position;
            this.width = width;
        }

        protected override void Init(World world) {
            base.Init(world);
            this.world = world;
            position = anchorPosition;

            anchor = BodyFactory.CreateCircle(world, ConvertUnits.ToSimUnits(1), 1);
            anchor.BodyType = BodyType.Static;
            anchor.IsSensor = true;
            anchor.Position = body.Position;
            JointFactory.CreateRevoluteJoint(world, anchor, body, body.Position, body.Position, true);

            AttachedSprite hull = new AttachedSprite(this, "ingame/boat.png");
            hull.width = (int)width;
            hull.height = (int)HULL_HEIGHT;
            // The sprite follows the hull's centre of mass, which lies this far down a trapezoid.
            float centerDepth = (3 * width - 4 * HULL_HEIGHT) / (6 * (width - HULL_HEIGHT));
            hull.SetOrigin(hull.texture.width / 2f, hull.texture.height * centerDepth);
            game.Add(hull);
        }

        public override void Destroy() {
            base.Destroy();
            if (anchor != null) {
                world.RemoveBody(anchor);
                anchor = null;
            }
        }
    }
}
