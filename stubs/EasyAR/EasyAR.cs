// Stand-in for the EasyAR SDK: image targets named after their pages, an image tracker that
// follows the pages the host holds in front of the AR camera, and the camera device's focus modes.
using System;
using System.Collections.Generic;
using UnityEngine;

namespace EasyAR
{
    public class Target
    {
        public int Id;
        public string Name;
    }

    public class TargetAbstractBehaviour : MonoBehaviour
    {
        public event Action<TargetAbstractBehaviour> TargetFound;
        public event Action<TargetAbstractBehaviour> TargetLost;
        internal bool tracked;

        internal void RaiseFound() => TargetFound?.Invoke(this);
        internal void RaiseLost() => TargetLost?.Invoke(this);
    }

    public class ImageTargetBaseBehaviour : TargetAbstractBehaviour
    {
        static int lastId;
        Target target;
        /// <summary>The page's name.</summary>
        public string Name = "";

        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetLoad;
        public event Action<ImageTargetBaseBehaviour, ImageTrackerBaseBehaviour, bool> TargetUnload;

        public Target Target => target ??= new Target { Id = ++lastId, Name = Name };

        protected virtual void Awake()
        {
        }

        /// <summary>The target is loaded into the scene's tracker when it starts.</summary>
        protected virtual void Start()
        {
            TargetLoad?.Invoke(this, Engine.FindAll<ImageTrackerBaseBehaviour>().Find(t => t.gameObject.activeInHierarchy), true);
        }
    }

    public class ImageTargetBehaviour : ImageTargetBaseBehaviour
    {
    }

    public class ImageTrackerBaseBehaviour : MonoBehaviour
    {
    }

    /// <summary>
    /// Runs on the AR camera, so it follows the pages only while that camera is active. A page shown
    /// makes its target active, posed in front of the camera and moved by the page's offset, and
    /// raises TargetFound; a page taken away raises TargetLost and the target goes inactive.
    /// </summary>
    public class ImageTrackerBehaviour : ImageTrackerBaseBehaviour
    {
        /// <summary>The pages the host holds in front of the camera, by name, with their offsets.</summary>
        public static Dictionary<string, Vector2> shownPages = new Dictionary<string, Vector2>();
        public float distance = 2f;

        void Update()
        {
            foreach (ImageTargetBaseBehaviour t in Engine.FindAll<ImageTargetBaseBehaviour>())
            {
                if (shownPages.TryGetValue(t.Name, out Vector2 offset))
                {
                    t.transform.position = transform.position + transform.rotation * new Vector3(offset.x, offset.y, distance);
                    t.transform.rotation = transform.rotation * Quaternion.Euler(-90, 0, 0);
                    if (!t.tracked)
                    {
                        t.tracked = true;
                        t.gameObject.SetActive(true);
                        t.RaiseFound();
                    }
                }
                else if (t.tracked)
                {
                    t.tracked = false;
                    t.RaiseLost();
                    t.gameObject.SetActive(false);
                }
            }
        }
    }

    public class CameraDeviceBaseBehaviour : MonoBehaviour
    {
        public enum FocusMode { Normal, Triggerauto, Continousauto, Infinity, Macro }

        /// <summary>Whether the device's camera has continuous autofocus; set by the host.</summary>
        public static bool continuousAutofocusSupported = true;
        public FocusMode focusMode = FocusMode.Normal;

        /// <summary>False when the camera lacks the mode.</summary>
        public bool SetFocusMode(FocusMode mode)
        {
            if (mode == FocusMode.Continousauto && !continuousAutofocusSupported)
            {
                return false;
            }
            focusMode = mode;
            return true;
        }
    }

    public class CameraDeviceBehaviour : CameraDeviceBaseBehaviour
    {
    }
}
