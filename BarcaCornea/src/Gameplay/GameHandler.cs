/*
 * Runs one level: the constructor sets up the tutorial messages, the HUD, the scenery and a floor,
 * then hands the level to LevelLoader. Each Update applies buoyancy to loose bodies below the
 * water line and counts every newly submerged one as lost, which lowers the HUD stars and can
 * force a restart. When the HUD inventory is empty, a five-second win timer starts; Tick counts it
 * down while the game is not frozen and then fires OnWin. The static instance and frozen flag are
 * shared with the HUD and the static helpers. Because of frozen, restarts, menu exits and messages
 * are blocked while a restart is pending or the tutorial runs.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using BarcaCornea.Entities;
using BarcaCornea.Gameplay.Loader;
using FarseerPhysics.Dynamics;
using GXPEngine;
using GXPhysics;
using Red;

namespace BarcaCornea.Gameplay {
    public class GameHandler : GameObject {
        public event Action OnWin;
        public static GameHandler instance;
        public static bool frozen = false;
        public const float WATER_HEIGHT = 250;
        /// <summary>
        /// Computed once, when the class is first used. For a game 720 pixels high the water line
        /// is at y 470.
        /// </summary>
        public static readonly float waterY = Game.game.height - WATER_HEIGHT;

        public static void DisplayMessage(string message, float seconds = 2.5f) {
            // Tutorial lines call displayMessage directly, so this check only silences other
            // messages while the tutorial plays.
            if (frozen || GameHandler.instance.tutorialPlaying) {
                return;
            }
            instance.displayMessage(message, seconds);
        }

        public static void ForceRestart(string fault, float seconds = 5) {
            if (frozen) {
                return;
            }
            // The fault is shown before frozen is set, because DisplayMessage does nothing once
            // frozen is true.
            if (fault != null) {
                DisplayMessage(fault, seconds);
            }
            frozen = true;
            Game.game.ExecuteLater(Duration.Seconds(seconds), () => {
                // A GameHandler constructed in the meantime clears frozen, and then this delayed
                // restart is skipped.
                if (!GameHandler.frozen) {
                    return;
                }
                instance.restart();
            });
        }

        static readonly string[] WARNINGS = { "Are you kidding me matey! Do you even know the value of that?!", "Do you think yer' funny? Quit it you landlubber!", "The plank is waiting for ye, stop dropping my cargo!" };

        public static void Restart() {
            // While frozen, a restart is allowed only during the tutorial, so pressing R can skip
            // it. Otherwise a pending forced restart is not duplicated.
            if (frozen && !instance.tutorialPlaying) {
                return;
            }
            frozen = true;
            instance.restart();
        }

        public static void BackToMenu() {
            if (frozen && !instance.tutorialPlaying) {
                return;
            }
            instance.Destroy();
            instance.spawnMenu();
        }

        /// <summary>
        /// Kept so that restart() can rebuild the same level.
        /// </summary>
        private string levelPath;
        public Boat boat { get; set; }
        public HUD hud { get; private set; }
        internal Action spawnMenu;

        private Sprite _box;
        private Canvas _message;
        private string _lastMessage;
        private int _messagesShown;
        /// <summary>
        /// Bodies already counted as lost, so each one lowers the score only once however long it
        /// stays underwater.
        /// </summary>
        private List<AbstractPhysicsBody> _inWater = new List<AbstractPhysicsBody>();
        private int _lastStar = 3;

        public Font font { get; private set; }

        private bool tutorialPlaying = false;

        private void displayMessage(string message, float seconds = 5f) {
            // If drawing fails, the method returns before any clearing is scheduled.
            try {
                // An earlier message is still on the canvas and is wiped before the new box is
                // drawn.
                if (_lastMessage != null) {
                    _message.Clear();
                }
                _message.graphics.DrawImage(_box.texture.bitmap, new System.Drawing.Point(0, 0));
                _message.DrawCenteredString(new Vector2(_message.width / 2f, _message.height / 2f), message, font, Brushes.Wheat);

                _lastMessage = message;
                _messagesShown++;
            } catch {
                return;
            }
            // The message is cleared only if it is still the one shown, so a newer message, even
            // with the same text, keeps its full time.
            int shown = _messagesShown;
            Game.game.ExecuteLater(Duration.Seconds(seconds), () => {
                if (_lastMessage == null) {
                    return;
                }
                if (shown != _messagesShown) {
                    return;
                }
                _lastMessage = null;
                try {
                    _message.Clear();
                } catch { 

                }
            });
        }

        public GameHandler(string levelPath, Action spawnMenu, bool tutorial = false) {
            this.spawnMenu = spawnMenu;
            // Set first, so the static helpers refer to this handler from here on.
            instance = this;
            // Clears any freeze left by the handler this one replaces.
            GameHandler.frozen = false;

            this.levelPath = levelPath;
            if (tutorial) {
                // The array alternates text and duration, and each duration must be a boxed float
                // for the unboxing cast to succeed. The first line appears at 3 s and each later
                // one follows after the previous line's duration. With durations 4 and 6, lines
                // appear at 3 s and 7 s and the freeze lifts at 13 s.
                object[] tut = Messages.TUTORIAL;
                Duration time = Duration.Seconds(3);
                tutorialPlaying = true;
                frozen = true;
                for (int i = 0; i < tut.Length; i+= 2) {
                    bool last = i + 2 >= tut.Length;
                    string line = (string) tut[i];
                    float seconds = (float) tut[i + 1];
                    game.ExecuteLater(time, () => {
                        displayMessage(line, seconds);
                    });
                    time += Duration.Seconds(seconds);
                    if (last) {
                        game.ExecuteLater(time, () => {
                            // A handler that a restart has replaced leaves the new one's freeze alone.
                            if (instance != this) {
                                return;
                            }
                            tutorialPlaying = false;
                            GameHandler.frozen = false;
                        });
                    }
                }
            }

            Material.LoadMaterials();

            //initializes the ui 
            HUD hud = new HUD();
            // The HUD is drawn above the front water (9000) and sits at the right edge of the
            // screen.
            hud.zIndex = 10000;
            hud.SetXY((game.width - hud.width), 0);
            game.Add(hud);
            this.AddChild(hud);
            this.hud = hud;

            //adds ingame font
            System.Drawing.Text.PrivateFontCollection fonts = new System.Drawing.Text.PrivateFontCollection();
            fonts.AddFontFile("other/font.ttf");
            // The first family of the bundled font file at size 14. Both the font and the
            // collection are disposed with the handler.
            this.font = new Font(fonts.Families[0], 14);
            OnDestroy += () => {
                font.Dispose();
                fonts.Dispose();
            };

            _box = new Sprite("ingame/messagebox.png");
            _message = new Canvas(_box.width, _box.height);
            _message.SetOriginCenterBottom();
            // The message box is centred over the play area left of the HUD, with its bottom edge
            // at y 100.
            _message.SetXY((game.width - hud.width) / 2f, 100);
            game.Add(_message);
            this.AddChild(_message);

            this.AddChild(_box);

            if (tutorial) {
                Canvas skip = new Canvas(_box.width, _box.height);
                skip.SetOriginCenter();
                skip.graphics.DrawImage(_box.texture.bitmap, new System.Drawing.Point(0, 0));
                skip.DrawCenteredString(new Vector2(skip.width/2f, skip.height/2f), "Press R to restart levels quickly! (Also press R to skip the tutorial)", font, Brushes.Wheat);
                skip.SetXY(game.center);
                skip.zIndex = 1000000;
                game.Add(skip);
                this.AddChild(skip);
                // After one second the banner fades over two seconds. With N ticks, the action for
                // tick i sets the alpha to 1 - i/N, and the last one destroys the banner.
                game.ExecuteLater(Duration.Seconds(1), () => {
                    Duration d = Duration.Seconds(2);
                    int ticks = (int)d[Unit.TICK];
                    for (int i = 0; i < ticks; i++) {
                        float mul = 1 - (float)i / ticks;
                        bool last = i + 1 >= ticks;
                        game.ExecuteLater(Duration.Ticks(i), () => {
                            skip.alpha = mul;
                            if (last) {
                                skip.Destroy();
                            }
                        });
                    }
                });
            }
            
            Sprite background = new Sprite("ingame/bg.png");
            background.zIndex = -2;
            game.Add(background);
            this.AddChild(background);

            Sprite waterback = new Sprite("ingame/water-back.png");
            waterback.y = game.height - waterback.height;
            waterback.zIndex = -1;
            game.Add(waterback);
            this.AddChild(waterback);

            Sprite water = new Sprite("ingame/water-front.png");
            water.y = game.height - water.height;
            water.zIndex = 9000;
            game.Add(water);
            this.AddChild(water);

            // The floor is twice the screen width, centred so that its top edge lies 10 pixels
            // below the bottom of the screen (y = height + 50 + 10 for the centre).
            PhysicsRectangle floor = new PhysicsRectangle(game.width * 2, 100);
            game.Add(floor);
            floor.position = new Vector2(game.width / 2f, game.height + floor.height / 2 + 10);
            floor.body.BodyType = BodyType.Static;
            OnDestroy += () => {
                floor.Destroy();
            };

            // Reads boat when the handler is destroyed, so it removes whichever boat is set at
            // that moment.
            OnDestroy += () => {
                boat.Destroy();
            };

            // The ref lets the loader write _totalItems, which HandleWater uses as the denominator
            // for star loss.
            LevelLoader.Load(this, floor, hud, ref _totalItems, levelPath);
        }

        public void SpawnBox(Vector2 pos) {
            float minSides = 3;
            float maxSides = 3;
            // Min and max are both 3, so every spawned box is a triangle.
            int sides = (int)(minSides + (maxSides - minSides) * Util.RANDOM.NextDouble());

            // The size is random between 20 and 60, and the mass set below is random between 0 and
            // 500.
            PhysicsEdgePolygon box = new PhysicsEdgePolygon(sides, (float)(20 + 40 * Util.RANDOM.NextDouble()));

            OnDestroy += () => {
                box.Destroy();
            };
            game.Add(box);
            box.body.Mass = (float)(500 * Util.RANDOM.NextDouble());
            box.position = new Vector2(pos.x, pos.y);
        }

        public override void Tick() {
            // A winTimer of -1 means no countdown is running. While frozen, the timer pauses.
            if (winTimer < 0 || frozen) {
                return;
            }
            winTimer --;
            if (winTimer == 0) {
                won = true;
                winTimer = -1;
                if (OnWin != null) {
                    OnWin();
                }
            }
        }

        int ticksHeld = 0;

        private const int stars = 3;
        private int _lossCounter, _totalItems;

        private const float FLOAT_WEIGHT = 70;
        private const float FLOAT_POWER = 0.2f;
       
        private bool won = false;
        private int winTimer = -1;

        public static int itemsDropped { get { return instance._lossCounter; } }
        public static bool isTutorial { get { return instance.tutorialPlaying; } }

        public void Update() {
            // Buoyancy keeps running after a win; only input and the win check stop.
            this.HandleWater();

            if (won) {
                return;
            }

            this.HandleInput();
            this.HandleWinning();
        }

        public void HandleInput() {
            // Holding Q with the left button spawns one box on the first tick. Once held for
            // longer than half a second, it spawns one every tick.
            if (Input.GetMouseButton(0) && Input.GetKey('Q')) {
                if (ticksHeld == 0) {
                    this.SpawnBox(Input.mouse);
                }
                ticksHeld++;
                if (ticksHeld > Duration.Seconds(0.5)[Unit.TICK]) {
                    this.SpawnBox(Input.mouse);
                }
            } else {
                ticksHeld = 0;
            }

            // D and F below are handled even while frozen; only R is subject to the freeze check.
            if (Input.GetKeyDown('D')) {
                if (ShapeDebugger.isEnabled()) {
                    ShapeDebugger.disable();
                } else {
                    ShapeDebugger.enable();
                }
            }

            if (Input.GetKeyDown('F')) {
                boat.body.AngularVelocity = 360;
                Vector2 velocity = boat.body.LinearVelocity;
                velocity.y += 10;
                velocity.x += (float) (Util.Random(-1, 1) * 50);
                boat.body.LinearVelocity = velocity;
                // The return skips the R check on the tick when F is pressed.
                return;
            }

            if (GameHandler.frozen && !tutorialPlaying) return;

            if (Input.GetKeyDown('R')) {
                Restart();
                return;
            }

        }

        private void restart() {
            // Deferred until after drawing, so the handler is not destroyed in the middle of an
            // update. The new handler has no tutorial and keeps the OnWin subscribers.
            game.OnceAfterDraw += () => {
                this.Destroy();
                GameHandler gameHandler = new GameHandler(levelPath, spawnMenu);
                gameHandler.OnWin = OnWin;
                game.Add(gameHandler);
            };
        }

        public void HandleWater() {
            foreach (var body in PhysicsGame.game.bodies) {
                if (body is Boat) {
                    continue;
                }

                // HUD inventory items are sensors, so they are never counted while they sit in the
                // grid.
                if (body.body.BodyType == BodyType.Dynamic && !body.body.IsSensor && body.center.y > GameHandler.waterY) {
                    if (!(_inWater.Contains(body))) {
                        _inWater.Add(body);
                        _lossCounter++;
                        // Stars follow losses in quarters of the level's items. With 8 items the
                        // interval is 2: the first loss gives min(2, 3) = 2 stars, the fourth
                        // gives 1, and the sixth gives 0, which forces a restart. Once a star is
                        // lost, the HUD counter only goes down.
                        float interval = _totalItems / 4f;
                        int stars = (int)(_lossCounter / interval);
                        if (!frozen) {
                            hud.counter.stars = Math.Min(2, 3 - stars);
                        }
                        if (stars < _lastStar) {
                            DisplayMessage(WARNINGS[Util.RANDOM.Next(0, WARNINGS.Length)]);
                        }
                        if (hud.counter.stars <= 0) {
                            // ForceRestart ignores later calls while frozen, so further losses do
                            // not queue more restarts.
                            ForceRestart("This is not good enough matey... Do it again!");
                        }
                    }
                    // Lift is sqrt(70 - mass) * 0.15. Mass 6 gives 1.2, so 0.24 is taken off the
                    // downward velocity each update. Masses above 70 give NaN, which becomes 0, so
                    // heavy items get no lift.
                    float lift = (float)Math.Sqrt(-body.body.Mass + FLOAT_WEIGHT) * 0.15f;
                    if (float.IsNaN(lift)) {
                        lift = 0;
                    }
                    float mul = Math.Max(Math.Min(lift, 2), 0);
                    float forceUp = FLOAT_POWER * mul;
                    Vector2 velocity = body.body.LinearVelocity;
                    // Screen y grows downward, so subtracting from y pushes the body up. Damping
                    // by 0.98 then slows both the vertical and the spin.
                    Vector2 pushUp = new Vector2(velocity.x, velocity.y - forceUp);
                    pushUp.y *= 0.98f;
                    body.body.LinearVelocity = pushUp;
                    body.body.AngularVelocity *= 0.98f;
                }
            }
        }

        public void HandleWinning() {
            if (!hud.emptied) {
                return;
            }
            // A countdown starts only when none is running. After a win, Update returns before
            // reaching here.
            if (winTimer < 0) {
                Duration count = Duration.Seconds(5);
                winTimer = (int)count[Unit.TICK];
                Countdown countdown = new Countdown(count);
                // The countdown is centred over the play area at y 180, and it destroys itself
                // when it finishes.
                countdown.SetXY((game.width - hud.width)/2f, 180);
                countdown.OnFinish += () => {
                    countdown.Destroy();
                };
                game.Add(countdown);
                this.AddChild(countdown);
            }
        }
    }
}
