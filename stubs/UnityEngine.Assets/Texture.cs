// Stand-in for Unity's textures, sprites and text assets (UnityEngine.Texture, Texture2D,
// RenderTexture, Sprite, TextAsset). Pixels live in memory; PNG/JPG coding is done by StbImageSharp
// and StbImageWriteSharp. Row 0 of the pixel data is the bottom row, as in Unity.
using System;
using System.IO;
using System.Text;
using StbImageSharp;
using StbImageWriteSharp;

namespace UnityEngine {
    /// <summary>
    /// LoadImage turns StbImageSharp's top-first rows bottom-first, and EncodeToPNG turns them back
    /// before the PNG writer gets them; render textures keep only their size.
    /// </summary>
    public enum RenderTextureFormat { ARGB32 = 0 }
    public class Texture : Object {
        public int width { get; protected set; }
        public int height { get; protected set; }
    }

    public class Texture2D : Texture {
        // RGBA bytes, bottom row first.
        byte[] data;

        public Texture2D(int width, int height) {
            Resize(width, height);
        }

        void Resize(int w, int h) {
            width = w;
            height = h;
            data = new byte[w * h * 4];
        }

        void SetPixel(int x, int y, Color c) {
            if (x < 0 || y < 0 || x >= width || y >= height) return;
            int i = (y * width + x) * 4;
            data[i] = ToByte(c.r);
            data[i + 1] = ToByte(c.g);
            data[i + 2] = ToByte(c.b);
            data[i + 3] = ToByte(c.a);
        }

        static byte ToByte(float v) {
            return (byte)Math.Round(Math.Clamp(v, 0f, 1f) * 255f);
        }

        public void SetPixels(Color[] colors) {
            for (int y = 0; y < height; y++)
                for (int x = 0; x < width; x++)
                    SetPixel(x, y, colors[y * width + x]);
        }

        // Copies a block of the active RenderTexture; render textures hold no pixels here, so the
        // block becomes blank.
        public void ReadPixels(Rect source, int destX, int destY) {
            for (int y = 0; y < (int)source.height; y++)
                for (int x = 0; x < (int)source.width; x++)
                    SetPixel(destX + x, destY + y, new Color(0f, 0f, 0f, 0f));
        }

        /// <summary>
        /// Empty in this stub, whereas Unity uploads the changed pixels to the GPU; here, reads and
        /// encodes use the stored bytes directly.
        /// </summary>
        public void Apply() { }

        public bool LoadImage(byte[] bytes) {
            ImageResult img;
            try {
                img = ImageResult.FromMemory(bytes, StbImageSharp.ColorComponents.RedGreenBlueAlpha);
            } catch (Exception) {
                return false;
            }
            Resize(img.Width, img.Height);
            int row = img.Width * 4;
            for (int y = 0; y < img.Height; y++)
                Buffer.BlockCopy(img.Data, (img.Height - 1 - y) * row, data, y * row, row);
            return true;
        }

        public byte[] EncodeToPNG() {
            int row = width * 4;
            var top = new byte[data.Length];
            for (int y = 0; y < height; y++)
                Buffer.BlockCopy(data, (height - 1 - y) * row, top, y * row, row);
            using var ms = new MemoryStream();
            new ImageWriter().WritePng(top, width, height, StbImageWriteSharp.ColorComponents.RedGreenBlueAlpha, ms);
            return ms.ToArray();
        }
    }

    public class RenderTexture : Texture {
        public static RenderTexture active;
        public bool isPowerOfTwo;

        /// <summary>
        /// Depth and format are ignored in this stub, while Unity uses them to set up the texture.
        /// </summary>
        public RenderTexture(int width, int height, int depth, RenderTextureFormat format) {
            this.width = width;
            this.height = height;
        }
    }

    public class Sprite : Object {
        public Texture2D texture { get; private set; }
        public Rect rect { get; private set; }
        // In pixels from the rect's bottom-left corner, as Unity gives it.
        public Vector2 pivot { get; private set; }
        public float pixelsPerUnit { get; private set; }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) {
            return Create(texture, rect, pivot, 100f);
        }

        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot, float pixelsPerUnit) {
            return new Sprite {
                texture = texture, rect = rect, pixelsPerUnit = pixelsPerUnit,
                pivot = new Vector2(pivot.x * rect.width, pivot.y * rect.height)
            };
        }
    }

    public class TextAsset : Object {
        readonly byte[] data;

        public TextAsset(byte[] bytes) {
            data = bytes;
        }

        public byte[] bytes { get { return data; } }
        public string text { get { return Encoding.UTF8.GetString(data); } }
        public override string ToString() { return text; }
    }
}
