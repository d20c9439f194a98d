using UnityEngine;

/// <summary>
/// Resizes by drawing on the GPU into a RenderTexture and reading the result back.
/// </summary>
public class TextureScaler
{
    //Resize texture with buildin NPOT texture support
    public static Texture2D scaled(Texture2D src, int width, int height, FilterMode mode = FilterMode.Trilinear)
    {
        Rect texR = new Rect(0, 0, width, height);
        // _gpu_scale leaves its RenderTexture as the active target, which ReadPixels reads from.
        _gpu_scale(src, width, height, mode);

        //Get rendered data back to Texture
        Texture2D result = new Texture2D(width, height, TextureFormat.ARGB32, true);
        result.Resize(width, height);

        //Update new texture
        result.ReadPixels(texR, 0, 0, true);
        result.Apply(true);
        // Frees the RenderTexture that _gpu_scale left active, so later reads come from the screen.
        Object.Destroy(RenderTexture.active);
        RenderTexture.active = null;
        return result;
    }


    //Resize texture with buildin NPOT support
    public static void scale(Texture2D tex, int width, int height, FilterMode mode = FilterMode.Trilinear)
    {
        Rect texR = new Rect(0, 0, width, height);
        _gpu_scale(tex, width, height, mode);

        // Update new texture
        tex.Resize(width, height);
        tex.ReadPixels(texR, 0, 0, true);
        tex.Apply(true);
        Object.Destroy(RenderTexture.active);
        RenderTexture.active = null;
    }

    // ***************
    // *** HELPER ****
    // ***************

    static void _gpu_scale(Texture2D src, int width, int height, FilterMode fmode)
    {
        //We need the source texture in VRAM because we render with it
        src.filterMode = fmode;
        // Uploads the current pixels and mipmaps so the draw uses them with the chosen filter.
        src.Apply(true);

        //Using RTT for rendering
        RenderTexture rtt = new RenderTexture(width, height, 32);
        Graphics.SetRenderTarget(rtt);

        //Setup 2D matrix in range 0..1, so nobody needs to care about sized
        GL.LoadPixelMatrix(0, 1, 1, 0);

        //Then clear and draw the texture to fill the entire RTT.
        GL.Clear(true, true, new Color(0, 0, 0, 0));
        Graphics.DrawTexture(new Rect(0, 0, 1, 1), src);
    }
}
