/*
 * Builds in code every scene the runner can load, along with the explorer prefabs. The static
 * constructor maps each page name to its scenario and its collectables. Register then stores one
 * builder per scene name. Each builder creates an inactive root, fills it, and activates it only
 * at the end, so the new components see their fields already set. BuildUI makes the UI root with
 * its views, explorer selector and language manager. BuildScanner makes one inactive scan target
 * per page, and BuildPage makes a single page's target, content and collectables. Make, Tap,
 * Handlers, Caller and View wrap the repeated work of creating objects and wiring buttons.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using EasyAR;
using JoshH.UI;
using UnityEngine;
using UnityEngine.Events;
using UnityEngine.UI;
using Object = UnityEngine.Object;

/// <summary>
/// Unity's part that scene files and prefabs would play: builds each scene under an inactive root,
/// sets the fields as the scene would, then activates it; registers the three explorer prefabs.
/// </summary>
public static class Scenes
{
    /// <summary>
    /// Page name to scenario; its keys also name the page scenes and the scanner targets.
    /// </summary>
    public static readonly Dictionary<string, BookScenario> Levels = new Dictionary<string, BookScenario>();
    /// <summary>
    /// Page name to the names of its collectable items; the pages of one level share a single
    /// array.
    /// </summary>
    static readonly Dictionary<string, string[]> Collectables = new Dictionary<string, string[]>();
    /// <summary>The level whose scanner targets load their page through ScannerLoadScene.</summary>
    static readonly string[] Garden = { Constants.flower, Constants.veg, Constants.parrot, Constants.bugs };

    /// <summary>
    /// A static constructor runs before the class is first used, so Levels is full by the time
    /// Register iterates it.
    /// </summary>
    static Scenes()
    {
        Level(BookScenario.Water, new[] { "shell", "starfish" }, Constants.whale, Constants.shore, Constants.reef, Constants.ice, Constants.shipwreck);
        Level(BookScenario.Space, new[] { "star" }, Constants.liftoff, Constants.capsule, Constants.station, Constants.moon, Constants.mars);
        Level(BookScenario.Loader, new[] { "clock" }, Constants.kitchen, Constants.bedroom, Constants.garage);
        // The garden pages share the Loader scenario with the previous line but get a collectable
        // of their own, which is why they are listed separately.
        Level(BookScenario.Loader, new[] { "ladybird" }, Garden);
        Level(BookScenario.Jungle, new[] { "banana" }, Constants.monkey, Constants.elephant, Constants.rainforest);
    }

    /// <summary>
    /// A page listed twice keeps the scenario and collectables of its later listing.
    /// </summary>
    static void Level(BookScenario scenario, string[] collectables, params string[] pages)
    {
        foreach (string page in pages)
        {
            Levels[page] = scenario;
            Collectables[page] = collectables;
        }
    }

    public static void Register()
    {
        Scene("boot", root => Make("GUILoader", root).AddComponent<GUILoader>());
        Scene("GUI-Phone", BuildUI);
        Scene("GUI-Tablet", BuildUI);
        Scene("scanner", BuildScanner);
        foreach (string page in Levels.Keys)
        {
            // Since C# 5, each foreach iteration has its own variable, so each closure builds its
            // own page.
            Scene(page, root => BuildPage(root, page));
        }

        // The holder is inactive, which keeps the explorer templates out of the active hierarchy,
        // and DontDestroyOnLoad keeps them across scene loads.
        GameObject prefabs = new GameObject("Prefabs");
        prefabs.SetActive(false);
        Object.DontDestroyOnLoad(prefabs);
        foreach (AlienType type in Enum.GetValues(typeof(AlienType)))
        {
            // The key is the lower-case type name, such as "astro", which is also the name of the
            // prefab object.
            Engine.assets[type.ToString().ToLower()] = BuildExplorer(prefabs.transform, type);
        }
    }

    static void Scene(string name, Action<Transform> build)
    {
        // Nothing is built at registration; every load runs the builder again and makes a fresh
        // root.
        Engine.scenes[name] = () =>
        {
            Console.WriteLine("== scene " + name + " ==");
            GameObject root = new GameObject(name);
            // The root stays inactive while it is built, so components are activated only after
            // every field below has been set.
            root.SetActive(false);
            build(root.transform);
            root.SetActive(true);
        };
    }

    static GameObject Make(string name, Transform parent, string tag = "Untagged", bool active = true)
    {
        GameObject go = new GameObject(name) { tag = tag };
        // Passing false keeps local coordinates, so positions set later are relative to the
        // parent.
        go.transform.SetParent(parent, false);
        go.SetActive(active);
        return go;
    }

    static T Add<T>(string name, Transform parent) where T : Component => Make(name, parent).AddComponent<T>();

    static Text Label(string name, Transform parent, string text)
    {
        Text label = Add<Text>(name, parent);
        label.text = text;
        return label;
    }

    /// <summary>A button with a click sound, whose taps call the action.</summary>
    static Button Tap(string name, Transform parent, UnityAction action = null)
    {
        GameObject go = Make(name, parent);
        go.AddComponent<ClickSound>().sound = new AudioClip { name = "click", length = 0.2f };
        // No Button is added directly here; GetComponent finds the one that came with ClickSound,
        // so Tap depends on it.
        Button button = go.GetComponent<Button>();
        if (action != null)
        {
            // Without an action the button is left plain, for Caller or extra listeners to wire.
            button.onClick.AddListener(action);
        }
        return button;
    }

    /// <summary>Buttons named after the handlers of the target that they call.</summary>
    static void Handlers(Transform parent, object target, params string[] names)
    {
        foreach (string name in names)
        {
            // Binds the target's instance method of that name, which must take no arguments and
            // return void, or CreateDelegate throws while the scene is built. Because names match,
            // "click Back" calls the book view's Back.
            Tap(name, parent, (UnityAction)Delegate.CreateDelegate(typeof(UnityAction), target, name));
        }
    }

    static CanvasGroup Group(string name, Transform parent) => Add<CanvasGroup>(name, parent);

    static T View<T>(string name, Transform parent) where T : UIView
    {
        // The CanvasGroup is added first, so the view finds it on its own object.
        return Group(name, parent).gameObject.AddComponent<T>();
    }

    static void Localised(Text text, int row, bool forceReloadOnEnable = false)
    {
        UILabelReceiver receiver = text.gameObject.AddComponent<UILabelReceiver>();
        receiver.address = new Vector2(1, row);
        receiver.forceReloadOnEnable = forceReloadOnEnable;
    }

    /// <summary>
    /// Serves both the phone and tablet UI scenes; DontDestroy also makes Look print this tree in
    /// UI mode.
    /// </summary>
    static void BuildUI(Transform root)
    {
        root.gameObject.AddComponent<DontDestroy>();
        ViewController controller = root.gameObject.AddComponent<ViewController>();
        root.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "swipe", length = 0.3f };
        root.gameObject.AddComponent<UserManager>();

        controller.viewSplash = View<UIView>("Splash", root);
        Localised(Label("Title", controller.viewSplash.transform, "Title"), 1);
        Button start = Tap("Start", controller.viewSplash.transform);
        Localised(start.gameObject.AddComponent<Text>(), 2);
        // The menu's scan method is wired as a coroutine below, while ToViewMenu is a plain call.
        Caller(start, controller, "ToViewMenu", false);

        ViewMenu menu = View<ViewMenu>("Menu", root);
        controller.viewMenu = menu;
        Localised(Label("MenuTitle", menu.transform, "Menu"), 3);
        Button scan = Tap("Scan", menu.transform);
        Localised(scan.gameObject.AddComponent<Text>(), 4);
        Caller(scan, menu, "IEScannerLoad", true);

        controller.viewScan = View<ViewScan>("Scanner", root);
        Localised(Label("Hint", controller.viewScan.transform, "Hint"), 5, true);
        controller.viewBookAR = BuildBookView(root);
        controller.viewLoading = View<ViewLoading>("Loading", root);
        Label("LoadingText", controller.viewLoading.transform, "Loading...");

        Transform explorers = Make("Explorers", root).transform;
        ExplorerSelector selector = Add<ExplorerSelector>("ExplorerSelector", root);
        // One alien per AlienType in declaration order, and Astro, the first, starts selected.
        selector.alienTypes = Enum.GetValues(typeof(AlienType)).Cast<AlienType>().Select(t => BuildAlien(explorers, t)).ToArray();
        selector.currentAlien = selector.alienTypes[0];

        LanguageManager languages = Add<LanguageManager>("LanguageManager", root);
        languages.audioSource = languages.gameObject.AddComponent<AudioSource>();
        languages.collectedSound = new AudioClip { name = "chime", length = 1f };
        languages.english = Resources.Load<TextAsset>("Languages/english");
        languages.german = Resources.Load<TextAsset>("Languages/german");
        languages.french = Resources.Load<TextAsset>("Languages/french");
        languages.spanish = Resources.Load<TextAsset>("Languages/spanish");
        foreach (string language in new[] { "english", "german", "french", "spanish" })
        {
            // Each lambda captures its own loop variable, so every button passes its own language
            // name.
            Tap(language, menu.transform, () => languages.UpdateLanguageChoice(language));
        }
    }

    static void Caller(Button button, MonoBehaviour script, string method, bool coroutine)
    {
        MethodCallerOnClick caller = button.gameObject.AddComponent<MethodCallerOnClick>();
        // The field names are spelled as the component declares them.
        caller.scriptWithMetod = script;
        caller.mehodToInvoke = method;
        caller.startingCourotine = coroutine;
    }

    static ViewBookAR BuildBookView(Transform root)
    {
        ViewBookAR book = View<ViewBookAR>("BookAR", root);
        book.gameObject.AddComponent<AudioSource>().clip = new AudioClip { name = "bump", length = 0.5f };
        book.uiNotInShot = Group("UI", book.transform);
        // The UI root and the group kept out of screenshots are the same object.
        book.ui = book.uiNotInShot.gameObject;
        Transform ui = book.ui.transform;

        book.buttonsRoot = Make("Buttons", ui);
        Handlers(book.buttonsRoot.transform, book, "Back", "ExplorerButton", "SwitchMode");
        Tap("PhotoMode", book.buttonsRoot.transform, () => book.ShowScreenshotFrame(true));
        Tap("HideUI", book.buttonsRoot.transform, () => book.ShowUI(false));
        book.scanButton = Tap("ScanAgain", book.buttonsRoot.transform, book.ScanAgain).gameObject;
        book.arButtons = Make("ARButtons", book.buttonsRoot.transform);
        foreach (string walk in new[] { "LeftButton", "RightButton", "ForwardButton" })
        {
            // Each hold button calls the book method named after itself while pressed and
            // ReleaseButton on release; the runner's press and release commands drive these.
            UIMomentaryButton hold = Add<UIMomentaryButton>(walk, book.arButtons.transform);
            hold.eventTarget = book;
            hold.methodNameOnPress = walk;
            hold.methodNameOnRelease = "ReleaseButton";
            hold.stateCall = CallState.whilePressed;
        }
        Handlers(book.arButtons.transform, book, "ResetButton");
        book.vrButtons = Make("VRButtons", book.buttonsRoot.transform, active: false);
        Label("VRHint", book.vrButtons.transform, "Look around");

        Transform collection = Make("Collection", ui).transform;
        // One button per distinct collectable across all levels: six, since no name repeats
        // between levels.
        foreach (string item in Collectables.Values.SelectMany(c => c).Distinct())
        {
            Button button = Tap(item, collection);
            button.gameObject.AddComponent<Text>();
            UICollected collected = button.gameObject.AddComponent<UICollected>();
            collected.tick = Add<Image>("Tick", button.transform);
            // Ticks start hidden.
            collected.tick.gameObject.SetActive(false);
        }

        book.instructionPopup = Group("InstructionPopup", ui);
        book.instructionPopup.alpha = 0;
        Label("Instruction", book.instructionPopup.transform, "Hold the book's page in front of the camera");
        Tap("CloseInstruction", book.instructionPopup.transform, () => book.PopupDeactivate(book.instructionPopup));

        book.factPopUp = Group("FactPopup", ui);
        book.factText = Label("FactText", book.factPopUp.transform, "");
        foreach (string language in new[] { "en", "de", "es", "fr" })
        {
            Button button = Tap(language, book.factPopUp.transform);
            // Each listener captures its own button, which it passes to ChangeLanguage.
            button.onClick.AddListener(() => book.ChangeLanguage(button));
        }
        Tap("CloseFact", book.factPopUp.transform, () => book.PopupDeactivate(book.factPopUp));

        book.explorerPopup = Group("ExplorerPopup", ui);
        Transform explorer = book.explorerPopup.transform;
        book.explorerInputField = Add<InputField>("ExplorerName", explorer);
        book.explorerTypeImage = Add<Image>("Silhouette", explorer);
        book.explorerColourGradient = Add<UIGradient>("Gradient", explorer);
        Handlers(explorer, book, "ExplorerTypeLeft", "ExplorerTypeRight", "ExplorerColourComboLeft", "ExplorerColourComboRight", "UpdateExplorerDetails");
        Tap("CloseExplorer", explorer, () => book.PopupDeactivate(book.explorerPopup));

        book.photoPopup = Group("PhotoPopup", ui);
        Label("PhotoSaved", book.photoPopup.transform, "Photo saved");
        Tap("ClosePhoto", book.photoPopup.transform, () => book.PopupDeactivate(book.photoPopup));

        book.messagePopup = Label("MessagePopup", ui, "Hold the whole page in view").gameObject;

        // The frame sits under the book view itself, outside the UI group, and starts inactive.
        book.pictureFrame = Make("PictureFrame", book.transform, active: false);
        Add<Image>("Frame", book.pictureFrame.transform).sprite = new Sprite { name = "picture frame" };
        book.uiNotInPhoto = Group("FrameButtons", book.pictureFrame.transform);
        Handlers(book.uiNotInPhoto.transform, book, "PhotoButton");
        Tap("CloseFrame", book.uiNotInPhoto.transform, () => book.ShowScreenshotFrame(false));
        Tap("ShowUI", book.transform, () => book.ShowUI(true));
        return book;
    }

    /// <summary>
    /// Consecutive pairs of colours form one skin, so Astro has three skins while Octo and Hulk
    /// have two each.
    /// </summary>
    static readonly Dictionary<AlienType, Color32[]> SkinColours = new Dictionary<AlienType, Color32[]>
    {
        [AlienType.Astro] = new[] { new Color32(230, 60, 60, 255), new Color32(250, 200, 40, 255), new Color32(60, 120, 230, 255), new Color32(140, 220, 250, 255), new Color32(60, 180, 80, 255), new Color32(200, 240, 120, 255) },
        [AlienType.Octo] = new[] { new Color32(150, 70, 200, 255), new Color32(240, 130, 220, 255), new Color32(240, 140, 40, 255), new Color32(250, 230, 120, 255) },
        [AlienType.Hulk] = new[] { new Color32(40, 160, 90, 255), new Color32(120, 230, 160, 255), new Color32(90, 90, 110, 255), new Color32(200, 200, 220, 255) },
    };

    static Material[] SkinMaterials(AlienType type)
    {
        // One material per colour pair, named as in "Astro skin 0".
        return Enumerable.Range(0, SkinColours[type].Length / 2).Select(i => new Material { name = type + " skin " + i }).ToArray();
    }

    /// <summary>An alien of the explorer selector, with its skins and the materials that show them.</summary>
    static Alien BuildAlien(Transform parent, AlienType type)
    {
        Alien alien = Add<Alien>(type.ToString(), parent);
        alien.alienName = type.ToString();
        alien.alienType = type;
        alien.alienSilhouette = new Sprite { name = type + " silhouette" };
        UIAlien ui = alien.GetComponent<UIAlien>();
        ui.type = type;
        Color32[] colours = SkinColours[type];
        // Skin i takes colours 2i and 2i+1; for example, skin 1 takes entries 2 and 3.
        ui.skins = Enumerable.Range(0, colours.Length / 2).Select(i => new ColourCombo { colourA = colours[2 * i], colourB = colours[2 * i + 1] }).ToArray();
        // UIAlien and AlienAppearance are not added here; GetComponent finds those that came with
        // the Alien component.
        alien.GetComponent<AlienAppearance>().materials = SkinMaterials(type);
        Body(alien.transform, type);
        return alien;
    }

    /// <summary>Child 0 of an alien: its skinned mesh, with two material slots for Astro.</summary>
    static void Body(Transform alien, AlienType type)
    {
        // The slots stay empty, so Astro's body prints "materials -; -" and the others print
        // "materials -".
        Add<SkinnedMeshRenderer>("Body", alien).sharedMaterials = new Material[type == AlienType.Astro ? 2 : 1];
    }

    static GameObject BuildExplorer(Transform parent, AlienType type)
    {
        string name = type.ToString().ToLower();
        GameObject explorer = Make(name, parent);
        explorer.AddComponent<AlienAppearance>().materials = SkinMaterials(type);
        Body(explorer.transform, type);
        foreach (string prop in new[] { "helmet", "tablet", "watermelon", "pizza", "map", "marker" })
        {
            // Each prop is tagged with its own name and gets a material of the same name.
            Make(prop, explorer.transform, prop).AddComponent<MeshRenderer>().material = new Material { name = prop };
        }
        GameObject jetpack = Make("jetpack", explorer.transform, "jetpack");
        if (type == AlienType.Octo) jetpack.AddComponent<SkinnedMeshRenderer>(); else jetpack.AddComponent<MeshRenderer>();

        AnimatorMeshController meshes = explorer.AddComponent<AnimatorMeshController>();
        // No Animator is added explicitly; GetComponent finds one that an earlier AddComponent
        // brought.
        meshes.animator = explorer.GetComponent<Animator>();
        meshes.animationClips = new[] { "idle", "walk", "sleep" }.Select(c => new AnimationClip { name = c }).ToArray();
        meshes.animator.animationClips = meshes.animationClips;
        // The explorer starts on the idle clip.
        meshes.animator.currentClip = meshes.animationClips[0];
        meshes.renderers = new List<Renderer> { Add<MeshRenderer>("dust", explorer.transform), Add<MeshRenderer>("nightcap", explorer.transform) };
        // Six flags, as many as the three clips times the two renderers above.
        meshes.states = new[] { false, false, true, false, false, true };

        explorer.AddComponent<AudioSource>();
        AudioSound sounds = explorer.AddComponent<AudioSound>();
        // Every public field of AudioSound gets a clip named after the explorer and the field
        // without "Sound": a field called jumpSound on astro gets "astro jump". Any public field
        // not typed for an AudioClip would make SetValue throw.
        foreach (var field in typeof(AudioSound).GetFields())
        {
            field.SetValue(sounds, new AudioClip { name = name + " " + field.Name.Replace("Sound", "") });
        }
        explorer.AddComponent<EventTrigger>();
        explorer.AddComponent<CharacterColliderDetection>();

        GameObject eyes = Make("VRCamera", explorer.transform);
        eyes.AddComponent<Camera>();
        // The camera object keeps a reference back to its explorer.
        eyes.AddComponent<VRCamera>().parent = explorer;
        return explorer;
    }

    /// <summary>The AR camera looks down from 2 units above the page; returns its render camera.</summary>
    static Camera ARCamera(Transform root)
    {
        GameObject arCamera = Make("ARCamera", root, "ARCamera");
        arCamera.transform.localPosition = new Vector3(0, 2, 0);
        arCamera.transform.localRotation = Quaternion.Euler(90, 0, 0);
        arCamera.AddComponent<CameraDeviceBehaviour>();
        arCamera.AddComponent<ImageTrackerBehaviour>();
        arCamera.AddComponent<autofocus>();
        // The render camera is a child tagged MainCamera, so it follows the AR camera's pose.
        return Make("RenderCamera", arCamera.transform, "MainCamera").AddComponent<Camera>();
    }

    static void BuildScanner(Transform root)
    {
        ARCamera(root);
        foreach (string page in Levels.Keys)
        {
            // Scan targets start inactive, one per page.
            GameObject target = Make(page, root, active: false);
            // Only garden pages load their page through ScannerLoadScene; every other page uses
            // the scanner target behaviour.
            if (Garden.Contains(page))
            {
                target.AddComponent<ImageTargetBehaviour>().Name = page;
                target.AddComponent<ScannerLoadScene>();
            }
            else
            {
                target.AddComponent<ScannerEasyARImageTargetBehaviour>().Name = page;
            }
        }
    }

    static void BuildPage(Transform root, string page)
    {
        Camera camera = ARCamera(root);
        CustomAutoColor colouring = Add<CustomAutoColor>("Colouring", root);
        VelnetixEasyARImageTargetBehaviour target = Add<VelnetixEasyARImageTargetBehaviour>(page, root);
        // Add leaves the object active, so it is switched off at once, and the target starts out
        // of view.
        target.gameObject.SetActive(false);
        target.Name = page;
        target.thisScenario = Levels[page];

        GameObject card = Make("Card", target.transform);
        card.AddComponent<MeshFilter>().mesh = new Mesh { bounds = new Bounds(Vector3.zero, new Vector3(10, 0, 10)) };
        // The mesh bounds of 10 by 10, scaled by 0.1 and 0.14, make a card 1 by 1.4 units, so the
        // corners at plus or minus 5 sit at plus or minus 0.5 in X and plus or minus 0.7 in Z.
        card.transform.localScale = new Vector3(0.1f, 1, 0.14f);
        foreach (Vector3 corner in new[] { new Vector3(-5, 0, 5), new Vector3(-5, 0, -5), new Vector3(5, 0, 5), new Vector3(5, 0, -5) })
        {
            Make("Corner", card.transform, "Corner").transform.localPosition = corner;
        }

        Transform content = Make("Content", target.transform).transform;
        target.environmentModel = target.environmentRoot = Make("Environment", content);
        // The same material goes on the environment's renderer and to the colouring component.
        colouring.coloringCustomMaterial = target.environmentModel.AddComponent<MeshRenderer>().material = new Material { name = page + " colouring" };
        target.modelParent = Make("ModelParent", content).transform;
        target.modelLocalPosition = new Vector3(0, 0, -0.3f);
        target.modelLocalEulerAngles = new Vector3(0, 0, 0);
        target.modelScale = new Vector3(0.1f, 0.1f, 0.1f);
        target.sphereBg = Make("SphereBackground", content, active: false);
        target.spawnParticles = Add<ParticleSystem>("SpawnParticles", content);
        target.additionalSceneParticles = Add<ParticleSystem>("SceneParticles", content);
        target.sceneBgSound = Add<AudioSource>("BackgroundSound", content);
        target.sceneBgSound.clip = new AudioClip { name = page + " background" };
        target.sceneBgSound.loop = true;

        float x = -0.3f;
        foreach (string collectable in Collectables[page])
        {
            GameObject item = Make(collectable, content);
            // x is raised before use, so items sit at X -0.1, 0.1 and so on; on a water page the
            // shell is at (-0.1, 0, 0.4) and the starfish at (0.1, 0, 0.4).
            item.transform.localPosition = new Vector3(x += 0.2f, 0, 0.4f);
            // The path is "Facts/" plus the item name, such as "Facts/shell".
            item.AddComponent<UICollectable>().factPath = "Facts/" + collectable;
            item.AddComponent<Collider>();
        }
        // The tags tell the colliders apart; the prewall at Z 0.55 stands between the collectables
        // at 0.4 and the wall at 0.65.
        Make("Wall", content, "walls").AddComponent<Collider>().transform.localPosition = new Vector3(0, 0, 0.65f);
        Make("Rock", content, "obstacle").AddComponent<Collider>().transform.localPosition = new Vector3(-0.4f, 0, 0);
        GameObject prewall = Make("Prewall", content, "prewall");
        prewall.AddComponent<Collider>().transform.localPosition = new Vector3(0, 0, 0.55f);
        Add<ParticleSystem>("Sparkles", prewall.transform);

        colouring.Card_Track = card;
        colouring.mainCamera = camera;
        colouring.parentAsset = content.gameObject;

        // Only the moon page gets the Square component and its two buttons.
        if (page == Constants.moon)
        {
            Square square = Add<Square>("Square", root);
            square.Card_Track = card;
            square.Earth = Make("Earth", content);
            square.Earth.AddComponent<MeshRenderer>().material = new Material { name = "Earth" };
            square.Frame = Make("Frame", content);
            square.Frame.AddComponent<MeshRenderer>().material = new Material { name = "Frame" };
            square.Te_Tran = new Texture2D(1, 1) { name = "transparent" };
            Tap("ColourSquare", square.transform, square.Btn_Color);
            Tap("RemoveColour", square.transform, square.RemoveTexture);
        }
    }
}
