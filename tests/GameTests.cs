using System.Collections.Generic;
using System.IO;
using System.Linq;
using BarcaCornea;
using BarcaCornea.Entities;
using BarcaCornea.Gameplay;
using BarcaCornea.Gameplay.Loader;
using BarcaCornea.Menus;
using GXPEngine;
using GXPhysics;
using Red;
using Xunit;

namespace Tests {
	public class GameTests {
		/// <summary>
		/// Saved stars and the mute flag are cleared so that every test starts from the same save.
		/// Star counters read -1 and sounds play.
		/// </summary>
		private static BarcaCorneaGame Start() {
			Support.Enter("BarcaCornea");
			SaveData.get.stars.Clear();
			SaveData.get.muted = false;
			BarcaCorneaGame game = new BarcaCorneaGame();
			game.RunFrame();
			return game;
		}

		/// <summary>Opens a level through the menus, as a player does: its stage, then the level.</summary>
		private static GameHandler Play(BarcaCorneaGame game, int level) {
			// Five levels per stage, with stage buttons 242 px apart and level buttons 190 px
			// apart. Level 7 means stage 1 at x 342, then level 2 at x 480.
			Support.Click(game, 100 + 242 * (level / 5), 300);
			Support.Click(game, 100 + 190 * (level % 5), 300);
			return GameHandler.instance;
		}

		/// <summary>Where the HUD shows the inventory's piece of that index.</summary>
		private static Vector2 Slot(int index) => new Vector2(764 + 23 + 25 + 70 * (index % 3), 110 + 25 + 60 * (index / 3));

		/// <summary>
		/// Press, move and release each get a frame of their own, so the game sees a held button
		/// moving before it is let go.
		/// </summary>
		private static void Drag(Game game, Vector2 from, float toX, float toY) {
			Input.MoveMouse(from.x, from.y);
			Input.PressMouseButton(0);
			game.RunFrame();
			Input.MoveMouse(toX, toY);
			game.RunFrame();
			Input.ReleaseMouseButton(0);
			game.RunFrame();
		}

		/// <summary>
		/// Only inventory pieces are sensors. A placed piece stops being one, so it drops out of
		/// this list.
		/// </summary>
		private static List<PhysicsPolygon> Inventory() => PhysicsGame.game.bodies.OfType<PhysicsPolygon>().Where(p => p.body.IsSensor).ToList();

		/// <summary>
		/// A move or recolour of the message box breaks every check that uses this pixel.
		/// </summary>
		private static bool MessageShown(Game game) => game.frame.GetPixel(90, 15).ToArgb() == System.Drawing.Color.FromArgb(0x5b, 0x3a, 0x1e).ToArgb();

		[Fact]
		public void StageSelectLeadsToALevelSelectThatStartsALevel() {
			BarcaCorneaGame game = Start();
			StageSelect stages = Assert.Single(game.GetGameObjects().OfType<StageSelect>());
			MenuBackground background = Assert.Single(game.GetGameObjects().OfType<MenuBackground>());
			Assert.Equal(4 + 1 + 1, game.GetGameObjects().OfType<Sprite>().Count());
			int sky = game.frame.GetPixel(515, 150).ToArgb();
			// The sky pixel changes within a second, so the menu background is animated.
			Support.Frames(game, 60);
			Assert.NotEqual(sky, game.frame.GetPixel(515, 150).ToArgb());

			// A click on the third stage leaves the stage select open, while the second stage
			// replaces it.
			Support.Click(game, 100 + 242 * 2, 300);
			Assert.Contains(stages, game.GetGameObjects());
			Support.Click(game, 100 + 242, 300);
			Assert.DoesNotContain(stages, game.GetGameObjects());
			Assert.Single(game.GetGameObjects().OfType<LevelSelect>());
			Assert.Same(background, Assert.Single(game.GetGameObjects().OfType<MenuBackground>()));
			Assert.Equal(5, game.GetGameObjects().OfType<StarCounter>().Count());
			// Every counter reads -1 because Start cleared the saved stars.
			Assert.All(game.GetGameObjects().OfType<StarCounter>(), c => Assert.Equal(-1, c.stars));

			Support.Click(game, 100 + 190 * 2, 300);
			Assert.Empty(game.GetGameObjects().OfType<AbstractMenu>());
			Assert.Empty(game.GetGameObjects().OfType<MenuBackground>());
			Assert.Contains(GameHandler.instance, game.GetGameObjects());
			Assert.Equal(Boat.BASE_WIDTH + Boat.WIDTH_PER_SIZE * 3, GameHandler.instance.boat.width);
			Assert.False(GameHandler.frozen);
		}

		[Fact]
		public void SoundButtonMutesAndIsSaved() {
			BarcaCorneaGame game = Start();
			Support.Click(game, 1024 - 50, 50);
			Assert.True(SaveData.get.muted);
			Assert.Contains("muted=\"true\"", File.ReadAllText("save.xml"));
			Support.Click(game, 1024 - 50, 50);
			Assert.False(SaveData.get.muted);
		}

		[Fact]
		public void ALevelLoadsItsBoatInventoryAndMaterials() {
			BarcaCorneaGame game = Start();
			GameHandler handler = Play(game, 1);
			Assert.Equal(Boat.BASE_WIDTH + Boat.WIDTH_PER_SIZE * 2, handler.boat.width);
			Assert.Equal(BarcaCorneaGame.game.centerY + 134, handler.boat.position.y, 0);
			List<PhysicsPolygon> pieces = Inventory();
			Assert.Equal(4, pieces.Count);
			Assert.Equal(new[] { 40f, 20f, 30f, 50f }, pieces.Select(p => p.body.Mass));
			Assert.Equal(0.8f, pieces[1].body.Friction);
			Assert.Equal(0.2f, pieces[3].body.Restitution);
			AttachedSprite plank = game.GetGameObjects().OfType<AttachedSprite>().Single(s => s.inventorySprite != null);
			Assert.Equal(50, plank.inventorySprite.width);
			Assert.Equal(3, handler.hud.counter.stars);
			Assert.Equal(2, game.GetGameObjects().OfType<InputSprite>().Count());
		}

		[Fact]
		public void APieceDroppedAboveWaterLeavesTheInventoryAndOneDroppedInTheWaterStays() {
			BarcaCorneaGame game = Start();
			GameHandler handler = Play(game, 1);
			PhysicsPolygon crate = Inventory()[0];
			// Drops at (300, 700) and at (1000, 400) both leave the piece in the inventory. The
			// drop at (300, 300) places it.
			Drag(game, Slot(0), 300, 700);
			Assert.True(crate.body.IsSensor);
			Assert.True(MessageShown(game));

			Drag(game, Slot(0), 1000, 400);
			Assert.True(crate.body.IsSensor);

			Drag(game, Slot(0), 300, 300);
			Assert.False(crate.body.IsSensor);
			Assert.Equal(3, Inventory().Count);
			// Right after release the crate is at the drop height. Two seconds later it has fallen
			// to between 418 and 518.
			Assert.InRange(crate.center.y, 300, 310);
			Support.Frames(game, 120);
			Assert.InRange(crate.center.y, 518 - 100, 518);
		}

		[Fact]
		public void PiecesInTheWaterCostStarsAndNoStarsForceARestart() {
			BarcaCorneaGame game = Start();
			GameHandler handler = Play(game, 1);
			// One piece lost at the far left takes the counter from 3 to 2.
			Drag(game, Slot(0), 60, 300);
			Support.Frames(game, 120);
			Assert.Equal(2, handler.hud.counter.stars);
			Assert.True(MessageShown(game));
			Drag(game, Slot(0), 60, 300);
			Drag(game, Slot(0), 120, 300);
			// Runs until the game freezes, with a cap of 200 frames, so stars are read after the
			// loss is settled.
			for (int i = 0; i < 200 && !GameHandler.frozen; i++) game.RunFrame();
			Assert.Equal(0, handler.hud.counter.stars);
			// The restart comes between 290 and 310 frames after the freeze. The new handler
			// starts again with all four pieces.
			Support.Frames(game, 290);
			Assert.Same(handler, GameHandler.instance);
			Support.Frames(game, 20);
			Assert.NotSame(handler, GameHandler.instance);
			Assert.Equal(4, Inventory().Count);
			Assert.False(GameHandler.frozen);
		}

		[Fact]
		public void AnEmptiedInventoryWinsAfterTheCountdownAndSavesTheStars() {
			BarcaCorneaGame game = Start();
			GameHandler handler = Play(game, 5);
			for (int i = 0; i < 3; i++) {
				Support.Frames(game, 60);
				Drag(game, Slot(0), 382, 420);
			}
			Assert.Empty(Inventory());
			// The win countdown keeps the handler for at least 295 frames. By 315 frames it has
			// gone back to the level select, with the stars saved for level 5.
			Support.Frames(game, 295);
			Assert.Contains(handler, game.GetGameObjects());
			int stars = handler.hud.counter.stars;
			Assert.InRange(stars, 1, 3);
			Support.Frames(game, 20);
			Assert.DoesNotContain(handler, game.GetGameObjects());
			Assert.Equal(stars, SaveData.get.GetStars(5));
			Assert.Single(game.GetGameObjects().OfType<LevelSelect>());
			Assert.Contains(game.GetGameObjects().OfType<StarCounter>(), c => c.stars == stars);
		}

		[Fact]
		public void RestartAndMainMenuButtonsAndTheRKey() {
			BarcaCorneaGame game = Start();
			GameHandler first = Play(game, 1);
			Support.Key(game, 'R');
			GameHandler second = GameHandler.instance;
			Assert.NotSame(first, second);
			Assert.DoesNotContain(first, game.GetGameObjects());

			// HUD buttons are at y 718. Restart is at x 884 and main menu at x 814.
			Support.Click(game, 764 + 90 + 30, 768 - 80 + 30);
			GameHandler third = GameHandler.instance;
			Assert.NotSame(second, third);
			Assert.Contains(third, game.GetGameObjects());

			Support.Click(game, 764 + 20 + 30, 768 - 80 + 30);
			Assert.DoesNotContain(third, game.GetGameObjects());
			Assert.Single(game.GetGameObjects().OfType<LevelSelect>());
			// Leaving for the menu empties both the game's body list and the Farseer world.
			Assert.Empty(PhysicsGame.game.bodies);
			Assert.Empty(PhysicsGame.game.world.BodyList);
		}

		[Fact]
		public void TheTutorialFreezesInputUntilItsLastLineAndRSkipsIt() {
			BarcaCorneaGame game = Start();
			GameHandler handler = Play(game, 0);
			Assert.True(GameHandler.frozen);
			Support.Frames(game, 200);
			Assert.True(MessageShown(game));
			Drag(game, Slot(0), 300, 300);
			Assert.Equal(3, Inventory().Count);
			// The 200 earlier frames plus 3 for the drag and 877 here make 1080 frames, which is
			// 18 s. The tutorial is still frozen at that point and free by 20 s.
			Support.Frames(game, 60 * 18 - 203);
			Assert.True(GameHandler.frozen);
			Support.Frames(game, 120);
			Assert.False(GameHandler.frozen);

			// A fresh game lets R be tried on a tutorial that has just started. Its key goes
			// through BarcaCorneaGame.game because that is the new instance.
			GameHandler tutorial = Play(Start(), 0);
			Support.Key(BarcaCorneaGame.game, 'R');
			Assert.NotSame(tutorial, GameHandler.instance);
			Assert.False(GameHandler.frozen);
		}

		[Fact]
		public void ACollisionPlaysTheMaterialSoundUnlessMuted() {
			BarcaCorneaGame game = Start();
			Play(game, 1);
			Sound crate = Sounds.ForMaterial("crate");
			Drag(game, Slot(0), 382, 100);
			Support.Frames(game, 90);
			Assert.NotNull(crate.lastChannel);
			Assert.InRange(crate.lastChannel.Volume, 0.01f, 1f);

			// Mute is set directly rather than through the button. The crate's last channel must
			// stay the one from before, so no new sound was played.
			SaveData.get.muted = true;
			SoundChannel played = crate.lastChannel;
			Support.Frames(game, 60);
			Support.Key(game, 'R');
			Drag(game, Slot(0), 382, 100);
			Support.Frames(game, 90);
			Assert.Same(played, crate.lastChannel);
		}

		[Fact]
		public void DebugKeysShowShapesSpinTheBoatAndSpawnBoxes() {
			BarcaCorneaGame game = Start();
			GameHandler handler = Play(game, 1);
			Support.Key(game, 'D');
			Assert.True(ShapeDebugger.isEnabled());
			Support.Key(game, 'D');
			Assert.False(ShapeDebugger.isEnabled());

			Support.Key(game, 'F');
			Assert.NotEqual(0, handler.boat.rotation);

			int bodies = PhysicsGame.game.bodies.Count;
			// A click with Q held spawns one edge polygon.
			Input.PressKey('Q');
			Support.Click(game, 200, 200);
			Input.ReleaseKey('Q');
			Assert.Equal(bodies + 1, PhysicsGame.game.bodies.Count);
			Assert.IsType<PhysicsEdgePolygon>(PhysicsGame.game.bodies.Last());
		}

		[Fact]
		public void MaterialsLoadAndSaveTheirList() {
			Support.Enter("BarcaCornea");
			Material.LoadMaterials();
			Assert.Equal(5, Material.materials.Count);
			// Material names are looked up without regard to case: "PLANK", "plank" and "crate"
			// all match.
			Material plank = Material.GetMaterial("PLANK");
			Assert.Equal("levels/objects/plank-inventory.png", plank.inventoryTexture);
			Assert.Null(Material.GetMaterial("crate").inventoryTexture);
			Assert.Null(Material.GetMaterial("gold"));

			// SaveMaterials overwrites the data folder's materials.xml, so the finally block puts
			// the file back even if an assertion fails.
			string original = File.ReadAllText("levels/materials.xml");
			try {
				Material.SaveMaterials();
				Material.LoadMaterials();
				plank = Material.GetMaterial("plank");
				Assert.Equal("levels/objects/plank.png", plank.texture);
				Assert.Equal("levels/objects/plank-inventory.png", plank.inventoryTexture);
				Assert.Null(Material.GetMaterial("crate").inventoryTexture);
			} finally {
				File.WriteAllText("levels/materials.xml", original);
			}
		}
	}
}
