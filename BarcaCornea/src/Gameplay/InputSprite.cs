using System;
using GXPEngine;

namespace BarcaCornea.Gameplay {
    /// <summary>
    /// A sprite that tells when the left mouse button goes down on it.
    /// </summary>
    public class InputSprite : Sprite {
        public event Action onLeftClick;

        public InputSprite(string path) : base(path) { }

        public void Update() {
            if (Input.GetMouseButtonDown(0) && HitTestPoint(Input.mouseX, Input.mouseY)) {
                onLeftClick?.Invoke();
            }
        }
    }
}
