/*
 * Draws three stars, full up to the current count and empty after it. The stars setter can only
 * lower the count; SetStarsRaw and Reset raise it. Each render compares the count with the one
 * from the previous render: a star lost since then plays a shrink animation from scale 8 to 1.
 * Enlarged stars are drawn after the others so they appear on top. A count of -1 set through
 * SetStarsRaw draws every star dimmed.
 */
using System;
using System.Collections.Generic;
using Red;
using GXPEngine;
using GXPEngine.Core;

namespace BarcaCornea.Gameplay {
    public class StarCounter : GameObject {
        
        private Sprite empty, full;

        private const int total = 3;
        private Vector2[] scale = { new Vector2(1, 1), new Vector2(1, 1), new Vector2(1, 1) };

        private int filled = total;
        private int lastStars = total;

        public int stars {
            get {
                return filled;
            }
            set {
                // The value is clamped to the range 0 up to the current count. With 2 filled,
                // setting 3 leaves 2 and setting -1 gives 0.
                filled = Math.Max(0, Math.Min(filled, value));
            }
        }

        public void SetStarsRaw(int stars) {
            this.filled = stars;
            this.lastStars = stars;
        }

        public void AnimateStar(int star, float seconds = 0.3f) {
            float from = 8, to = 1;
            Duration d = Duration.Seconds(seconds);
            float ticks = (float)d[Unit.TICK];
            // Per-tick step of (1 - 8) / ticks. The last scheduled tick sets the scale to exactly
            // 1, so rounding in the steps does not leave it off.
            float scalePerTick = (to - from) / ticks;

            // Stars are numbered from 1, so the star number is shifted to index the scale array.
            scale[star - 1].Set(from, from);
            for (int i = 0; i < ticks; i++) {
                bool last = i + 1 >= ticks;
                game.ExecuteLater(Duration.Ticks(i), () => {
                    if (!last) {
                        scale[star - 1].Add(scalePerTick, scalePerTick);
                    } else {
                        scale[star - 1].Set(to, to);
                    }
                });
            }
        }

        public void Reset() {
            this.filled = total;
            this.lastStars = filled;
        }

        public StarCounter(bool menu = false) {
            empty = new Sprite(menu ? "menu/starTinyEmpty.png" : "ingame/starSmallEmpty.png");
            empty.SetOriginCenter();
            full = new Sprite(menu ? "menu/starTiny.png" : "ingame/starSmall.png");
            full.SetOriginCenter();

            OnDestroy += () => {
                empty.Destroy();
                full.Destroy();
            };
        }

        public override void Render(GLContext glContext) {
            List<Action> nonScaled = new List<Action>();
            List<Action> scaled = new List<Action>();

            for (int i = 0; i < total; i++) {
                int star = i + 1;
                bool filled = star <= this.filled;
                // A star counts as just removed when it is no longer full but was within the count
                // at the last render. lastStars is updated at the end of Render, so the animation
                // starts only once.
                bool justRemoved = !filled && star <= lastStars;
                bool gray = this.filled == -1;

                Sprite sprite = filled ? full : empty;
                if (justRemoved) {
                    AnimateStar(star);
                }
                Vector2 pos = TransformPoint(x, y);
                // Stars are laid side by side, one texture width apart.
                pos.x += i * sprite.texture.width;
                Vector2 toScale = scale[i];

                Action onRender = () => {
                    sprite.SetXY(pos);
                    sprite.SetScaleXY(toScale.x, toScale.y);
                    sprite.Render(glContext);
                    float color = gray ? 0.1f : 1f;
                    sprite.SetColor(color, color, color);
                };
                // Drawing enlarged stars in a second pass puts an animating star over its
                // neighbours.
                if (toScale.x > 1 || toScale.y > 1) {
                    scaled.Add(onRender);
                } else {
                    nonScaled.Add(onRender);
                }
            }

            foreach (Action action in nonScaled) {
                action();
            }

            foreach (Action action in scaled) {
                action();
            }

            this.lastStars = filled;
        }

    }
}
