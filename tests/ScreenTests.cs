/*
 * Checks which interface scene each screen loads and how views follow each other: splash, menu,
 * loading, scanner and the book view a found page opens. App takes command-line style arguments
 * for width, height, dpi, language and missing autofocus, and its Output holds the log from
 * start-up. ViewController.instance holds the views and the current one; a view asked for during a
 * transition waits for it to end.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ScreenTests
{
    [Fact]
    public void PhoneAndTabletScreensLoadTheirInterface()
    {
        // A 1080x1920 screen at 440 dpi loads the phone interface, and a 1536x2048 one at 264 dpi
        // the tablet interface.
        Assert.Contains("== scene GUI-Phone ==", new App("--width", "1080", "--height", "1920", "--dpi", "440").Output);
        Assert.Contains("== scene GUI-Tablet ==", new App("--width", "1536", "--height", "2048", "--dpi", "264").Output);
    }

    [Fact]
    public void WideScreenIsHalvedAfterTheFirstFrame()
    {
        // At 2560x1600 the resolution is halved on each side after start-up, and look reports
        // 1280x800.
        var app = new App("--width", "2560", "--height", "1600", "--dpi", "300");
        Assert.Contains("New screen resolution: 1280 x 800 @ 60Hz", app.Output);
        Assert.Contains("-- look: 1280x800", app.Do("look"));
    }

    [Fact]
    public void SplashThenMenuThenScannerWhileTheUiOutlivesTheSceneLoads()
    {
        var app = new App();
        // Right after start only the splash is up; Start leads to the menu within 0.5 s.
        string look = app.Do("look");
        Assert.Contains("Splash: alpha 1.00", look);
        Assert.DoesNotContain("Menu:", look);
        Assert.DoesNotContain("Scanner:", look);
        Assert.DoesNotContain("BookAR:", look);
        Assert.DoesNotContain("Loading:", look);

        app.Do("click Start", "wait 0.5");
        Assert.Equal("Menu: alpha 1.00", app.Line("Menu"));
        Assert.Null(app.Line("Splash"));

        // After Scan the loading view is absent at 0.2 s, appears with the scanner scene load by
        // 0.4 s and is gone by 1.4 s, while GUI-Phone stays loaded beside the scanner scene.
        app.Do("click Scan", "wait 0.2");
        Assert.Null(app.Line("Loading"));
        Assert.Contains("== scene scanner ==", app.Do("wait 0.2"));
        Assert.NotNull(app.Line("Loading"));
        app.Do("wait 1");
        Assert.Equal("Scanner: alpha 1.00", app.Line("Scanner"));
        Assert.Null(app.Line("Loading"));
        Assert.NotNull(app.Line("GUI-Phone"));
        Assert.NotNull(app.Line("scanner"));
    }

    [Fact]
    public void AViewAskedForDuringATransitionWaitsAndOnlyTheLatestComes()
    {
        var app = new App();
        // Three views are asked for at once: the menu transition starts, the scan request is
        // overtaken by the loading one, and once the menu is up only loading follows.
        ViewController.instance.ToViewMenu();
        ViewController.instance.ToViewScan();
        ViewController.instance.ToViewLoading(AnimationDirection.left);
        app.Do("wait 0.2");
        Assert.Same(ViewController.instance.viewMenu, ViewController.instance.currentView);
        app.Do("wait 1");
        Assert.Same(ViewController.instance.viewLoading, ViewController.instance.currentView);
        Assert.Null(app.Line("Scanner"));
        Assert.Null(app.Line("Menu"));
    }

    [Fact]
    public void APageShownToTheScannerOpensItsBookView()
    {
        var app = new App();
        app.ToScanner();
        // A whale page found by the scanner logs Found, loads the whale scene and opens the book
        // view with the instruction popup.
        string shown = app.Do("show whale", "wait 2");
        Assert.Contains("Found: ", shown);
        Assert.Contains("== scene whale ==", shown);
        Assert.Equal("whale", ((ViewBookAR)ViewController.instance.viewBookAR).currentPlaceName);
        Assert.Equal("BookAR: alpha 1.00", app.Line("BookAR"));
        Assert.Equal("InstructionPopup: alpha 1.00", app.Line("InstructionPopup"));
    }

    [Fact]
    public void AGardenPageOpensWhenItsScannerTargetStarts()
    {
        var app = new App();
        app.ToScanner();
        // The parrot page opens without a Found line, yet still loads its scene and sets its place
        // name.
        string shown = app.Do("show parrot", "wait 2");
        Assert.DoesNotContain("Found: ", shown);
        Assert.Contains("== scene parrot ==", shown);
        Assert.Equal("parrot", ((ViewBookAR)ViewController.instance.viewBookAR).currentPlaceName);
        Assert.Equal("BookAR: alpha 1.00", app.Line("BookAR"));
    }

    [Fact]
    public void BackLeavesVrAndReturnsToTheScanner()
    {
        var app = new App();
        app.ToPage("whale");
        // Back is clicked in VR with the page hidden. At 0.2 s the book view is still up; 1.5 s
        // later the scanner scene is loaded, VR is off and the AR buttons are active again.
        app.Do("click SwitchMode", "wait 0.5", "hide whale", "click Back", "wait 0.2");
        Assert.NotNull(app.Line("BookAR"));
        string back = app.Do("wait 1.5");
        Assert.Contains("== scene scanner ==", back);
        Assert.NotNull(app.Line("Scanner"));
        Assert.False(((ViewBookAR)ViewController.instance.viewBookAR).vrMode);
        Assert.True(((ViewBookAR)ViewController.instance.viewBookAR).arButtons.activeSelf);
        Assert.False(((ViewBookAR)ViewController.instance.viewBookAR).vrButtons.activeSelf);
    }

    [Fact]
    public void TheScannerCameraAsksForContinuousAutofocusOrTriggersFocus()
    {
        var app = new App();
        app.ToScanner();
        // The AR camera sits 2 units above the origin looking down; focus starts Normal and
        // becomes continuous autofocus within a second.
        Assert.Equal("ARCamera: at (0.00, 2.00, 0.00) rot (90.00, 0.00, 0.00), focus Normal", app.Line("ARCamera"));
        app.Do("wait 1");
        Assert.EndsWith("focus Continousauto", app.Line("ARCamera"));

        // Without autofocus, focus is triggered once within 1.2 s and once more in the next 2 s,
        // and the mode ends as Triggerauto.
        var lacking = new App("--no-autofocus");
        lacking.ToScanner();
        string focus = lacking.Do("wait 1.2");
        Assert.Single(focus.Split("\n"), l => l == "Focus camera EasyAR");
        Assert.Single(lacking.Do("wait 2").Split("\n"), l => l == "Focus camera EasyAR");
        Assert.EndsWith("focus Triggerauto", lacking.Line("ARCamera"));
    }
}
