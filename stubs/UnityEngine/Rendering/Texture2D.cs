// Stands in for the Unity engine: a 2D texture holding its pixels in memory.
using System;

namespace UnityEngine
{
    public class Texture2D : Texture
    {
        private Color[] pixels;

        public Texture2D(int width, int height)
        {
            this.width = width;
            this.height = height;
            pixels = new Color[width * height];
        }

        public void SetPixels(Color[] colors)
        {
            if (colors.Length != pixels.Length)
                throw new ArgumentException("Texture2D.SetPixels: expected " + pixels.Length + " colors, got " + colors.Length + ".");
            Array.Copy(colors, pixels, pixels.Length);
        }

        // Pixels live in memory only; there is no GPU copy to upload to.
        public void Apply()
        {
        }
    }
}
