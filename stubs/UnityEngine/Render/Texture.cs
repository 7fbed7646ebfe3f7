// Stand-in for the Unity engine: Texture, Texture2D, RenderTexture and Sprite (sizes only, no pixels drawn).
using System;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public enum TextureFormat { Alpha8 = 1, RGB24 = 3, RGBA32 = 4, ARGB32 = 5 }
    public enum RenderTextureFormat { ARGB32 = 0, Depth = 1, ARGBHalf = 2, Default = 7, DefaultHDR = 9 }

    public class Texture : Object
    {
        public virtual int width { get; set; }
        public virtual int height { get; set; }
    }

    public class Texture2D : Texture
    {
        public TextureFormat format { get; }

        /// <summary>
        /// mipChain is ignored here; in Unity, true gives the texture a full mipmap chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat textureFormat, bool mipChain)
        { this.width = width; this.height = height; format = textureFormat; }

        // Nothing is rendered, so reading pixels and uploading them change nothing.
        public void ReadPixels(Rect source, int destX, int destY) { }
        public void Apply(bool updateMipmaps = true) { }

        // A valid PNG of blank (all zero) pixels at the texture's size.
        public byte[] EncodeToPNG()
        {
            bool alpha = format != TextureFormat.RGB24;
            int bpp = alpha ? 4 : 3, w = Math.Max(width, 1), h = Math.Max(height, 1);
            var raw = new byte[(w * bpp + 1) * h];
            var ms = new MemoryStream();
            ms.Write(new byte[] { 137, 80, 78, 71, 13, 10, 26, 10 });
            var ihdr = new byte[13];
            Be(ihdr, 0, (uint)w); Be(ihdr, 4, (uint)h); ihdr[8] = 8; ihdr[9] = (byte)(alpha ? 6 : 2);
            Chunk(ms, "IHDR", ihdr);
            var z = new MemoryStream();
            using (var zs = new ZLibStream(z, CompressionLevel.Optimal, true)) zs.Write(raw);
            Chunk(ms, "IDAT", z.ToArray());
            Chunk(ms, "IEND", new byte[0]);
            return ms.ToArray();
        }

        static void Be(byte[] b, int o, uint v) { b[o] = (byte)(v >> 24); b[o + 1] = (byte)(v >> 16); b[o + 2] = (byte)(v >> 8); b[o + 3] = (byte)v; }

        static void Chunk(Stream s, string type, byte[] data)
        {
            var len = new byte[4]; Be(len, 0, (uint)data.Length); s.Write(len);
            var body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            Array.Copy(data, 0, body, 4, data.Length);
            s.Write(body);
            uint c = 0xFFFFFFFF;
            foreach (byte b in body) { c ^= b; for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? (c >> 1) ^ 0xEDB88320 : c >> 1; }
            var crc = new byte[4]; Be(crc, 0, ~c); s.Write(crc);
        }
    }

    public class RenderTexture : Texture
    {
        /// <summary>
        /// Only a field here: setting it changes no render target, unlike Unity, where it makes
        /// that texture the current one.
        /// </summary>
        public static RenderTexture active;
        public int depth;
        public RenderTextureFormat format = RenderTextureFormat.ARGB32;

        RenderTexture() : this(Screen.width, Screen.height, 24) { } // an asset made in the editor
        public RenderTexture(int width, int height, int depth) { this.width = width; this.height = height; this.depth = depth; }
    }

    public class Sprite : Object
    {
    }
}
