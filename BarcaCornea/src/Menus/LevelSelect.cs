/*
 * Builds the menu for a run of LEVELS levels that starts at firstLevel. It first records the stars
 * for the level just played, then shows one button and one saved-stars counter for each level.
 * Clicking a button destroys the menu and starts a GameHandler. The handler's callback rebuilds
 * this menu with -1, -1, so nothing is recorded. A win rebuilds it with the level that was played
 * and the stars its HUD counted.
 */
using BarcaCornea.Gameplay;
using GXPEngine;

namespace BarcaCornea.Menus {
    /// <summary>
    /// The five levels of a stage, each with the stars saved for it.
    /// </summary>
    public class LevelSelect : AbstractMenu {
        public const int LEVELS = 5;

        public static string LevelPath(int level) {
            return "levels/level" + (level + 1) + ".tmx";
        }

        public LevelSelect(int firstLevel, int playedLevel, int stars) {
            if (playedLevel >= 0) {
                SaveData.get.SetStars(playedLevel, stars);
            }

            AddBackground();
            AddSharedButtons();

            Sprite title = new Sprite("menu/level-select.png");
            title.SetOriginCenter();
            title.SetXY(game.width / 2f, 100);
            game.Add(title);
            AddChild(title);

            for (int i = 0; i < LEVELS; i++) {
                // Copied on each pass so every button's closure keeps its own level. For example,
                // firstLevel 5 gives levels 5 to 9, while the images stay level1 to level5 by i
                // and sit at x 62, 252, 442, 632 and 822.
                int level = firstLevel + i;
                Sprite button = new Sprite("menu/level" + (i + 1) + ".png");
                button.SetXY(62 + i * 190, 250);
                AddButton(button, () => {
                    Destroy();
                    GameHandler handler = new GameHandler(LevelPath(level), () => game.Add(new LevelSelect(firstLevel, -1, -1)), level == 0);
                    // A restart hands this on to the new handler, so the one playing is asked.
                    handler.OnWin += () => {
                        GameHandler won = GameHandler.instance;
                        won.Destroy();
                        game.Add(new LevelSelect(firstLevel, level, won.hud.counter.stars));
                    };
                    game.Add(handler);
                });

                StarCounter counter = new StarCounter(true);
                counter.SetStarsRaw(SaveData.get.GetStars(level));
                counter.SetXY(button.x + button.width / 2f - 30, button.y + button.height + 30);
                game.Add(counter);
                AddChild(counter);
            }
        }
    }
}
