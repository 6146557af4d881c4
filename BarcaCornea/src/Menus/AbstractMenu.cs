using System;
using System.Collections.Generic;
using BarcaCornea.Gameplay;
using GXPEngine;

namespace BarcaCornea.Menus {
    /// <summary>
    /// A menu: its clickable sprites, the scrolling background and the buttons that every menu shares.
    /// </summary>
    public abstract class AbstractMenu : GameObject {
        private MenuBackground background;
        private List<KeyValuePair<Sprite, Action>> buttons = new List<KeyValuePair<Sprite, Action>>();

        protected void AddBackground() {
            background = new MenuBackground();
            background.zIndex = int.MinValue;
            game.Add(background);
            AddChild(background);
        }

        /// <summary>
        /// The sound button turns the sounds on and off, and is drawn faded while they are off.
        /// </summary>
        protected void AddSharedButtons() {
            Sprite sound = new Sprite("menu/sound.png");
            sound.SetXY(game.width - sound.width - 20, 20);
            sound.alpha = SaveData.get.muted ? 0.4f : 1f;
            AddButton(sound, () => {
                SaveData.get.muted = !SaveData.get.muted;
                SaveData.get.Save();
                sound.alpha = SaveData.get.muted ? 0.4f : 1f;
            });
        }

        protected void AddButton(Sprite sprite, Action onClick) {
            game.Add(sprite);
            AddChild(sprite);
            buttons.Add(new KeyValuePair<Sprite, Action>(sprite, onClick));
        }

        /// <summary>
        /// Hands this menu's background to the next menu, so the clouds keep their place.
        /// </summary>
        protected void TransferBackground(AbstractMenu next) {
            if (next.background != null) {
                next.background.Destroy();
            }
            next.background = background;
            next.AddChild(background);
            background = null;
        }

        public void Update() {
            if (!Input.GetMouseButtonDown(0)) {
                return;
            }
            foreach (KeyValuePair<Sprite, Action> button in buttons.ToArray()) {
                if (button.Key.HitTestPoint(Input.mouseX, Input.mouseY)) {
                    button.Value();
                    return;
                }
            }
        }
    }
}
