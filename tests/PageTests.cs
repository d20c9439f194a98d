/*
 * Checks how a scanned page becomes the book view: capturing the page's colouring as a texture,
 * placing the explorer, reacting as the page leaves and returns, rescanning, resetting and
 * colouring extra parts. ToPage takes an App to a page with the explorer on it. A dumped material
 * lists its texture size, the four _Uvpoint corner vectors and a _VP matrix, which the tests
 * compare with the main camera's view-projection.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class PageTests
{
    [Fact]
    public void TheWholePageIsCapturedThenTheExplorerAppearsOnIt()
    {
        var app = new App();
        string shown = app.ToPage("whale");
        Assert.Equal("ScanAgain: button", app.Line("ScanAgain"));
        Assert.Null(app.Line("MessagePopup"));
        // GetGPUProjectionMatrix with false adjusts the projection for the graphics API without
        // render-texture flipping; times worldToCameraMatrix it gives the view-projection the
        // material must carry.
        string vp = (GL.GetGPUProjectionMatrix(Camera.main.projectionMatrix, false) * Camera.main.worldToCameraMatrix).ToString();
        // The texture is the full 1080x1920 screen, and the corners are ±0.5 in x and ±0.7 in z,
        // given with w = 1.
        Assert.Equal("Environment: at (0.00, 0.00, 0.00) rot (0.00, 0.00, 0.00), materials whale colouring texture 1080x1920"
            + " _Uvpoint1 (-0.50, 0.00, 0.70, 1.00) _Uvpoint2 (-0.50, 0.00, -0.70, 1.00) _Uvpoint3 (0.50, 0.00, 0.70, 1.00)"
            + " _Uvpoint4 (0.50, 0.00, -0.70, 1.00) _VP " + vp, app.Line("Environment"));
        // The explorer starts at (0, 0, -0.3) facing along z, idle, with the water flag set for
        // this page.
        Assert.Equal("astro(Clone): at (0.00, 0.00, -0.30) rot (0.00, 0.00, 0.00), animator idle water=True", app.Line("astro(Clone)"));
        Assert.Equal(new[] { "Astro skin 0", "Astro skin 0" }, ViewBookAR.instance.currentAnimator.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials.Select(m => m.name));
        Assert.EndsWith("particles playing", app.Line("SpawnParticles"));
        Assert.EndsWith("playing whale background", app.Line("BackgroundSound"));
        // Captured on the page's first frames, then again by the Rescan 1 s after the book view appears.
        Assert.Equal(2, shown.Split('\n').Count(l => l.EndsWith("sound: whale background (BackgroundSound)")));
    }

    [Fact]
    public void SpaceAndLandPagesSetTheirAnimatorFlags()
    {
        var app = new App();
        // Moon sets the space flag and monkey the land flag; Back and the next page reuse the same
        // App.
        app.ToPage("moon");
        Assert.EndsWith("animator idle space=True", app.Line("astro(Clone)"));
        app.Do("hide moon", "click Back", "wait 1.5");
        app.Do("show monkey", "wait 2.5");
        Assert.EndsWith("animator idle land=True", app.Line("astro(Clone)"));
    }

    [Fact]
    public void APagePartlyOutOfViewIsNotCapturedUntilItIsWhole()
    {
        var app = new App();
        app.ToScanner();
        // With the page only partly in view, ScanAgain is disabled, the message popup shows, and
        // after 2.5 s there is still no content and no texture.
        app.Do("show whale 0.5 0", "wait 2.5");
        Assert.Equal("ScanAgain: button (not interactable)", app.Line("ScanAgain"));
        Assert.NotNull(app.Line("MessagePopup"));
        Assert.Null(app.Line("Content"));
        Assert.Null(ViewBookAR.instance.colourManager.coloringCustomMaterial.mainTexture);

        app.Do("show whale", "wait 0.2");
        Assert.Equal("ScanAgain: button", app.Line("ScanAgain"));
        Assert.Null(app.Line("MessagePopup"));
        Assert.NotNull(app.Line("astro(Clone)"));

        // Moved partly out while the capture waits for the end of its frame: no texture, no content.
        app.Do("click ScanAgain", "look", "show whale 0.5 0", "wait 0.2");
        Assert.Null(app.Line("Content"));
    }

    [Fact]
    public void HidingThePageRemovesTheExplorerAndShowingItBringsItBackOnce()
    {
        var app = new App();
        app.ToPage("whale");
        // Hiding the page removes the explorer and stops the page's background sound and extra
        // particles; showing it again yields exactly one explorer, not a second clone.
        app.Do("hide whale", "wait 0.2");
        Assert.Null(app.Line("astro(Clone)"));
        Assert.False(ViewBookAR.instance.currentTarget.sceneBgSound.isPlaying);
        Assert.False(ViewBookAR.instance.currentTarget.additionalSceneParticles.isPlaying);
        app.Do("show whale", "wait 0.5");
        Assert.Single(app.Do("look").Split('\n'), l => l.Contains("astro(Clone)"));

        // The editor's lose toggle, while the page stays in view: the explorer goes and stays gone.
        ViewBookAR.instance.currentTarget.LoseTarget = true;
        app.Do("wait 0.2");
        Assert.Null(app.Line("astro(Clone)"));
    }

    [Fact]
    public void ScanAgainHidesTheContentAndCapturesForOneFrameOnly()
    {
        var app = new App();
        app.ToPage("whale");
        Texture first = ViewBookAR.instance.colourManager.coloringCustomMaterial.mainTexture;
        // ScanAgain hides Content at once. Of six successive reads of the UI line, exactly one
        // shows alpha 0.
        app.Do("click ScanAgain");
        Assert.Null(app.Line("Content"));
        string[] uiEachFrame = Enumerable.Range(0, 6).Select(_ => app.Line("UI")).ToArray();
        Assert.Single(uiEachFrame, l => l == "UI: alpha 0.00");
        // The new capture replaces the texture, and the old one compares equal to null, which in
        // Unity means it was destroyed.
        Assert.NotSame(first, ViewBookAR.instance.colourManager.coloringCustomMaterial.mainTexture);
        Assert.True(first == null);
        Assert.NotNull(app.Line("astro(Clone)"));
    }

    [Fact]
    public void ResetReturnsTheExplorerToWhereItAppeared()
    {
        var app = new App();
        app.ToPage("whale");
        // After Reset the dump must match the spawn line exactly, including speed 0.
        app.Do("press LeftButton", "wait 0.5", "release LeftButton");
        Assert.NotEqual("astro(Clone): at (0.00, 0.00, -0.30) rot (0.00, 0.00, 0.00), animator idle water=True speed=0.00", app.Line("astro(Clone)"));
        app.Do("click ResetButton");
        Assert.Equal("astro(Clone): at (0.00, 0.00, -0.30) rot (0.00, 0.00, 0.00), animator idle water=True speed=0.00", app.Line("astro(Clone)"));
    }

    [Fact]
    public void SquareColoursEarthAndFrameFromTheScreenAndRemovesIt()
    {
        var app = new App();
        app.ToPage("moon");
        // The first ColourSquare gives Earth a texture that the second destroys and replaces;
        // Earth and Frame then carry the full-screen capture with the same corners as the page.
        app.Do("click ColourSquare");
        Texture first = ViewBookAR.instance.currentTarget.GetComponentsInChildren<Renderer>().Single(r => r.name == "Earth").material.mainTexture;
        app.Do("click ColourSquare");
        Assert.True(first == null);
        string corners = " _Uvpoint1 (-0.50, 0.00, 0.70, 1.00) _Uvpoint2 (-0.50, 0.00, -0.70, 1.00) _Uvpoint3 (0.50, 0.00, 0.70, 1.00) _Uvpoint4 (0.50, 0.00, -0.70, 1.00) _VP ";
        Assert.Contains("materials Earth texture 1080x1920" + corners, app.Line("Earth"));
        Assert.Contains("materials Frame texture 1080x1920" + corners, app.Line("Frame"));
        // RemoveColour gives both a 1x1 transparent texture rather than none.
        app.Do("click RemoveColour");
        Assert.Contains("materials Earth texture transparent 1x1", app.Line("Earth"));
        Assert.Contains("materials Frame texture transparent 1x1", app.Line("Frame"));
    }

    [Fact]
    public void TextureScalerMakesANewTextureOrResizesInPlace()
    {
        // An App is started before any texture is made.
        new App();
        var red = new Color32(255, 0, 0, 255);
        var blue = new Color32(0, 0, 255, 255);
        var source = new Texture2D(2, 1);
        source.SetPixels32(new[] { red, blue });
        // scaled returns a new 4x2 texture: each source pixel spans two columns and the row
        // repeats, so red, blue becomes red, red, blue, blue on both rows. The source stays 2
        // wide, and RenderTexture.active is null afterwards.
        Texture2D wide = TextureScaler.scaled(source, 4, 2);
        Assert.Equal(new[] { red, red, blue, blue, red, red, blue, blue }, wide.GetPixels32());
        Assert.Equal(2, source.width);
        Assert.Null(RenderTexture.active);

        // scale resizes the given texture itself; at 1x1 its only pixel is blue, the source's
        // right-hand pixel.
        TextureScaler.scale(source, 1, 1);
        Assert.Equal(new[] { blue }, source.GetPixels32());
        Assert.Null(RenderTexture.active);
    }
}
