/*
 * Picks the phone or tablet GUI scene at startup from the screen's rounded physical diagonal,
 * using 7 inches as the cutoff.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class GUILoader : MonoBehaviour
{
    private float diagonalInches;
    private float width;
    private float height;
    private float hyp;

    private void Awake()
    {
        if (ScreenInch() <= 7)
        {
            SceneManager.LoadScene("GUI-Phone");
        }
        else if (ScreenInch() > 7)
        {
       
            SceneManager.LoadScene("GUI-Tablet");
        }
    }

    public int ScreenInch()
    {
        width = Screen.width * Screen.width;
        height = Screen.height * Screen.height;
        hyp = width + height;
        hyp = Mathf.Sqrt(hyp);
        // For example, 1080x1920 pixels at 440 dpi gives about 2203 pixels, or 5.0 inches, so the
        // phone scene loads.
        diagonalInches = hyp / Screen.dpi;

        // Math.Round rounds to even, so 7.5 gives 8 (tablet) while 6.5 gives 6 (phone).
        return (int) Math.Round(diagonalInches, 0);
    }
}
