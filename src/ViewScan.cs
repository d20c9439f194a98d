/*
 * Scan view that records itself in the static instance when Awake runs.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ViewScan : UIView
{
    public static ViewScan instance;

    private void Awake()
    {
        base.Awake();
        instance = this;
    }
}
