// Stand-in for Unity's rendering side, with no renderer behind it: the screen is a pixel buffer,
// textures and render targets hold pixels, ReadPixels copies from the active target or the screen,
// DrawTexture scales a texture into the active target; materials keep their vectors, matrices and
// main texture; the camera has a perspective projection.
using System;
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
    public enum TextureFormat { RGB24, ARGB32, RGBA32 }
    public enum FilterMode { Point, Bilinear, Trilinear }

    public struct Resolution
    {
        public int width, height, refreshRate;
        public override string ToString() => width + " x " + height + " @ " + refreshRate + "Hz";
    }

    public static class Screen
    {
        static Resolution resolution;
        /// <summary>The screen's pixels, row 0 at the bottom. Nothing draws into them.</summary>
        internal static Color32[] pixels = new Color32[0];

        public static int width => resolution.width;
        public static int height => resolution.height;
        /// <summary>Settable by the host, which plays the device.</summary>
        public static float dpi { get; set; }
        public static Resolution currentResolution => resolution;

        public static void SetResolution(int width, int height, bool fullscreen)
        {
            resolution = new Resolution { width = width, height = height, refreshRate = 60 };
            pixels = new Color32[width * height];
        }
    }

    public static class SystemInfo
    {
        public static Rendering.GraphicsDeviceType graphicsDeviceType => Rendering.GraphicsDeviceType.OpenGLES3;
    }

    public class Texture : Object
    {
        public int width, height;
        public FilterMode filterMode = FilterMode.Bilinear;
        internal Color32[] pixels = new Color32[0];

        internal void Allocate(int w, int h)
        {
            width = w;
            height = h;
            pixels = new Color32[w * h];
        }
    }

    public class Texture2D : Texture
    {
        public Texture2D(int width, int height, TextureFormat textureFormat = TextureFormat.RGBA32, bool mipChain = true)
        {
            Allocate(width, height);
        }

        public bool Resize(int width, int height)
        {
            Allocate(width, height);
            return true;
        }

        /// <summary>Copies a rectangle of the active render target, or of the screen, into this texture.</summary>
        public void ReadPixels(Rect source, int destX, int destY, bool recalculateMipMaps = true)
        {
            (Color32[] from, int w, int h) = Graphics.Target();
            for (int y = 0; y < (int)source.height; y++)
            {
                for (int x = 0; x < (int)source.width; x++)
                {
                    int sx = (int)source.x + x, sy = (int)source.y + y, dx = destX + x, dy = destY + y;
                    if (sx < w && sy < h && dx < width && dy < height)
                    {
                        pixels[dy * width + dx] = from[sy * w + sx];
                    }
                }
            }
        }

        /// <summary>Nothing to upload without a GPU.</summary>
        public void Apply(bool updateMipmaps = true)
        {
        }

        public Color32[] GetPixels32() => (Color32[])pixels.Clone();
        public void SetPixels32(Color32[] colors) => pixels = (Color32[])colors.Clone();
    }

    public class RenderTexture : Texture
    {
        public static RenderTexture active;

        public RenderTexture(int width, int height, int depth)
        {
            Allocate(width, height);
        }
    }

    public static class Graphics
    {
        internal static (Color32[], int, int) Target()
        {
            return RenderTexture.active != null
                ? (RenderTexture.active.pixels, RenderTexture.active.width, RenderTexture.active.height)
                : (Screen.pixels, Screen.width, Screen.height);
        }

        public static void SetRenderTarget(RenderTexture rt) => RenderTexture.active = rt;

        /// <summary>
        /// Scales the texture into the rectangle of the active target, nearest pixel. The rectangle is
        /// in the pixel matrix's units (GUI style, y down), screen pixels until GL.LoadPixelMatrix.
        /// </summary>
        public static void DrawTexture(Rect screenRect, Texture texture)
        {
            (Color32[] to, int w, int h) = Target();
            float[] m = GL.pixelMatrix ?? new float[] { 0, w, h, 0 };
            for (int py = 0; py < h; py++)
            {
                float v = (m[2] + (py + 0.5f) / h * (m[3] - m[2]) - screenRect.y) / screenRect.height;
                for (int px = 0; px < w; px++)
                {
                    float u = (m[0] + (px + 0.5f) / w * (m[1] - m[0]) - screenRect.x) / screenRect.width;
                    if (u >= 0 && u < 1 && v >= 0 && v < 1)
                    {
                        int sx = (int)(u * texture.width), sy = texture.height - 1 - (int)(v * texture.height);
                        to[py * w + px] = texture.pixels[sy * texture.width + sx];
                    }
                }
            }
        }
    }

    public static class GL
    {
        internal static float[] pixelMatrix;

        public static void LoadPixelMatrix(float left, float right, float bottom, float top) => pixelMatrix = new[] { left, right, bottom, top };

        public static void Clear(bool clearDepth, bool clearColor, Color backgroundColor)
        {
            (Color32[] to, int w, int h) = Graphics.Target();
            Array.Fill(to, (Color32)backgroundColor);
        }

        /// <summary>OpenGL ES keeps the projection as it is, whether or not it renders into a texture.</summary>
        public static Matrix4x4 GetGPUProjectionMatrix(Matrix4x4 proj, bool renderIntoTexture) => proj;
    }

    public class Material : Object
    {
        public Texture mainTexture;
        internal Dictionary<string, Vector4> vectors = new Dictionary<string, Vector4>();
        internal Dictionary<string, Matrix4x4> matrices = new Dictionary<string, Matrix4x4>();

        public void SetVector(string name, Vector4 value) => vectors[name] = value;
        public void SetMatrix(string name, Matrix4x4 value) => matrices[name] = value;
    }

    public class Sprite : Object
    {
    }

    public class Renderer : Component
    {
        public bool enabled = true;
        Material[] materials = new Material[1];

        /// <summary>A copy, as in Unity: set the array back to change it.</summary>
        public Material[] sharedMaterials
        {
            get { return (Material[])materials.Clone(); }
            set { materials = (Material[])value.Clone(); }
        }

        public Material material
        {
            get { return materials[0]; }
            set { materials[0] = value; }
        }
    }

    public class MeshRenderer : Renderer
    {
    }

    public class SkinnedMeshRenderer : Renderer
    {
    }

    public class Mesh : Object
    {
        public Bounds bounds;
    }

    public class MeshFilter : Component
    {
        public Mesh mesh;
    }

    public class Camera : Behaviour
    {
        public float fieldOfView = 60f;
        public float nearClipPlane = 0.3f;
        public float farClipPlane = 1000f;

        /// <summary>The first active camera tagged MainCamera.</summary>
        public static Camera main => GameObject.FindGameObjectsWithTag("MainCamera").Select(g => g.GetComponent<Camera>()).FirstOrDefault(c => c != null && c.enabled);

        public Matrix4x4 projectionMatrix => Matrix4x4.Perspective(fieldOfView, (float)Screen.width / Screen.height, nearClipPlane, farClipPlane);

        /// <summary>Camera space looks down -z, as in OpenGL.</summary>
        public Matrix4x4 worldToCameraMatrix => Matrix4x4.Scale(new Vector3(1, 1, -1)) * Matrix4x4.Rotate(Quaternion.Inverse(transform.rotation)) * Matrix4x4.Translate(-transform.position);

        public Vector3 WorldToViewportPoint(Vector3 position)
        {
            Vector4 view = worldToCameraMatrix.Multiply(new Vector4(position.x, position.y, position.z, 1));
            Vector4 clip = projectionMatrix.Multiply(view);
            return new Vector3((clip.x / clip.w + 1) / 2, (clip.y / clip.w + 1) / 2, -view.z);
        }
    }
}

namespace UnityEngine.Rendering
{
    public enum GraphicsDeviceType { OpenGLES3 }
}
