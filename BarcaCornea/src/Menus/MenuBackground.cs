/*
 * Draws three background layers, with the middle cloud layer scrolling right at 40 pixels per
 * second. The cloud layer is drawn twice, with the second copy one width to its left, so the
 * scroll shows no gap. Update keeps the offset within one layer width.
 */
using GXPEngine;
using GXPEngine.Core;

namespace BarcaCornea.Menus {
    public class MenuBackground : GameObject {

        float cloudX;
        Sprite layer1 = new Sprite("menu/bg1.png"), layer2 = new Sprite("menu/bg2.png"), layer3 = new Sprite("menu/bg3.png");

        public override void Render(GLContext glContext) {
            layer1.Render(glContext);
            layer2.SetXY(cloudX, 0);
            layer2.Render(glContext);
            layer2.SetXY(cloudX - layer2.width, 0);
            layer2.Render(glContext);
            layer3.Render(glContext);
        }

        public void Update() {
            cloudX += 40 * Time.deltaTimeSecond;
            while (cloudX > layer2.width) {
                cloudX -= layer2.width;
            }
        }

    }
}
