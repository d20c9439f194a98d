// Stand-in for the NativeToolkit photo plug-in: SaveScreenshot writes the screen's pixels to an
// image file in the album folder (under Application.persistentDataPath) at the end of the frame,
// then raises OnScreenshotSaved with its path. StbImageWriteSharp encodes the image.
using System;
using System.IO;
using StbImageWriteSharp;
using UnityEngine;

public class NativeToolkit : MonoBehaviour
{
    public static event Action<string> OnScreenshotSaved;

    public static void SaveScreenshot(string fileName, string albumName = "MyScreenshots", string fileType = "jpg", Rect screenArea = default)
    {
        Engine.endOfFrame.Add(() =>
        {
            Rect area = screenArea.width > 0 ? screenArea : new Rect(0, 0, Screen.width, Screen.height);
            var shot = new Texture2D((int)area.width, (int)area.height, TextureFormat.RGB24, false);
            shot.ReadPixels(area, 0, 0);
            var data = new byte[shot.width * shot.height * 3];
            for (int i = 0; i < shot.pixels.Length; i++)
            {
                // Image files start at the top row; the screen's row 0 is at the bottom.
                Color32 c = shot.pixels[(shot.height - 1 - i / shot.width) * shot.width + i % shot.width];
                data[i * 3] = c.r;
                data[i * 3 + 1] = c.g;
                data[i * 3 + 2] = c.b;
            }
            string album = Path.Combine(Application.persistentDataPath, albumName);
            Directory.CreateDirectory(album);
            string path = Path.Combine(album, fileName + "_" + DateTime.Now.ToString("yyyyMMddHHmmssfff") + "." + fileType);
            using (FileStream file = File.Create(path))
            {
                var writer = new ImageWriter();
                if (fileType == "png") writer.WritePng(data, shot.width, shot.height, ColorComponents.RedGreenBlue, file);
                else writer.WriteJpg(data, shot.width, shot.height, ColorComponents.RedGreenBlue, file, 90);
            }
            OnScreenshotSaved?.Invoke(path);
        });
    }
}
