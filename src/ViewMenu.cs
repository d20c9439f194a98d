/*
 * Menu view that records itself in the static instance on Awake and can switch to the scanner view
 * after a short delay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ViewMenu : UIView
{
    public static ViewMenu instance;


    public override void Awake()
    {
        base.Awake();
        instance = this;
    }

    public override void ViewWillAppear()
    {
        base.ViewWillAppear();
    }

    public void LoadScanner()
    {
        StartCoroutine(IEScannerLoad());
    }

    public IEnumerator IEScannerLoad()
    {
        // WaitForSeconds counts scaled time, so a zero time scale holds back the switch.
        yield return new WaitForSeconds(0.3f);
        ViewController.instance.ToLoadView("scanner", AnimationDirection.right);
    }
}
