/*
 * Small helpers that return a Color with one channel replaced, change an Image's alpha, and pick
 * black or white as a contrast to a background.
 */
using UnityEngine;
using UnityEngine.UI;

namespace Scripts.Extensions
{
    public static class ColorExtensions
    {
        public static Color SetR(this Color color, float r)
        {
            return new Color(r, color.g, color.b, color.a);
        }

        public static Color SetG(this Color color, float g)
        {
            return new Color(color.r, g, color.b, color.a);
        }

        public static Color SetB(this Color color, float b)
        {
            return new Color(color.r, color.g, b, color.a);
        }

        public static Color SetA(this Color color, float a)
        {
            return new Color(color.r, color.g, color.b, a);
        }

        public static void SetAlpha(this Image image, float alpha)
        {
            // Color is a struct, so it is read, changed and written back; setting the channel on
            // image.color directly would not compile.
            var color = image.color;
            color.a = alpha;
            image.color = color;
        }

        public static Color GetConstrastColor(this Color backgroundColor)
        {
            float L;
            float R = backgroundColor.r;
            float G = backgroundColor.g;
            float B = backgroundColor.b;
            float cutoff = 0.5f;

            // Weighted brightness: red (1,0,0) gives 0.2126, below the cutoff, so the result is
            // white; yellow (1,1,0) gives 0.9278, so it is black.
            L = 0.2126f * R + 0.7152f * G + 0.0722f * B;
            return (L < cutoff) ? Color.white : Color.black;
        }
    }
}
