/*
 * Extends EasyAR's image target so that finding a page spawns the alien chosen in ExplorerSelector
 * as a prefab from Resources, and losing the page removes the model. Found and lost events, the
 * FindTarget and LoseTarget flags polled in Update, and the public access calls all lead into
 * OnTargetFound and OnTargetLost. Content appears only after TargetAllowAccess has set
 * allowContentAppear. A spawned model is wired into the ViewBookAR singleton (cameras, animator,
 * audio, pose) and receives the selector's current skin and a scenario animator flag.
 */
using UnityEngine;
using UnityEngine.Events;
using EasyAR;
using System;
using UnityEngine.UI;

public class VelnetixEasyARImageTargetBehaviour : ImageTargetBehaviour
{
    public BookScenario thisScenario;
    public string resourcePath = "";
    public GameObject sphereBg;
    public GameObject environmentRoot;
    public ParticleSystem spawnParticles;

    public Transform modelParent;
    public Vector3 modelLocalPosition, modelLocalEulerAngles, modelScale;
    public GameObject model;

    public event Action OnObjectFound;
    public GameObject environmentModel;
    public ParticleSystem additionalSceneParticles;
    public AudioSource sceneBgSound;

    private autofocus AF;
    public bool isTracking;
    public bool FindTarget, LoseTarget;
    bool allowContentAppear = false;
    float timeSinceStart;

    protected override void Awake()
    {
        base.Awake();
        TargetFound += OnTargetFound;
        TargetLost += OnTargetLost;
        TargetLoad += OnTargetLoad;
        TargetUnload += OnTargetUnload;
    }

    private void OnTargetLoad(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
    {
        Debug.Log("Load target (" + status + "): " + Target.Id + " (" + Target.Name + ")  -> " + tracker);
    }

    private void OnTargetUnload(ImageTargetBaseBehaviour behaviour, ImageTrackerBaseBehaviour tracker, bool status)
    {
        Debug.Log("Unload target (" + status + "): " + Target.Id + " (" + Target.Name + ")  -> " + tracker);
    }

    private void Update()
    {
        if (FindTarget)
        {
            // Cleared before the call because OnTargetFound sets FindTarget again. While it stays
            // set, until the target is lost, the handler reruns every frame, so found handling must
            // tolerate repeats.
            FindTarget = false;
            OnTargetFound(this);
        }

        if (LoseTarget)
        {
            // Checked after the found flag, so when both flags are set in one frame the loss is
            // handled last.
            LoseTarget = false;
            OnTargetLost(this);
        }

        timeSinceStart += Time.deltaTime;
    }

    public void TargetAllowAccess()
    {
        allowContentAppear = true;
        OnTargetFound(this);
    }

    private void OnTargetFound(TargetAbstractBehaviour behaviour)
    {
        // Registered as ViewBookAR's current target even while content is blocked.
        FindTarget = true;
        ViewBookAR.instance.currentTarget = this;

        Debug.Log("On Target found");
        if (allowContentAppear == false)
        {
            return;
        }

        // Repeated calls spawn nothing new while a model exists, but OnObjectFound is still raised
        // on each call.
        InstantiateCharacter();

        if (OnObjectFound != null)
        {
            OnObjectFound();
        }

        isTracking = true;
    }

    public void TargetRemoveAccess()
    {
        allowContentAppear = false;
        OnTargetLost(this);
    }

    public void TriggerModelUpdateOnReload()
    {
        // Expects a spawned model; unlike TriggerCharacterUpdate it does not check model for null
        // first.
        Destroy(model.gameObject);
        model = null;
        InstantiateCharacter();
    }

    public void InstantiateCharacter()
    {
        // Spawns only when no model exists and environmentModel is active in the hierarchy;
        // otherwise the call does nothing.
        if (model == null && environmentModel.gameObject.activeInHierarchy == true)
        {
            sphereBg.SetActive(false);

            SetResourcePath();

            // The prefab path comes from SetResourcePath, chosen by the selected alien type; the
            // instance is parented under modelParent and given the configured local pose.
            model = Instantiate(Resources.Load(resourcePath, typeof(GameObject))) as GameObject;
            model.transform.parent = modelParent;
            model.transform.localPosition = modelLocalPosition;
            model.transform.localEulerAngles = modelLocalEulerAngles;
            model.transform.localScale = modelScale;

            // The skin index chosen in the selector is applied to the new model, so the model
            // matches that choice.
            model.GetComponent<AlienAppearance>().SetCurrentMaterial(ExplorerSelector.instance.CurrentMaterial);
            ViewBookAR.instance.vrCamera = model.GetComponentInChildren<Camera>();
            ViewBookAR.instance.arCamera = GameObject.FindGameObjectWithTag("ARCamera");
            ViewBookAR.instance.sphereBg = sphereBg;
            ViewBookAR.instance.environmentRoot = environmentRoot;
            ViewBookAR.instance.currentAudioSource = model.GetComponent<AudioSource>();
            ViewBookAR.instance.currentAnimator = model.GetComponent<Animator>();

            // The pose is recorded after the local values above are set, so ViewBookAR holds the
            // spawn pose.
            ViewBookAR.instance.currentPosition = model.transform.localPosition;
            ViewBookAR.instance.currentRotation = model.transform.localRotation;
            // One animator bool is set per scenario; Loader and Jungle share land, and any other
            // scenario sets none.
            if (thisScenario == BookScenario.Water)
            {
                ViewBookAR.instance.currentAnimator.SetBool("water", true);
            }
            else if (thisScenario == BookScenario.Space)
            {
                ViewBookAR.instance.currentAnimator.SetBool("space", true);
            }
            else if ((thisScenario == BookScenario.Loader) || (thisScenario == BookScenario.Jungle))
            {
                ViewBookAR.instance.currentAnimator.SetBool("land", true);
            }

            spawnParticles.Play();

            if (additionalSceneParticles != null)
            {
                additionalSceneParticles.Play();
            }

            if (sceneBgSound != null)
            {
                sceneBgSound.Play();
            }
        }
    }

    private void OnTargetLost(TargetAbstractBehaviour behaviour)
    {
        // In VR mode the model, particles and sound are left as they are; the flags below are
        // cleared in either mode.
        if (ViewBookAR.instance.vrMode == false)
        {
            if (model != null)
            {
                // model is not set to null here; Unity's == treats a destroyed object as null once
                // destruction completes, which lets InstantiateCharacter spawn again.
                Destroy(model.gameObject);
            }

            // Unloads assets that are no longer referenced, such as those of the destroyed
            // instance.
            Resources.UnloadUnusedAssets();

            if (additionalSceneParticles != null)
            {
                additionalSceneParticles.Stop();
            }

            if (sceneBgSound != null)
            {
                sceneBgSound.Stop();
            }
        }

        FindTarget = false;
        isTracking = false;
    }

    public void TriggerCharacterUpdate()
    {
        // While the page is only partly in view no model has appeared yet; the capture spawns it.
        if (model != null)
        {
            Destroy(model.gameObject);
        }
        model = null;
        InstantiateCharacter();
    }

    private void SetResourcePath()
    {
        // Only Octo, Hulk and Astro set a path; for any other type resourcePath keeps its previous
        // value.
        if (ExplorerSelector.instance.currentAlien.alienType == AlienType.Octo)
        {
            resourcePath = "octo";
        }
        else if (ExplorerSelector.instance.currentAlien.alienType == AlienType.Hulk)
        {
            resourcePath = "hulk";
        }
        else if (ExplorerSelector.instance.currentAlien.alienType == AlienType.Astro)
        {
            resourcePath = "astro";
        }
    }
}
