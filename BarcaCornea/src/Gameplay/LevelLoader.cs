/*
 * Builds a playable level from a map file. It removes every layer whose name starts with "boat",
 * creating the boat from the first of them unless the handler already has one. Each remaining
 * object then gets its material's values, a collision sound, a sprite and physics settings.
 * Objects with a sprite in the "inventory" layer go to the HUD inventory and make up the count
 * returned through totalItems. Each object is also destroyed when the handler raises OnDestroy.
 */
using System;
using FarseerPhysics.Dynamics;
using FarseerPhysics.Dynamics.Contacts;
using GXPEngine;
using GXPEngine.Core;
using GXPhysics;
using GXPTiled;
using FarseerPhysics.Factories;
using BarcaCornea.Gameplay.Loader;
using BarcaCornea.Entities;
using System.Linq;
using Red;

namespace BarcaCornea.Gameplay
{
    public class LevelLoader
    {
        public static Level Load(GameHandler handler, PhysicsRectangle floor, HUD inv, ref int totalItems, string path)
        {
            Level level = new Level(path) { loader = new BarcaCorneaLoader() };
            level.Load();
            var game = Game.game;

            // Starting true when a boat already exists means boat layers are still stripped but no
            // second boat is made.
            var foundBoat = handler.boat != null;
            level.objectLayers.RemoveAll(l =>
            {
                var isBoatLayer = l.name.ToLower().StartsWith("boat");
                if (isBoatLayer)
                {
                    if (!foundBoat)
                    {
                        foundBoat = true;
                        // The text after the four-letter prefix is the enum's number, e.g. "Boat2"
                        // gives 2, which is SMALL; int.Parse throws if that text is not a whole
                        // number.
                        var size = (BoatSize)int.Parse(l.name.Substring(4));
                        // The boat is centred in the area left of the HUD, e.g. width 1280 and HUD
                        // width 280 give x 500, and placed at water height above the bottom edge.
                        handler.boat = new Boat(new Red.Vector2((game.width - inv.width) / 2.0f, game.height - GameHandler.WATER_HEIGHT), size);
                        game.Add(handler.boat);
                        // The floor and boat must not collide, or the floor would block the boat.
                        floor.body.IgnoreCollisionWith(handler.boat.body);
                    }
                    // Only the layer name is used, so objects in a boat layer are destroyed rather
                    // than kept.
                    foreach (var o in l.objects)
                        o?.Destroy();
                }

                // Returning true removes the layer, so the second pass never sees boat layers.
                return isBoatLayer;
            });

            var countedItems = 0;
            level.objectLayers.ForEach(l =>
            {
                var inInvLayer = l.name.ToLower().Equals("inventory");
                foreach (var obj in l.objects)
                {
                    // The cast uses as, so every object in the remaining layers is expected to be
                    // a PhysicsPolygon.
                    PhysicsPolygon poly = obj as PhysicsPolygon;
                    poly.zIndex = 100;
                    handler.OnDestroy += () => poly.Destroy();

                    Properties props = l.GetProperties(obj);
                    AttachedSprite sprite = null;
                    string material = null;

                    // The material's values are added to the object's properties so the texture
                    // and physics steps below read them the same way as values set on the object
                    // itself; the name must match a loaded material.
                    if (props.Has("material"))
                    {
                        material = props.GetString("material");
                        Material mat = Material.GetMaterial(material);
                        props.Add("texture", mat.texture);
                        props.Add("texture-inventory", mat.inventoryTexture);
                        props.Add("weight", mat.weight);
                        props.Add("friction", mat.friction);
                        props.Add("bouncyness", mat.bouncyness);
                    }

                    Sound sound = null;
                    if (material != null)
                        sound = Sounds.ForMaterial(material);

                    // play sound at collision
                    if (sound != null)
                    {
                        foreach (var f in poly.body.FixtureList)
                        {
                            // suppressed is captured per fixture, so each fixture has its own
                            // one-second cooldown.
                            bool suppressed = false;
                            float minimumImpact = 2;
                            float maximumImpact = 10;
                            f.AfterCollision = (f1, f2, c, cv) =>
                            {
                                if (suppressed || SaveData.get.muted)
                                    return;
                                // The impulse point is chosen by whether this fixture is the first
                                // or second of the colliding pair.
                                int i = f1 == f ? 0 : 1;
                                float normalImpulse = cv.points[i].normalImpulse;
                                // Mass is floored at 10 so very light bodies do not turn small
                                // impulses into loud hits.
                                float mass = Math.Max(10, f.Body.Mass);
                                float totalImpact = normalImpulse / mass;
                                if (totalImpact > minimumImpact)
                                {
                                    // Impact is mapped linearly from the 2 to 10 range onto
                                    // volume, clamped to 0.01 to 1; e.g. impulse 120 on mass 20
                                    // gives 6, so volume (6 - 2) / 8 = 0.5.
                                    float volume = (float)Math.Min(1, Math.Max(0.01f, (totalImpact - minimumImpact) / (maximumImpact - minimumImpact)));
                                    var instance = sound.Play();
                                    instance.Volume = volume;
                                    // Further hits on this fixture stay silent until the delayed
                                    // reset one second later.
                                    suppressed = true;
                                    Game.game.ExecuteLater(Duration.Seconds(1), () => suppressed = false);
                                }
                            };
                        }
                    }
                    if (props.Has("texture"))
                    {
                        string texture = props.GetString("texture");
                        sprite = new AttachedSprite(obj, texture);
                        sprite.SetOriginCenter();
                        if (props.Has("texture-inventory"))
                        {
                            string inventoryTexture = props.GetString("texture-inventory");
                            // Materials without an inventory texture store null, so no inventory
                            // sprite is made.
                            if (inventoryTexture != null)
                            {
                                var inventorySprite = new Sprite(inventoryTexture);
                                inventorySprite.SetOriginCenter();
                                sprite.inventorySprite = inventorySprite;
                            }
                        }
                        Game.game.Add(sprite);
                    }

                    // Values here override whatever the physics body had after loading.
                    if (props.Has("weight"))
                        poly.body.Mass = props.GetFloat("weight");
                    if (props.Has("friction"))
                        poly.body.Friction = props.GetFloat("friction");
                    if (props.Has("bouncyness"))
                        poly.body.Restitution = props.GetFloat("bouncyness");

                    // Only inventory objects that got a sprite are handed to the HUD and counted.
                    if (inInvLayer && sprite != null)
                    {
                        inv.AddObject(poly, sprite);
                        ++countedItems;

                    }
                }
            });
            // The count is written back only after all layers are processed.
            totalItems = countedItems;
            return level;
        }
    }
}
