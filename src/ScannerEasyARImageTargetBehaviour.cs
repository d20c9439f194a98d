/*
 * Extends the EasyAR image target so that finding it switches the app to its load view; the found,
 * lost, load and unload events are hooked in Awake and otherwise only logged.
 */
using UnityEngine;
using EasyAR;

public class ScannerEasyARImageTargetBehaviour : ImageTargetBehaviour
{

    protected override void Awake()
    {
        base.Awake();                   // !!! EasyARBehaviour must call Awake !!!
        TargetFound += OnTargetFound;
        TargetLost += OnTargetLost;
        TargetLoad += OnTargetLoad;
        TargetUnload += OnTargetUnload;
    }

    private void OnTargetFound(TargetAbstractBehaviour behaviour)
    {
        Debug.Log("Found: " + Target.Id);
        // The name passed on is from the first ImageTargetBehaviour on this object, which can be
        // this component itself.
        ViewController.instance.ToLoadView(gameObject.GetComponent<ImageTargetBehaviour>().Name, AnimationDirection.right);
    }

    private void OnTargetLost(TargetAbstractBehaviour behaviour)
    {
        // Losing the target only logs; the current view stays as it is.
        Debug.Log("Lost: " + Target.Id);
    }

    private void OnTargetLoad(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
    {
        Debug.Log("Load target (" + status + "): " + Target.Id + " (" + Target.Name
            + ")  -> " + tracker);
    }

    private void OnTargetUnload(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
    {
        Debug.Log("Unload target (" + status + "): " + Target.Id + " (" + Target.Name
            + ")  -> " + tracker);
    }
}
