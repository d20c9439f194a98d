using System.Collections;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ViewLoading : UIView
{
    /// <summary>
    /// Shows the loading view, loads the scene and, once it has started, goes on to the scanner view
    /// for "scanner" or to the book view for a page.
    /// </summary>
    public void LoadScene(string sceneName, AnimationDirection direction)
    {
        ViewController.instance.ToViewLoading(direction);
        ViewController.instance.StartCoroutine(IELoadScene(sceneName));
    }

    IEnumerator IELoadScene(string sceneName)
    {
        // The scene is built at the end of this frame, and its Start runs before the next frame's
        // coroutines.
        SceneManager.LoadScene(sceneName);
        yield return null;

        if (sceneName == "scanner")
        {
            ViewController.instance.ToViewScan();
        }
        else
        {
            ViewController.instance.ToViewBookAR(sceneName);
        }
    }
}
