/*
 * Demo game that loads three maps in random order and spins them around the screen centre. Each
 * frame the shared angle advances by 200 degrees per second, each level is offset by an equal
 * share of the circle, and its zIndex follows its y position. Holding Q destroys the levels.
 */
using System;
using System.Collections.Generic;
using GXPEngine;
using Red;

public class TiledExample : Game {
	private static readonly double anglePerSecond = 200;
	private double angle;
	private List<GXPTiled.Level> _levels = new List<GXPTiled.Level>();
	private double radius = 200;

	public TiledExample() : base(1920, 1080, false, true) {
		_levels.Add(new GXPTiled.Level("level_old.tmx"));
		_levels.Add(new GXPTiled.Level("level.tmx"));
		_levels.Add(new GXPTiled.Level("sewers.tmx"));
		_levels.Shuffle();
		// E.g. 3 levels give a radius of 280.
		radius = 140 * (_levels.Count - 1);
		_levels.ForEach(l => {
			l.Load();
			l.SetOriginCenter();
		});
	}

	public void Update() {
		angle = (angle + anglePerSecond * Time.deltaTimeSecond).NormalizeDegrees();
		int levelsCount = _levels.Count;
		int i = 0;
		foreach (GXPTiled.Level l in _levels) {
			// With 3 levels the offsets are 0, 120 and 240 degrees.
			float offset = (float) i++ / levelsCount;
			double angleRadians = (angle + offset * 360).NormalizeDegrees().ToRadians();
			double x = centerX + Math.Cos(angleRadians) * radius;
			double y = centerY + Math.Sin(angleRadians) * radius;
			
			// E.g. y = 540 gives zIndex -40, so the order changes as levels move up and down.
			l.zIndex = 500 - (int) y;
			l.SetXY((float) x, (float) y);
		}

		if (Input.GetKey(Key.Q)) {
			Console.WriteLine("Destroying");
			_levels.ForEach(l => l.Destroy());
		}
	}

	public static void Main() {
		new TiledExample().Start();
	}
}
