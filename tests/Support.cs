using System;
using System.IO;
using GXPEngine;
using GXPhysics;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace Tests {
	/// <summary>Runs the programs' frames as the window's loop does, with input through the engine's own calls.</summary>
	public static class Support {
		public static string Root {
			get {
				DirectoryInfo dir = new DirectoryInfo(AppDomain.CurrentDomain.BaseDirectory);
				while (!File.Exists(Path.Combine(dir.FullName, "BarcaCornea.sln"))) dir = dir.Parent;
				return dir.FullName;
			}
		}

		/// <summary>Works in a program's data folder, as its start command does, with nothing left of an earlier game.</summary>
		public static void Enter(string dataFolder) {
			string data = Path.Combine(Root, dataFolder, "data");
			Environment.CurrentDirectory = Directory.Exists(data) ? data : Path.Combine(Root, dataFolder);
			ShapeDebugger.disable();
			foreach (int key in new[] { 'Q', 'R', 'D', 'F' }) Input.ReleaseKey(key);
			Input.ReleaseMouseButton(0);
			Frames(new Game(10, 10, false, false), 1);
		}

		public static void Frames(Game game, int count) {
			for (int i = 0; i < count; i++) game.RunFrame();
		}

		public static void Click(Game game, float x, float y) {
			Input.MoveMouse(x, y);
			Input.PressMouseButton(0);
			game.RunFrame();
			Input.ReleaseMouseButton(0);
			game.RunFrame();
		}

		public static void Key(Game game, int key) {
			Input.PressKey(key);
			game.RunFrame();
			Input.ReleaseKey(key);
			game.RunFrame();
		}
	}
}
