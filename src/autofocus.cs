using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using EasyAR;

/// <summary>
/// This script controls EasyAR autofocus. It sets continuous autofocus; where that isn't supported,
/// autofocus is triggered at start, then every 2s, or every 5s when AR content is tracked.
/// </summary>
public class autofocus : MonoBehaviour
{
    private bool caFocusModeSet;
    private bool tFocusModeSet;
    private bool TriggerFocusEnabled;
    private int TriggerTime;
    /// <summary>
    /// Public and read on every pass, so setting it from outside changes the next retrigger
    /// interval from 2s to 5s.
    /// </summary>
    public bool Tracking;
    private CameraDeviceBehaviour cameraDevice;

    void Start()
    {
        //Setting CameraDevice
        cameraDevice = gameObject.GetComponent<CameraDeviceBehaviour>();
        //EasyAR won't focus isntantly, starting after 2s delay
        StartCoroutine(tryAutoFocusCamera());
    }

    IEnumerator tryAutoFocusCamera()
    {
        yield return new WaitForSeconds(2);

        // SetFocusMode returns false when continuous autofocus is unsupported, and only then does
        // the manual trigger loop start.
        caFocusModeSet = cameraDevice.SetFocusMode(CameraDeviceBaseBehaviour.FocusMode.Continousauto);
            
        if (!caFocusModeSet)
        {
            TriggerFocusEnabled = true;
            // Zero delay triggers the first focus at once, which is 2s after Start.
            StartCoroutine(TriggerAutoFocus(0));
        }
    }

    //Triggering focus manually at intervals.
    IEnumerator TriggerAutoFocus(int _triggerTime)
    {
        //Have to wait before triggering autofocus otherwise it will focus instantly.
        yield return new WaitForSeconds(_triggerTime);
        //Now to trigger autofocus.
        tFocusModeSet = cameraDevice.SetFocusMode(CameraDeviceBaseBehaviour.FocusMode.Triggerauto);
        Debug.Log("Focus camera EasyAR");

        // Each pass starts the next one, so a single loop keeps running while TriggerFocusEnabled
        // stays true.
        if (TriggerFocusEnabled == true)
        {
            //If book is being tracked, re-trigger autofocus at longer intervals
            if (Tracking == true)
            {
                StartCoroutine(TriggerAutoFocus(5));
                TriggerTime = 5;
            }
            else
            {
                //otherwise re-trigger autofocus every 2s
                StartCoroutine(TriggerAutoFocus(2));
                TriggerTime = 2;
            }

            
        }
    }
}
