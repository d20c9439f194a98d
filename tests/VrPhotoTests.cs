/*
 * Checks VR mode, photo mode, animation events, jetpack hiding, clip-driven props and click
 * sounds. OnPage gives each test a fresh App on the whale page with the explorer shown. SwitchMode
 * moves between the AR camera and the explorer's VR camera after a short transition and swaps the
 * button set and background; animation events are fired by name through the App's event command.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class VrPhotoTests
{
    static App OnPage()
    {
        var app = new App();
        app.ToPage("whale");
        return app;
    }

    [Fact]
    public void TheVrButtonSwitchesToTheExplorersCameraAndBack()
    {
        var app = OnPage();
        // At 0.2 s the AR camera still exists; by 0.4 s it is gone, the VR camera is on, the body
        // is hidden at the spawn point, and the colour manager is in VR too.
        app.Do("click SwitchMode", "wait 0.2");
        Assert.NotNull(app.Line("ARCamera"));
        app.Do("wait 0.2");
        Assert.Null(app.Line("ARCamera"));
        Assert.EndsWith("camera", app.Line("VRCamera"));
        Assert.Equal("Body: at (0.00, 0.00, -0.30) rot (0.00, 0.00, 0.00), hidden", app.Line("Body: at"));
        Assert.NotNull(app.Line("SphereBackground"));
        Assert.NotNull(app.Line("VRButtons"));
        Assert.Null(app.Line("ARButtons"));
        Assert.Null(app.Line("ScanAgain"));
        Assert.True(ViewBookAR.instance.colourManager.vrMode);

        // Tilting the device pitches the VR camera, whose local yaw stays 0, while the explorer
        // takes the yaw and keeps x and z rotation at 0.
        app.Do("tilt 30 40 10");
        Transform explorer = ViewBookAR.instance.currentAnimator.transform;
        Assert.Equal(0, ViewBookAR.instance.vrCamera.transform.localEulerAngles.y);
        Assert.NotEqual(0, ViewBookAR.instance.vrCamera.transform.localEulerAngles.x);
        Assert.Equal(new[] { 0f, 0f }, new[] { explorer.eulerAngles.x, explorer.eulerAngles.z });
        Assert.NotEqual(0, explorer.eulerAngles.y);

        // In VR, hiding the page keeps the explorer; back in AR its body shows Astro's two
        // materials again.
        app.Do("hide whale", "wait 0.5");
        Assert.NotNull(app.Line("astro(Clone)"));
        app.Do("show whale", "click SwitchMode", "wait 0.5");
        Assert.NotNull(app.Line("ARCamera"));
        Assert.EndsWith("materials Astro skin 0; Astro skin 0", app.Line("Body: at"));
        Assert.NotNull(app.Line("ARButtons"));
        Assert.False(ViewBookAR.instance.colourManager.vrMode);
    }

    [Fact]
    public void BeforeAnyExplorerTheVrButtonChangesNothing()
    {
        var app = new App();
        app.ToScanner();
        // With only part of the page in view there is no explorer, so SwitchMode leaves AR and its
        // buttons in place.
        app.Do("show whale 0.5 0", "wait 2.5", "click SwitchMode", "wait 0.5");
        Assert.False(ViewBookAR.instance.vrMode);
        Assert.NotNull(app.Line("ARCamera"));
        Assert.NotNull(app.Line("ARButtons"));
    }

    [Fact]
    public void ThePhotoIsSavedWithoutTheFrameButtonsThenThePopupOpensAndMemoryIsCleaned()
    {
        var app = OnPage();
        app.Do("click PhotoMode");
        Assert.Null(app.Line("Buttons"));
        Assert.NotNull(app.Line("PictureFrame"));
        // Unloads of unused assets so far are counted, to compare after the photo.
        int cleaned = app.Output.Split('\n').Count(l => l == "Unloading unused assets");
        string saved = app.Do("click PhotoButton");
        // While saving, the frame buttons are dimmed to 0.89 and not interactable.
        Assert.Equal("FrameButtons: alpha 0.89 not interactable", app.Line("FrameButtons"));
        // Substring(19) drops the prefix, which is 19 characters including the space; the file
        // must exist in MyScreenshots under persistentDataPath.
        string path = saved.Split('\n').Single(l => l.StartsWith("OnScreenshotSaved: ")).Substring(19);
        Assert.True(File.Exists(path));
        Assert.Equal(Path.Combine(Application.persistentDataPath, "MyScreenshots"), Path.GetDirectoryName(path));
        Assert.Equal("FrameButtons: alpha 1.00", app.Line("FrameButtons"));
        Assert.Null(app.Line("PhotoPopup"));
        // The photo popup appears only between 0.2 and 0.3 s after saving, by which time ten more
        // unloads have been logged.
        app.Do("wait 0.2");
        Assert.Null(app.Line("PhotoPopup"));
        app.Do("wait 0.1");
        Assert.NotNull(app.Line("PhotoPopup"));
        Assert.Equal(cleaned + 10, app.Output.Split('\n').Count(l => l == "Unloading unused assets"));

        // Closing both and hiding the UI removes it; ShowUI restores the buttons without the
        // frame.
        app.Do("click ClosePhoto", "click CloseFrame", "click HideUI");
        Assert.Null(app.Line("UI"));
        app.Do("click ShowUI");
        Assert.NotNull(app.Line("Buttons"));
        Assert.Null(app.Line("PictureFrame"));
    }

    [Fact]
    public void AnimationEventsPlayTheirSoundsAndShowAndHideTheProps()
    {
        var app = OnPage();
        Assert.Contains("sound: astro dance (astro(Clone))", app.Do("event PlaySound dance"));
        // An unknown name such as nothing also plays the dance sound.
        Assert.Contains("sound: astro dance (astro(Clone))", app.Do("event PlaySound nothing"));
        Assert.Contains("sound: astro waterWalk (astro(Clone))", app.Do("event PlaySound waterWalk"));
        // Each prop must be hidden by its Off event, shown by On and hidden again; map and marker
        // both follow the ExploreSet events.
        foreach ((string prop, string name) in new[] { ("helmet", "Helmet"), ("tablet", "Tablet"), ("watermelon", "Watermelon"), ("pizza", "Pizza"), ("map", "ExploreSet"), ("marker", "ExploreSet") })
        {
            app.Do("event " + name + "Off");
            Assert.Null(app.Line(prop));
            app.Do("event " + name + "On");
            Assert.NotNull(app.Line(prop));
            app.Do("event " + name + "Off");
            Assert.Null(app.Line(prop));
        }
        // CelebrateStart must clear collected and ActionOff must clear action.
        ViewBookAR.instance.currentAnimator.SetBool("collected", true);
        ViewBookAR.instance.currentAnimator.SetBool("action", true);
        app.Do("event CelebrateStart", "event ActionOff");
        Assert.Contains("collected=False action=False", app.Line("astro(Clone)"));
    }

    [Fact]
    public void JetpacksHideInVrOnly()
    {
        var app = OnPage();
        // Both rounds click left: Astro to Hulk, then Hulk to Octo, so each check event meets its
        // own alien. The jetpack stays shown in AR; in VR it is forced back on and the check event
        // must hide it.
        foreach ((string type, string check) in new[] { ("ExplorerTypeLeft", "CheckHulkJetpack"), ("ExplorerTypeLeft", "CheckOctoJetpack") })
        {
            app.Do("click ExplorerButton", "click " + type, "click UpdateExplorerDetails", "click CloseExplorer", "event " + check);
            Renderer jetpack = ViewBookAR.instance.currentAnimator.GetComponentsInChildren<Renderer>().Single(r => r.name == "jetpack");
            Assert.True(jetpack.enabled);
            app.Do("click SwitchMode", "wait 0.5");
            jetpack.enabled = true;
            app.Do("event " + check);
            Assert.False(jetpack.enabled);
            app.Do("click SwitchMode", "wait 0.5");
        }
    }

    [Fact]
    public void AnimatorMeshControllerShowsTheRenderersOfTheCurrentClip()
    {
        var app = OnPage();
        Assert.Null(app.Line("dust"));
        // Each clip shows only its own renderers: dust for walk, nightcap for sleep, neither for
        // an unlisted clip.
        app.Do("clip walk");
        Assert.NotNull(app.Line("dust"));
        Assert.Null(app.Line("nightcap"));
        app.Do("clip sleep");
        Assert.Null(app.Line("dust"));
        Assert.NotNull(app.Line("nightcap"));
        app.Do("clip unlisted");
        Assert.Null(app.Line("dust"));
        Assert.Null(app.Line("nightcap"));
    }

    [Fact]
    public void ClickSoundAndMethodCallers()
    {
        var app = new App();
        // Start logs and plays the click sound, stamped at 0.07 s. A MethodCallerOnClick with
        // nothing set logs an error naming its GameObject within 0.03 s.
        Assert.Contains("Playing click sound\n[0.07] sound: click (Start)", app.Do("click Start"));
        var empty = new GameObject("EmptyCaller");
        empty.AddComponent<MethodCallerOnClick>();
        Assert.Contains("Error: Method caller empty on: EmptyCaller", app.Do("wait 0.03"));
    }
}
