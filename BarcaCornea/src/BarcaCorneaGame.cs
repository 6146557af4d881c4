using BarcaCornea.Menus;
using GXPhysics;
using Red;

namespace BarcaCornea {
    /// <summary>
    /// The game's start: a physics game (GameHandler walks its bodies) that opens on the stage select.
    /// </summary>
    public class BarcaCorneaGame : PhysicsGame {
        public static void Main() {
            new BarcaCorneaGame().Start();
        }

        public BarcaCorneaGame() : base(new Vector2(0, 9.81f), 1024, 768, false, false) {
            // 20 pixels equal one simulation unit, as in the physics demo.
            FarseerPhysics.ConvertUnits.SetDisplayUnitToSimUnitRatio(20);

            Add(new StageSelect());
        }
    }
}
