/*
 * Checks the shared Red helpers: Vector2 arithmetic and angles, durations in units and ticks,
 * angle and range helpers, polygons and bounds, and list shuffling. It also checks XmlWrapper,
 * which stores an object in XML along with its type, by a registered short name or by its full
 * name. RoundTrip serialises a value with XmlSerializer, lets a test edit the text, and reads it
 * back, so each wrapper test passes through real XML.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Xml.Serialization;
using Red;
using Red.Xml;
using Xunit;

namespace Tests {
	public class RedTests {
		[Fact]
		public void VectorArithmeticLeavesOperandsAndChainsInPlace() {
			// The + operator returns a new vector and leaves a as (3, 4). Multiply and Subtract
			// change a itself and return it, so (3, 4)·2 − (1, 1) gives (5, 7).
			Vector2 a = new Vector2(3, 4), b = new Vector2(1, 2);
			Vector2 sum = a + b;
			Assert.Equal(4, sum.x);
			Assert.Equal(6, sum.y);
			Assert.Equal(3, a.x);
			Assert.Equal(5, a.Length());
			Assert.Same(a, a.Multiply(2).Subtract(1, 1));
			Assert.Equal(5, a.x);
			Assert.Equal(7, a.y);
			// Division is per component and is compared through ToString: (1/2, 4/2) = (0.5, 2).
			Assert.Equal(new Vector2(0.5f, 2).ToString(), (new Vector2(1, 4) / new Vector2(2, 2)).ToString());
			// A write to ZERO must not change the ZERO read afterwards.
			Vector2.ZERO.x = 5;
			Assert.Equal(0, Vector2.ZERO.x);
		}

		[Fact]
		public void VectorAnglesRotationNormalReflectAndDot() {
			// (1, 1) seen from the origin lies at 45 degrees. Rotating (1, 0) by 90 gives (0, 1),
			// and rotating (2, 0) by 180 about (1, 0) ends at x 0. Setting the angle keeps the
			// length of 2.
			Assert.Equal(45, new Vector2(0, 0).GetAngleDegrees(new Vector2(1, 1)), 3);
			Vector2 r = new Vector2(1, 0).RotateDegrees(90);
			Assert.Equal(0, r.x, 4);
			Assert.Equal(1, r.y, 4);
			Vector2 around = new Vector2(2, 0).RotateAroundDegrees(new Vector2(1, 0), 180);
			Assert.Equal(0, around.x, 4);
			Vector2 set = new Vector2(2, 0).SetAngleDegrees(90);
			Assert.Equal(2, set.Length(), 4);
			Assert.Equal(2, set.y, 4);
			// Y_UP is static and stays false for the Normal and Reflect checks. The normal of (0,
			// 2) comes out as the unit vector (1, 0), and (1, −1) reflected on the normal (0, 1)
			// gives (1, 1).
			Vector2.Y_UP = false;
			Vector2 normal = new Vector2(0, 2).Normal();
			Assert.Equal(1, normal.x, 4);
			Assert.Equal(0, normal.y, 4);
			Vector2 reflected = new Vector2(1, -1).Reflect(new Vector2(0, 1));
			Assert.Equal(1, reflected.x, 4);
			Assert.Equal(1, reflected.y, 4);
			// Dot gives 1·3 + 2·4 = 11. DotNormalize projects (2, 5) onto the unit direction of
			// (3, 0), giving 2. A zero vector normalises to length 0.
			Assert.Equal(11, new Vector2(1, 2).Dot(new Vector2(3, 4)), 3);
			Assert.Equal(2, new Vector2(2, 5).DotNormalize(new Vector2(3, 0)), 4);
			Assert.Equal(0, new Vector2(0, 0).Normalize().Length());
		}

		[Fact]
		public void DurationsConvertUnitsAndTicksFromTheTickRate() {
			// A tick is 1000/60 ms, so half a second is 500 ÷ 16.67 = 30 ticks, and one second
			// plus 60 ticks is 2000 ms.
			Assert.Equal(1000.0 / 60, Unit.TICK.GetValue(), 6);
			Assert.Equal(30, Duration.Seconds(0.5)[Unit.TICK], 6);
			Assert.Equal(2000, (Duration.Seconds(1) + Duration.Ticks(60))[Unit.MILLISECOND], 6);
			Assert.Equal(1, Duration.Minutes(60)[Unit.HOUR], 6);
			Assert.True(Duration.Days(1) > Duration.Hours(23));
			Assert.Equal(Duration.Millis(1000), Duration.Seconds(1));
			Duration d = new Duration();
			// A duration set through the indexer in seconds can be read back in another unit.
			d[Unit.SECOND] = 2;
			Assert.Equal(2000, d.GetValue(Unit.MILLISECOND), 6);
		}

		[Fact]
		public void UtilAnglesWrappingRoundingAndRandomRange() {
			Assert.Equal(Math.PI, Util.ToRadians(180), 9);
			// -30 degrees wraps to 330, both through Util and through the extension method; -π
			// radians becomes π.
			Assert.Equal(330, Util.NormalizeDegrees(-30), 9);
			Assert.Equal(330, (-30.0).NormalizeDegrees(), 9);
			Assert.Equal(Math.PI / 2, 90.0.ToRadians(), 9);
			Assert.Equal(Math.PI, Util.NormalizeRadians(-Math.PI), 9);
			// WrapValue shifts by the range's length of 10, so 25 becomes 15 and 5 becomes 15; an
			// empty range gives NaN.
			Assert.Equal(15, Util.WrapValue(25, 10, 20), 9);
			Assert.Equal(15, Util.WrapValue(5, 10, 20), 9);
			Assert.True(double.IsNaN(Util.WrapValue(5, 10, 10)));
			Assert.Equal(3.14, Util.RoundOff(3.14159, 2), 9);
			for (int i = 0; i < 100; i++) {
				double r = Util.Random(-2, 3);
				Assert.InRange(r, -2, 3);
			}
		}

		[Fact]
		public void PolygonShiftsToZeroAndReportsItsBoxInInputCoordinates() {
			// The constructor rewrites the passed array, subtracting the smallest x (3) and
			// smallest y (4) from every point, and keeps the shift as origin. The bounding box
			// stays in input coordinates: x 3 to 9, y 4 to 8.
			float[] points = { 3, 4, 5, 8, 9, 6 };
			Polygon p = new Polygon(points);
			Assert.Equal(new float[] { 0, 0, 2, 4, 6, 2 }, points);
			Assert.Equal(-3, p.origin.x);
			Assert.Equal(new System.Drawing.Rectangle(3, 4, 6, 4), p.GetBoundingRectangle());
		}

		[Fact]
		public void BoundsGrowFromPointsRectanglesAndVectors() {
			// The rectangle's negative width is handled: (5, 5, −2, 4) spans x 3 to 5 and y 5 to
			// 9. Together with (1, 1) and (−1, 0), the bounds run from (−1, 0) to (5, 9).
			Bounds2DCalculator b = new Bounds2DCalculator().XY(1, 1).Rect(5, 5, -2, 4).Vector(new Vector2(-1, 0));
			Assert.Equal(new System.Drawing.RectangleF(-1, 0, 6, 9), b.resultF);
			Assert.Equal(new System.Drawing.Rectangle(-1, 0, 6, 9), b.result);
		}

		[Fact]
		public void ShuffleKeepsTheElementsAndGetRandomPicksOne() {
			List<int> list = new List<int> { 1, 2, 3, 4, 5, 6, 7, 8 };
			// Sorting after the shuffle checks that no element was lost or duplicated, whatever
			// order the shuffle gave.
			list.Shuffle();
			list.Sort();
			Assert.Equal(new List<int> { 1, 2, 3, 4, 5, 6, 7, 8 }, list);
			Assert.Contains(new[] { "a", "b" }.GetRandom(), new[] { "a", "b" });
		}

		public class Box {
			public XmlWrapper<object> content;
		}

		public class Cargo {
			public int weight;
		}

		public class Hold {
			public XmlWrapper<Cargo> content;
		}

		public class Note {
			/// <summary>
			/// Counts constructions, so a test can see that reading never built a Note.
			/// </summary>
			public static int made;
			public int weight;
			public Note() { made++; }
		}

		private static B RoundTrip<B>(B box, Func<string, string> edit = null) {
			XmlSerializer serializer = new XmlSerializer(typeof(B));
			StringWriter writer = new StringWriter();
			serializer.Serialize(writer, box);
			string xml = edit == null ? writer.ToString() : edit(writer.ToString());
			return (B)serializer.Deserialize(new StringReader(xml));
		}

		[Fact]
		public void XmlWrapperWritesAndReadsByShortNameByFullNameAndFailsOnAnUnknownName() {
			// With no registered name, the type is written by its full name and restored from it.
			Box byFullName = RoundTrip(new Box { content = new Cargo { weight = 7 } });
			Assert.Equal(7, ((Cargo)byFullName.content.t).weight);
			// Renaming the type in the text to Note, which is no Cargo, must make reading a Hold
			// fail, and no Note may be built.
			Assert.ThrowsAny<Exception>(() => RoundTrip(new Hold { content = new Cargo() }, xml => xml.Replace("Cargo", "Note")));
			Assert.Equal(0, Note.made);

			// The Guid makes the name new to the factory on every run.
			XmlWrapperTypeFactory.Register("cargo-" + Guid.NewGuid(), typeof(Cargo));
			string written = null;
			Box byShortName = RoundTrip(new Box { content = new Cargo { weight = 9 } }, xml => written = xml);
			// Once registered, the short name is written instead of the full name, and it is read
			// back.
			Assert.Contains("type=\"cargo-", written);
			Assert.Equal(9, ((Cargo)byShortName.content.t).weight);

			// A type name the factory does not know must make reading fail.
			Assert.ThrowsAny<Exception>(() => RoundTrip(new Box { content = new Cargo() }, xml => xml.Replace("type=\"cargo-", "type=\"nothing-")));
		}
	}
}
