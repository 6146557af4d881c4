/*
 * A menu of four stage buttons and a title. Only the first two stages open a LevelSelect, starting
 * at the stage's number times LevelSelect.LEVELS; the background is handed over and the menu
 * destroys itself.
 */
using System;
using GXPEngine;

namespace BarcaCornea.Menus {
    public class StageSelect : AbstractMenu {
        public StageSelect() {

            AddBackground();
            AddSharedButtons();

            for (int i = 0; i < 4; i++) {
                // A copy per iteration, so each click handler captures its own stage index rather
                // than the shared loop variable.
                int finalI = i;
                Action onClick = () => {
                    if (finalI >= 2) {
                        return;
                    }
                    LevelSelect select = new LevelSelect(finalI * LevelSelect.LEVELS, -1, -1);
                    game.Add(select);
                    TransferBackground(select);
                    Destroy();
                };
                Sprite stage = new Sprite("menu/stage" + (i + 1) + ".png");
                // Stages are placed 242 pixels apart, starting at x 40.
                stage.SetXY(40 + i * 242, 160);
                stage.SetOrigin(0, 0);
                AddButton(stage, onClick);
            }

            Sprite title = new Sprite("menu/stage-select.png");
            title.SetXY(game.width / 2f, 100);
            title.SetOriginCenter();
            AddButton(title, () => { });

        }
    }
}
