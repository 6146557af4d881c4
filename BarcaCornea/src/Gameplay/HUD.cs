/*
 * Draws the side panel with restart and menu buttons, the star counter and an inventory grid of
 * level items. Items added through AddObject become sensors and are laid out in the grid on every
 * Update. A click picks one up and the drag moves its polygon with the mouse. Releasing it outside
 * the panel and above the water turns it into a normal body in the world and removes it from the
 * list; a release anywhere else returns it to the grid. GameHandler reads emptied to start the win
 * countdown.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Red;
using GXPEngine;
using GXPEngine.Core;
using BarcaCornea.Gameplay.Loader;
using GXPhysics;
using FarseerPhysics.Dynamics;

namespace BarcaCornea.Gameplay {
    public class HUD : Sprite {

        const float MAX_WIDTH = 50;
        const float MAX_HEIGHT = 50;

        public StarCounter counter { get; private set; }
        private List<PolyAndSprite> objects = new List<PolyAndSprite>();

        Func<int, PolyAndSprite, Vector2> getPositionForIndex;

        public HUD() : base("ingame/hud.png") {
            int startX = 23;
            int startY = 110;
            float gapX = 20, gapY = 10;

            // The number of columns is the panel width divided by a 70-pixel cell (50 item + 20
            // gap), rounded down. A 300-wide panel gives 4 columns.
            float colsD = width / (MAX_WIDTH + gapX);
            int cols = (int) colsD;

            InputSprite restart = new InputSprite("ingame/restart.png");
            restart.onLeftClick += () => { GameHandler.Restart(); };
            restart.zIndex = 100005;
            restart.SetXY(new Vector2(90 , game.height - 80));
            game.Add(restart);
            AddChild(restart);

            InputSprite mainMenu = new InputSprite("ingame/mainmenu.png");
            mainMenu.onLeftClick += () => { GameHandler.BackToMenu(); };
            mainMenu.zIndex = 100005;
            mainMenu.SetXY(new Vector2(20, game.height - 80));
            game.Add(mainMenu);
            AddChild(mainMenu);

            counter = new StarCounter();
            counter.zIndex = 1000005;
            counter.SetXY(20, 24);
            game.Add(counter);
            AddChild(counter);

            //draws inventory on correct position;
            getPositionForIndex = (index, poly) => {
                Sprite sprite = getInventorySprite(poly.sprite);

                Vector2 pos = GetXY().Add(startX, startY);

                // With 4 columns, index 5 is row 1, column 1. That centres the item 95 pixels
                // right of and 85 pixels below (23, 110) from the panel position.
                int row = index / cols;
                int col = index % cols;

                pos.Add(col * MAX_WIDTH + gapX * col + MAX_WIDTH / 2, row * MAX_HEIGHT + gapY * row + MAX_HEIGHT / 2);

                // Dividing by the current scale recovers the unscaled size, so every inventory
                // sprite ends up 50 by 50 whatever its scale was before.
                float scaleX = MAX_WIDTH / (sprite.width / sprite.scaleX);
                float scaleY = MAX_HEIGHT / (sprite.height / sprite.scaleY);

                sprite.SetScaleXY(scaleX, scaleY);

                return pos;
            };
        }

        private Sprite getInventorySprite(Sprite sprite) {
            // An AttachedSprite is marked as in the inventory, and its own inventory sprite is
            // used when one is set.
            if (sprite is AttachedSprite) {
                (sprite as AttachedSprite).inInventory = true;
                Sprite invSprite = (sprite as AttachedSprite).inventorySprite;
                if (invSprite != null) {
                    return invSprite;
                }
            }
            return sprite;
        }

        //shows an object in the loot
        public void AddObject(PhysicsPolygon poly, AttachedSprite sprite) {
            poly.body.IsSensor = true;

            sprite.inInventory = true;

            objects.Add(new PolyAndSprite(poly, sprite));
        }

        public bool emptied {
            get {
                return objects.Count <= 0;
            }
        }

        private void removeObject(PolyAndSprite data) {
            Body body = data.poly.body;
            // Making the body solid again lets collisions and the water handling act on it.
            // Resetting its dynamics drops any motion it kept while sitting in the grid.
            body.IsSensor = false;
            body.ResetDynamics();
            data.poly.center = Input.mouse;
            data.poly.zIndex = 10;

            objects.Remove(data);
        }

        PolyAndSprite holding = null;
        public void Update() {
            if (holding != null) {
                if (Input.GetMouseButton(0)) {
                    holding.poly.center = Input.mouse;
                    holding.sprite.inInventory = false;
                    holding.sprite.SetScaleXY(1, 1);
                } else {
                    //drop
                    bool hitTest = this.HitTestPoint(holding.sprite.x, holding.sprite.y);
                    // A drop counts as in the water only when it is outside the panel and at or
                    // below the water line.
                    bool isInWater = !hitTest && holding.sprite.y >= GameHandler.waterY;
                    if (isInWater) {
                        GameHandler.DisplayMessage(Messages.PLACE_IN_WATER_WARNING.GetRandom());
                    }
                    //remove from inventory on drop
                    if (!hitTest && !isInWater && !GameHandler.frozen) {
                        removeObject(holding);
                    }
                    holding = null;
                }
            }

            bool canPickUp = Input.GetMouseButtonDown(0);
            
            for (int i = 0; i < objects.Count; i++) { 
                PolyAndSprite data = objects[i];
                PhysicsPolygon poly = data.poly;
                AttachedSprite sprite = data.sprite;

                // The held item is not placed in the grid, so the drag is not pulled back to its
                // slot.
                if (data != holding) {
                    poly.center = getPositionForIndex(i, data);
                    poly.zIndex = this.zIndex + 1;
                }
                if (canPickUp && getInventorySprite(sprite).HitTestPoint(Input.mouseX, Input.mouseY)) {
                    holding = data;
                    // Clearing canPickUp lets one click pick up at most one item, the first in
                    // list order.
                    canPickUp = false;
                }
            }
        }
    }
    /// <summary>
    /// Pairs an inventory polygon with the sprite that draws it.
    /// </summary>
    class PolyAndSprite {
        public PhysicsPolygon poly;
        public AttachedSprite sprite;
        public PolyAndSprite(PhysicsPolygon poly, AttachedSprite sprite) {
            this.poly = poly;
            this.sprite = sprite;
        }
    }
}
