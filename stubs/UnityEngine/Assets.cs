// Stands in for the Unity engine's assets and the components that draw, sound and animate.
// Nothing is drawn or heard: pictures are blank (a PNG's size is read, a blank PNG is written),
// an Animator keeps its parameters, an AudioSource its clip and playing flag.
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;

namespace UnityEngine
{
    public class Texture : Object
    {
        internal int w = 2, h = 2;

        public int width { get { return w; } }
        public int height { get { return h; } }
    }

    public enum TextureFormat { ARGB32 = 5 }

    public sealed class Texture2D : Texture
    {
        byte[] png;   // the picture it was loaded from, as long as it is unchanged

        internal Texture2D() { }

        public Texture2D(int width, int height) { w = width; h = height; }

        /// <summary>
        /// The format and mipmap arguments are ignored, unlike Unity, which uses them to choose the
        /// pixel layout and the mip chain.
        /// </summary>
        public Texture2D(int width, int height, TextureFormat format, bool mipmap) : this(width, height) { }

        public bool LoadImage(byte[] data)
        {
            if (data == null || data.Length < 24) return false;
            if (data[0] == 0x89 && data[1] == 'P' && data[2] == 'N' && data[3] == 'G')
            {
                w = BigEndian(data, 16, 4); h = BigEndian(data, 20, 4);
                png = data;
                return true;
            }
            for (int i = 2; i + 8 < data.Length && data[0] == 0xFF && data[1] == 0xD8; i++)
                if (data[i] == 0xFF && (data[i + 1] == 0xC0 || data[i + 1] == 0xC2))
                {
                    h = BigEndian(data, i + 5, 2); w = BigEndian(data, i + 7, 2);
                    png = null;
                    return true;
                }
            return false;
        }

        public bool Resize(int width, int height) { w = width; h = height; png = null; return true; }

        public void Apply() { }

        /// <summary>
        /// Gives back the loaded bytes unchanged, or a blank picture after a resize or a JPEG load,
        /// where Unity encodes the texture's current pixels.
        /// </summary>
        public byte[] EncodeToPNG() { return png ?? BlankPng(w, h); }

        static int BigEndian(byte[] d, int at, int n)
        {
            int v = 0;
            for (int i = 0; i < n; i++) v = v << 8 | d[at + i];
            return v;
        }

        // a transparent RGBA picture
        internal static byte[] BlankPng(int width, int height)
        {
            byte[] raw = new byte[(width * 4 + 1) * height];
            MemoryStream z = new MemoryStream();
            z.WriteByte(0x78); z.WriteByte(0x9C);
            using (DeflateStream d = new DeflateStream(z, CompressionMode.Compress, true)) d.Write(raw, 0, raw.Length);
            uint a = 1, b = 0;
            foreach (byte x in raw) { a = (a + x) % 65521; b = (b + a) % 65521; }
            WriteInt(z, (int)(b << 16 | a));
            MemoryStream png = new MemoryStream();
            png.Write(new byte[] { 0x89, 0x50, 0x4E, 0x47, 0x0D, 0x0A, 0x1A, 0x0A }, 0, 8);
            MemoryStream ihdr = new MemoryStream();
            WriteInt(ihdr, width); WriteInt(ihdr, height);
            ihdr.Write(new byte[] { 8, 6, 0, 0, 0 }, 0, 5);
            Chunk(png, "IHDR", ihdr.ToArray());
            Chunk(png, "IDAT", z.ToArray());
            Chunk(png, "IEND", new byte[0]);
            return png.ToArray();
        }

        static void WriteInt(Stream s, int v)
        {
            s.WriteByte((byte)(v >> 24)); s.WriteByte((byte)(v >> 16)); s.WriteByte((byte)(v >> 8)); s.WriteByte((byte)v);
        }

        static void Chunk(Stream s, string type, byte[] data)
        {
            WriteInt(s, data.Length);
            byte[] body = new byte[4 + data.Length];
            for (int i = 0; i < 4; i++) body[i] = (byte)type[i];
            data.CopyTo(body, 4);
            s.Write(body, 0, body.Length);
            uint crc = 0xFFFFFFFF;
            foreach (byte x in body)
            {
                crc ^= x;
                for (int k = 0; k < 8; k++) crc = (crc & 1) != 0 ? 0xEDB88320 ^ (crc >> 1) : crc >> 1;
            }
            WriteInt(s, (int)~crc);
        }
    }

    public sealed class Sprite : Object
    {
        internal Sprite() { }

        public Texture2D texture { get; internal set; }
    }

    public sealed class Material : Object
    {
        internal Material() { }
    }

    public sealed class PhysicMaterial : Object { }

    public sealed class AudioClip : Object
    {
        internal AudioClip() { }
    }

    public sealed class AnimationCurve { }

    public sealed class Mesh : Object
    {
        public Vector3[] vertices { get; set; }
        public Vector2[] uv { get; set; }
        public int[] triangles { get; set; }

        public void Clear() { vertices = new Vector3[0]; uv = new Vector2[0]; triangles = new int[0]; }

        /// <summary>
        /// Does nothing here, where Unity computes normals from the triangles.
        /// </summary>
        public void RecalculateNormals() { }
    }

    public sealed class Animator : Behaviour
    {
        readonly Dictionary<string, object> parameters = new Dictionary<string, object>();

        public float speed { get; set; }

        public Animator() { speed = 1; }

        // the animation event at the end of the clip a trigger plays: the method it calls on the object's scripts
        // (the prefab's animator controller holds them; the host names them with Host.AnimationEvent)
        internal readonly Dictionary<string, List<KeyValuePair<string, object>>> clipEndEvents = new Dictionary<string, List<KeyValuePair<string, object>>>();

        public void SetBool(string name, bool value) { parameters[name] = value; }

        public void SetTrigger(string name)
        {
            parameters[name] = true;
            List<KeyValuePair<string, object>> events;
            if (clipEndEvents.TryGetValue(name, out events)) Queue(events, 0);
        }

        void Queue(List<KeyValuePair<string, object>> events, int i)
        {
            if (i < events.Count) Engine.Queue(() => { if (!this) return; gameObject.SendMessage(events[i].Key, events[i].Value); Queue(events, i + 1); });
        }
    }

    public sealed class AudioSource : Behaviour
    {
        public AudioClip clip { get; set; }
        public bool isPlaying { get; private set; }

        /// <summary>
        /// isPlaying stays true until Stop, unlike Unity, where it turns false when a non-looping
        /// clip ends.
        /// </summary>
        public void Play() { isPlaying = true; }
        public void Stop() { isPlaying = false; }
    }

    public sealed class Camera : Behaviour
    {
        public float orthographicSize { get; set; }

        /// <summary>
        /// The ray starts at the screen point itself and points along world forward, ignoring the
        /// camera's position and projection, which Unity applies.
        /// </summary>
        public Ray ScreenPointToRay(Vector3 position) { return new Ray(position, Vector3.forward); }
    }

    public enum RenderMode { ScreenSpaceOverlay = 0, ScreenSpaceCamera = 1, WorldSpace = 2 }

    public sealed class Canvas : Behaviour
    {
        public RenderMode renderMode { get; set; }
    }

    public class Renderer : Component
    {
        public Material material { get; set; }
    }

    public sealed class MeshRenderer : Renderer { }

    public sealed class LineRenderer : Renderer
    {
        readonly Dictionary<int, Vector3> positions = new Dictionary<int, Vector3>();

        /// <summary>
        /// Widths are ignored in this stub, unlike Unity, which sets the line's start and end
        /// width.
        /// </summary>
        public void SetWidth(float start, float end) { }
        public void SetPosition(int index, Vector3 position) { positions[index] = position; }
    }

    public sealed class MeshFilter : Component
    {
        public Mesh mesh { get; set; }
    }

    public class Collider : Component
    {
        public PhysicMaterial material { get; set; }
    }

    public sealed class MeshCollider : Collider { }

    public sealed class GUIText : Behaviour
    {
        public string text { get; set; }
    }
}
