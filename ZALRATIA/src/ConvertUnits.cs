/*
 * Scales between physics positions and screen pixels by one constant factor, both ways, so a body
 * at simulation position (1.5, 2) is drawn at (150, 200) and a 64 pixel sprite is 0.64 units
 * across.
 */
using Microsoft.Xna.Framework;

namespace ZALRATIA
{
    /// <summary>
    /// Converts between display units (pixels) and simulation units (metres): 100 pixels a metre.
    /// </summary>
    static class ConvertUnits
    {
        const float displayUnitsPerSimUnit = 100f;

        public static float ToDisplayUnits(float simUnits)
        {
            return simUnits * displayUnitsPerSimUnit;
        }

        public static Vector2 ToDisplayUnits(Vector2 simUnits)
        {
            return simUnits * displayUnitsPerSimUnit;
        }

        public static float ToSimUnits(float displayUnits)
        {
            return displayUnits / displayUnitsPerSimUnit;
        }

        public static Vector2 ToSimUnits(Vector2 displayUnits)
        {
            return displayUnits / displayUnitsPerSimUnit;
        }

        /// <summary>
        /// Both coordinates are divided together, so (250, 40) gives (2.5, 0.4).
        /// </summary>
        public static Vector2 ToSimUnits(float x, float y)
        {
            return new Vector2(x, y) / displayUnitsPerSimUnit;
        }
    }
}
