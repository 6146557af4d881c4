/*
 * Loads Tiled maps through the level classes and checks tiles, flips, animation, z indexes, level
 * sizes and object layers. It also checks the TMX read and write round trip and property parsing,
 * partly under a German culture with comma decimals. LoadLevel enters the GXPTiled folder and
 * makes an 800 by 600 game before loading. The example and the BarcaCornea game are driven through
 * frames and key presses with Support.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using GXPEngine;
using GXPTiled;
using GXPTiled.Loader;
using Xunit;

namespace Tests {
	public class TiledTests {
		/// <summary>
		/// Loads with StandardTiledLoader unless a test passes its own loader.
		/// </summary>
		private static Level LoadLevel(string file, TiledLoader loader = null) {
			Support.Enter("GXPTiled");
			new Game(800, 600, false, false);
			Level level = new Level(file) { loader = loader ?? new StandardTiledLoader() };
			level.Load();
			return level;
		}

		[Fact]
		public void TiledExampleShowsItsThreeMapsAnimatedAndQDestroysThem() {
			Support.Enter("GXPTiled");
			TiledExample example = new TiledExample();
			Support.Frames(example, 2);
			Tile[] tiles = example.GetGameObjects().OfType<Tile>().ToArray();
			// The three maps together give 39 tiles, with one level and one polygon drawer for
			// each map.
			Assert.Equal(12 + 12 + 2 + 1 + 12, tiles.Length);
			Assert.Equal(3, example.GetGameObjects().OfType<Level>().Count());
			Assert.Equal(3, example.GetGameObjects().OfType<PolygonDrawer>().Count());
			// The first tile with id 6 is animated: 40 frames later it shows id 7.
			Tile animated = tiles.First(t => t.type.id == 6);
			Vector2Close(animated.level.GetXY(), example);
			Support.Frames(example, 40);
			Assert.Equal(7, animated.type.id);

			// Q must remove every tile and drawer.
			Support.Key(example, GXPEngine.Key.Q);
			Assert.Empty(example.GetGameObjects().OfType<Tile>());
			Assert.Empty(example.GetGameObjects().OfType<PolygonDrawer>());
		}

		/// <summary>Runs a check where the decimal separator is a comma, as on a German machine.</summary>
		private static void WithCommaDecimals(Action check) {
			// Restored in finally, so a failing check does not leave the culture changed for later
			// tests.
			CultureInfo culture = CultureInfo.CurrentCulture;
			CultureInfo.CurrentCulture = new CultureInfo("de-DE");
			try {
				check();
			} finally {
				CultureInfo.CurrentCulture = culture;
			}
		}

		/// <summary>Each map circles the middle at the example's radius.</summary>
		private static void Vector2Close(Red.Vector2 position, Game game) {
			// The distance is compared to 0 decimal places, so it is checked only to the nearest
			// whole pixel.
			Assert.Equal(280, position.Distance(game.center), 0);
		}

		[Fact]
		public void MapsReadFromAndWriteToFilesWithCsvGridsAndPolylines() {
			Support.Enter("GXPTiled");
			// The map is written to a temporary file and read again, so the checks below show what
			// survives writing.
			TiledMap map = TiledMap.FromFile("level.tmx");
			string copy = Path.GetTempFileName();
			TiledMap.ToFile(map, copy);
			TiledMap again = TiledMap.FromFile(copy);
			File.Delete(copy);

			Assert.Equal(1, again.tileSet.margin);
			Assert.Equal(2, again.tileSet.tiles.Count);
			TiledLayer decoration = (TiledLayer)again.layers[1];
			// The grid's first dimension is 3 and its second is 4, with a 2 in its last cell, [2,
			// 3].
			Assert.Equal(3, decoration.array.GetLength(0));
			Assert.Equal(4, decoration.array.GetLength(1));
			Assert.Equal(2, decoration.array[2, 3]);
			TiledObjectGroup objects = (TiledObjectGroup)again.layers[2];
			// Polyline points come out as flat x, y pairs.
			Assert.Equal(new float[] { 0, 0, 48, 0, 24, 40 }, objects.objects[1].polylines.vertices);
			Assert.Equal(5, objects.objects[0].gid);
			// Commas split x from y and spaces split points, and decimals are still read with a
			// dot when the culture uses a comma.
			WithCommaDecimals(() => Assert.Equal(new float[] { 0.5f, 0, 24, 40.25f }, new TiledPolyline { points = "0.5,0 24,40.25" }.vertices));
		}

		[Fact]
		public void PropertiesParseCacheListAndRefuse() {
			// Runs every property check under comma decimals, so values such as 1.5 and 0.5 must
			// parse whatever the culture.
			WithCommaDecimals(PropertiesParse);
		}

		private static void PropertiesParse() {
			Properties props = new Properties(
				new TiledProperty { name = "n", value = "12" },
				new TiledProperty { name = "f", value = "1.5" },
				new TiledProperty { name = "b", value = "true" },
				new TiledProperty { name = "csv", value = "1,,x,3" },
				new TiledProperty { name = "bad", value = "abc" },
				new TiledProperty { name = "color", value = "0.5,255" },
				new TiledProperty { name = "n", value = "7" });
			// With "n" given twice, the later value 7 wins, and it is parsed to an int.
			Assert.Equal(7, props.GetInt("n"));
			Assert.IsType<int>(props.Get("n"));
			Assert.Equal(1.5f, props.GetFloat("f"));
			// The first read fixes a value's type: once "f" is read as float, reading it as double
			// throws. A fresh set reads 2.5 as a double.
			Assert.Throws<Exception>(() => props.GetDouble("f"));
			Properties other = new Properties(new TiledProperty { name = "d", value = "2.5" }, new TiledProperty { name = "l", value = "7" });
			Assert.Equal(2.5, other.GetDouble("d"), 6);
			Assert.Equal(7L, other.GetLong("l"));
			Assert.True(props.GetBoolean("b"));
			// The four fields "1,,x,3" give 1, 0, 3. The array is cached and the same instance is
			// returned each time, so reading that key as floats afterwards throws.
			Assert.Equal(new[] { 1, 0, 3 }, props.GetIntCSV("csv"));
			Assert.Same(props.GetIntCSV("csv"), props.GetIntCSV("csv"));
			Assert.Throws<Exception>(() => props.GetFloatCSV("csv"));
			Assert.Equal(new[] { 0.5f, 255f }, props.GetFloatCSV("color"));
			// Unparsable text and a wrong type both throw, and Add and Set both refuse an existing
			// name. The raw text is still readable as a string.
			Assert.Throws<Exception>(() => props.GetInt("bad"));
			Assert.Throws<Exception>(() => props.GetBoolean("n"));
			Assert.False(props.Add("n", 1));
			Assert.Throws<ArgumentException>(() => props.Set("n", 1));
			Assert.Equal("abc", props.GetString("bad"));
		}

		[Fact]
		public void LevelsNumberTilesFromOneFlipThemAndAnimateBothWays() {
			Level level = LoadLevel("level_old.tmx");
			Tile[,] tiles = level.layers[0].tiles;
			// Tile ids here count from one.
			Assert.Equal(4, tiles[0, 0].type.id);
			// The flip flags come from the grid, and the flipped tile at [3, 1] keeps id 4, the
			// same id as the unflipped tile at [0, 0].
			Assert.True(tiles[1, 1].flipHorizontal);
			Assert.True(tiles[2, 1].flipVertical);
			Assert.True(tiles[3, 1].flipDiagonal);
			Assert.False(tiles[0, 1].flipHorizontal || tiles[0, 1].flipVertical || tiles[0, 1].flipDiagonal);
			Assert.Equal(4, tiles[3, 1].type.id);

			// Tiles are indexed by id: tile 2 steps through 1, 2, 3, tile 6 through 7, 8, 6, and
			// tile 4 has no animation.
			Assert.Equal(new[] { 1, 2, 3 }, level.tiles[2].GetFrames());
			Assert.Equal(20, level.tiles[3].GetAnimationTime());
			Assert.Equal(new[] { 7, 8, 6 }, level.tiles[6].GetFrames());
			Assert.Equal(40, level.tiles[8].GetAnimationTime());
			Assert.False(level.tiles[4].IsAnimation());

			// The loop runs frames and ticks the tile itself, sampling whenever the tick count
			// reaches a multiple of 40; the four samples show the sequence wrapping from 6 back to
			// 7.
			Tile water = new Tile(level.tiles[6]);
			int[] seen = new int[4];
			for (int i = 0; i < 4; i++) {
				do { level.game.RunFrame(); water.Tick(); } while (Time.ticks % 40 != 0);
				seen[i] = water.type.id;
			}
			Assert.Equal(new[] { 7, 8, 6, 7 }, seen);
		}

		[Fact]
		public void LayersAndObjectsTakeZIndexesInFileOrder() {
			Support.Enter("GXPTiled");
			TiledMap map = TiledMap.FromFile("level.tmx");
			// Appending layer 0 again gives a layer after the object group; the loaded level holds
			// it as its third tile layer.
			map.layers.Add(map.layers[0]);
			string file = Path.GetTempFileName();
			TiledMap.ToFile(map, file);
			Level level = LoadLevel(file);
			File.Delete(file);
			// Setting zIndex numbers every layer and object in file order from 100: the two tile
			// layers take 100 and 101, the three objects 102 to 104, and the copied layer 105.
			level.zIndex = 100;
			Assert.Equal(100, level.layers[0].tiles[0, 0].zIndex);
			Assert.Equal(101, level.layers[1].tiles[1, 1].zIndex);
			ObjectLayer objects = level.objectLayers[0];
			Assert.Equal(new[] { 102, 103, 104 }, objects.objects.Select(o => ((GXPEngine.IGameObject.ZIndexable)o).zIndex));
			Assert.Equal(105, level.layers[2].tiles[0, 0].zIndex);
			// zIndexEnd places the last layer, at 200.
			level.zIndexEnd = 200;
			Assert.Equal(200, level.layers[2].tiles[0, 0].zIndex);
		}

		private class Marker : GameObject {
			/// <summary>
			/// A game object carrying a width and height of 200 and 150, which the test expects the
			/// level to add to its size.
			/// </summary>
			public float width = 200, height = 150;
		}

		private class MarkerLoader : TiledLoader {
			/// <summary>
			/// Gives no tiles, and a Marker for each polygon object.
			/// </summary>
			public Tile LoadTile(TileData data) => null;
			public GXPEngine.IGameObject.IObject LoadPolygonObject(TiledPolyline polylines) => new Marker();
		}

		[Fact]
		public void ALevelSpansItsTilesAndTheObjectsThatGiveTheirSize() {
			Level level = LoadLevel("level.tmx", new MarkerLoader());
			// The level's size is its tiles' extent plus the Marker's 200 by 150.
			Assert.Equal(70 + 200, level.width);
			Assert.Equal(10 + 150, level.height);

			// The game's loader gives physics bodies, which are no game objects and are passed over.
			Support.Enter("BarcaCornea");
			// Passes if loading and SetOriginCenter throw nothing.
			new BarcaCornea.BarcaCorneaGame();
			Level cargo = new Level("levels/level1.tmx") { loader = new BarcaCornea.Gameplay.BarcaCorneaLoader() };
			cargo.Load();
			cargo.SetOriginCenter();
		}

		[Fact]
		public void ObjectLayersFallBackToTilesAndStyledPolygonDrawers() {
			Level level = LoadLevel("level.tmx");
			ObjectLayer layer = level.objectLayers[0];
			// The first object, which has a gid, becomes a Tile that keeps the object's scale of 2
			// by 1.5 and its rotation of 30.
			Tile tile = Assert.IsType<Tile>(layer.objects[0]);
			Assert.Equal(2, tile.scaleX);
			Assert.Equal(1.5f, tile.scaleY);
			Assert.Equal(30, tile.rotation);

			// Polygons become drawers, styled as in the map: one filled with an opaque colour, one
			// outlined with pen width 4 and alpha 200.
			PolygonDrawer filled = Assert.IsType<PolygonDrawer>(layer.objects[1]);
			Assert.True(filled.filled);
			Assert.Equal(System.Drawing.Color.FromArgb(255, 255, 80, 0), filled.color);

			PolygonDrawer outlined = Assert.IsType<PolygonDrawer>(layer.objects[2]);
			Assert.False(outlined.filled);
			Assert.Equal(4, outlined.penWidth);
			Assert.Equal(200, outlined.color.A);

			// Destroying the level must take its drawers out of the game too.
			level.Destroy();
			Assert.DoesNotContain(outlined, level.game.GetGameObjects());
		}
	}
}
