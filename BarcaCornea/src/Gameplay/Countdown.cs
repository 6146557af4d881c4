/*
 * Shows a countdown in an 80 by 80 canvas that redraws the remaining time in seconds on every tick
 * and then counts one tick down. When the count reaches zero it raises OnFinish once and moves to
 * -1, where it stays idle.
 */
using System;
using System.Drawing;
using Red;
using GXPEngine;

namespace BarcaCornea.Gameplay {
    public class Countdown : Canvas {
        public event Action OnFinish;
        private int ticksLeft;

        private Sprite box = new Sprite("ingame/emptybox.png");

        public Countdown(Duration time) : base(80, 80) {
            ticksLeft = (int)time[Unit.TICK];
            this.SetOriginCenter();
        }

        public override void Tick() {
            // At zero the event fires and the count becomes -1, so the next tick returns at the -1
            // check. With no subscriber the count stays at zero and is checked again on every
            // tick.
            if (this.ticksLeft == 0) {
                if (OnFinish != null) {
                    OnFinish();
                    ticksLeft = -1;
                }
                return;
            }
            if (this.ticksLeft == -1) {
                return;
            }
            this.Clear();
            this.graphics.DrawImage(box.texture.bitmap, new System.Drawing.Point(0, 0));
            // The remaining ticks are turned into seconds and passed through Util.RoundOff with 1
            // before the text is drawn.
            this.DrawCenteredString(new Vector2(width / 2f, height / 2f), "" + Util.RoundOff(Duration.Ticks(ticksLeft)[Unit.SECOND], 1), GameHandler.instance.font, Brushes.White);

            ticksLeft--;
        }

    }
}
