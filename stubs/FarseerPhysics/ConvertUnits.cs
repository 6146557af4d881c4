// Stand-in for the physics library FarseerPhysics: converts between display pixels and simulation
// units with one ratio, as the project's code calls it.
namespace FarseerPhysics {
	public static class ConvertUnits {
		private static float displayUnitsPerSimUnit = 1f;

		public static void SetDisplayUnitToSimUnitRatio(float displayUnitsPerSimUnit) {
			ConvertUnits.displayUnitsPerSimUnit = displayUnitsPerSimUnit;
		}

		public static float ToDisplayUnits(float simUnits) => simUnits * displayUnitsPerSimUnit;

		public static float ToSimUnits(float displayUnits) => displayUnits / displayUnitsPerSimUnit;
	}
}
