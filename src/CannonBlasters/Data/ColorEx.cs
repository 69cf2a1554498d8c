using UnityEngine;

namespace CannonBlasters.Data
{
    public static class ColorEx
    {
        /// <summary>
        /// Packs r, g and b into the low 24 bits; alpha is dropped.
        /// </summary>
        public static int ToInt24(this Color32 color)
        {
            return (color.r << 16) | (color.g << 8) | color.b;
        }

        public static Color ToColor24(this int value)
        {
            return value.ToColor32();
        }

        /// <summary>
        /// Alpha comes back opaque.
        /// </summary>
        public static Color32 ToColor32(this int value)
        {
            return new Color32((byte)(value >> 16), (byte)(value >> 8), (byte)value, 255);
        }
    }
}
