// Stand-in for the Unity engine API (UnityEngine): renderers, materials, textures (blank placeholders with a name and a size),
// sprites and the projector. Plain version for running the game's scripts outside the engine: nothing is drawn.
using System;
using System.Buffers.Binary;
using System.IO;
using System.IO.Compression;
using System.Text;

namespace UnityEngine
{
    public enum SkinQuality { Bone2 = 2 }

    public enum TextureFormat { RGB24 }

    public enum ScaleMode { StretchToFill }

    public class Renderer : Component
    {
        public bool enabled = true;
        private Material mat;

        public Material material
        {
            get => mat ??= new Material();
            set => mat = value;
        }

        // Each renderer of a clone has its own material.
        internal override void OnCloned() => mat = mat?.Copy();
    }

    public class MeshRenderer : Renderer { }

    public class SpriteRenderer : Renderer
    {
        public Sprite sprite;
    }

    public class SkinnedMeshRenderer : Renderer
    {
        public SkinQuality quality;
    }

    public class Projector : Component
    {
        public int ignoreLayers;
    }

    public class Material : Object
    {
        public Color color = Color.white;
        public Texture mainTexture;

        public Material() { }

        internal Material Copy() => (Material)MemberwiseClone();
    }

    public class Texture : Object
    {
        internal int w, h;

        internal Texture() { }

        public virtual int width => w;
        public virtual int height => h;
    }

    public class Texture2D : Texture
    {
        private static readonly byte[] Signature = { 137, 80, 78, 71, 13, 10, 26, 10 };

        public Texture2D(int width, int height) { w = width; h = height; }
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        // Takes the size from PNG bytes (the IHDR chunk); false if they are not a PNG.
        public bool LoadImage(byte[] data)
        {
            // Only PNG is read in this stub, and only its size; Unity also accepts JPG data and
            // loads the pixels themselves.
            if (data == null || data.Length < 24 || !data.AsSpan(0, 8).SequenceEqual(Signature) || Encoding.ASCII.GetString(data, 12, 4) != "IHDR")
                return false;
            w = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(16));
            h = BinaryPrimitives.ReadInt32BigEndian(data.AsSpan(20));
            return true;
        }

        /// <summary>
        /// Does nothing in this stub, while Unity copies pixels from the active render target into
        /// the texture.
        /// </summary>
        public void ReadPixels(Rect source, int destX, int destY) { }

        // A valid blank (black) 8-bit RGB PNG of the texture's size.
        public byte[] EncodeToPNG()
        {
            MemoryStream png = new MemoryStream();
            png.Write(Signature);
            byte[] ihdr = new byte[13];
            BinaryPrimitives.WriteInt32BigEndian(ihdr, w);
            BinaryPrimitives.WriteInt32BigEndian(ihdr.AsSpan(4), h);
            ihdr[8] = 8;   // bit depth
            ihdr[9] = 2;   // color type RGB
            Chunk("IHDR", ihdr);
            MemoryStream pixels = new MemoryStream();
            using (ZLibStream z = new ZLibStream(pixels, CompressionLevel.Optimal, true))
            {
                byte[] row = new byte[1 + w * 3];   // filter byte 0, then black pixels
                for (int y = 0; y < h; y++) z.Write(row);
            }
            Chunk("IDAT", pixels.ToArray());
            Chunk("IEND", new byte[0]);
            return png.ToArray();

            void Chunk(string type, byte[] data)
            {
                byte[] body = new byte[4 + data.Length];
                Encoding.ASCII.GetBytes(type, 0, 4, body, 0);
                data.CopyTo(body, 4);
                byte[] word = new byte[4];
                BinaryPrimitives.WriteInt32BigEndian(word, data.Length);
                png.Write(word);
                png.Write(body);
                BinaryPrimitives.WriteUInt32BigEndian(word, Crc(body));
                png.Write(word);
            }

            static uint Crc(byte[] bytes)
            {
                uint c = 0xFFFFFFFF;
                foreach (byte b in bytes)
                {
                    c ^= b;
                    for (int k = 0; k < 8; k++) c = (c & 1) != 0 ? 0xEDB88320 ^ (c >> 1) : c >> 1;
                }
                return ~c;
            }
        }
    }

    public class RenderTexture : Texture
    {
        public RenderTexture(int width, int height, int depth) { w = width; h = height; }

        public static RenderTexture active { get; set; }

        public void Release() { }
    }

    public class Sprite : Object
    {
        private Sprite() { }

        public Texture2D texture { get; private set; }

        /// <summary>
        /// The rect and pivot are ignored in this stub; Unity uses them for the sprite's area and
        /// origin.
        /// </summary>
        public static Sprite Create(Texture2D texture, Rect rect, Vector2 pivot) => new Sprite { texture = texture };
    }
}
