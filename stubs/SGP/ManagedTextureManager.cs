// Stand-in for the DirectX wrapper's texture manager (SGP), which can't be had here: textures
// are Bitmaps, drawn with GDI+ into the frame of ManagedDirect3D.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Drawing.Imaging;
using System.IO;

namespace SGP
{
    public class ManagedTextureManager
    {
        public static readonly ManagedTextureManager Instance = new ManagedTextureManager();
        private readonly List<Bitmap> Textures = new List<Bitmap>();

        // The second argument is taken as the callers pass it and not used here.
        public int LoadTexture(string fileName, int options)
        {
            Textures.Add(new Bitmap(fileName.Replace('\\', Path.DirectorySeparatorChar)));
            return Textures.Count - 1;
        }

        public int GetTextureWidth(int id)
        {
            return Textures[id].Width;
        }

        public int GetTextureHeight(int id)
        {
            return Textures[id].Height;
        }

        // Draws the section (all of the texture when empty) at (x, y), scaled, rotated by rotation
        // radians about (centerX, centerY), with alpha and tinted by red, green and blue (0 to 255).
        public void Draw(int id, int x, int y, float scaleX, float scaleY, Rectangle section,
            int centerX, int centerY, float rotation, int alpha, int red, int green, int blue)
        {
            Bitmap texture = Textures[id];
            if (section.IsEmpty) section = new Rectangle(0, 0, texture.Width, texture.Height);
            ColorMatrix tint = new ColorMatrix();
            tint.Matrix00 = red / 255f;
            tint.Matrix11 = green / 255f;
            tint.Matrix22 = blue / 255f;
            tint.Matrix33 = alpha / 255f;
            Graphics g = ManagedDirect3D.Instance.Canvas;
            g.ResetTransform();
            g.TranslateTransform(x, y);
            g.ScaleTransform(scaleX, scaleY);
            g.TranslateTransform(centerX, centerY);
            g.RotateTransform((float)(rotation * 180 / Math.PI));
            g.TranslateTransform(-centerX, -centerY);
            using (ImageAttributes attributes = new ImageAttributes())
            {
                attributes.SetColorMatrix(tint);
                g.DrawImage(texture, new Rectangle(0, 0, section.Width, section.Height),
                    section.X, section.Y, section.Width, section.Height, GraphicsUnit.Pixel, attributes);
            }
        }
    }
}
