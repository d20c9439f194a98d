/*
 * Covers the explorer popup: choosing a type and colour, saving the name and choice, and how that
 * choice reaches the explorer on the page, in VR and in a later run. InPopup loads the whale page
 * and opens the popup, giving each test the default of Astro in its first colour. The type arrows
 * cycle Astro, Octo and Hulk and wrap at both ends, the colour arrows cycle skins, and
 * UpdateExplorerDetails writes Name and Type to PlayerPrefs. Passing one App's Prefs to a new App
 * starts it with the same saved data.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class ExplorerTests
{
    /// <summary>
    /// Waiting 0.5 s lets the popup finish appearing, so the first test can expect alpha 1.
    /// </summary>
    static App InPopup()
    {
        var app = new App();
        app.ToPage("whale");
        app.Do("click ExplorerButton", "wait 0.5");
        return app;
    }

    [Fact]
    public void TheExplorerButtonOpensThePopupWithTheSavedExplorer()
    {
        var app = InPopup();
        Assert.Equal("ExplorerPopup: alpha 1.00", app.Line("ExplorerPopup"));
        // No name is saved yet, so the input is empty and the explorer is Astro with its first
        // colour pair.
        Assert.Equal("ExplorerName: input \"\"", app.Line("ExplorerName"));
        Assert.Equal("Silhouette: image Astro silhouette", app.Line("Silhouette"));
        Assert.Equal("Gradient: gradient #E63C3C #FAC828", app.Line("Gradient"));
    }

    [Fact]
    public void TypesWrapBothWaysAndEachAlienKeepsItsSkin()
    {
        var app = InPopup();
        // Left from Astro wraps to Hulk. Changing Hulk's colour and going right back to Astro
        // leaves Astro's gradient unchanged; two more rights pass Octo and wrap to Hulk, which
        // still has skin 1.
        app.Do("click ExplorerTypeLeft");
        Assert.Equal("Silhouette: image Hulk silhouette", app.Line("Silhouette"));
        app.Do("click ExplorerColourComboRight", "click ExplorerTypeRight");
        Assert.Equal("Silhouette: image Astro silhouette", app.Line("Silhouette"));
        Assert.Equal("Gradient: gradient #E63C3C #FAC828", app.Line("Gradient"));
        app.Do("click ExplorerTypeRight");
        Assert.Equal("Silhouette: image Octo silhouette", app.Line("Silhouette"));
        app.Do("click ExplorerTypeRight");
        Assert.Equal("Silhouette: image Hulk silhouette", app.Line("Silhouette"));
        Assert.Equal("Gradient: gradient #5A5A6E #C8C8DC", app.Line("Gradient"));
        Assert.Equal("Body: materials Hulk skin 1", app.Line("Body"));
    }

    [Fact]
    public void ColoursWrapBothWaysAndChangeBothOfAstrosMaterials()
    {
        var app = InPopup();
        // Left from the first colour wraps to Astro skin 2, so Astro has three skins; right wraps
        // back to skin 0. Both of Astro's materials change together.
        app.Do("click ExplorerColourComboLeft");
        Assert.Equal("Gradient: gradient #3CB450 #C8F078", app.Line("Gradient"));
        Assert.Equal("Body: materials Astro skin 2; Astro skin 2", app.Line("Body"));
        app.Do("click ExplorerColourComboRight");
        Assert.Equal("Gradient: gradient #E63C3C #FAC828", app.Line("Gradient"));
        Assert.Equal("Body: materials Astro skin 0; Astro skin 0", app.Line("Body"));
    }

    [Fact]
    public void SavingStoresTheChoiceAndReplacesTheExplorerUnlessInVr()
    {
        var app = InPopup();
        // Right from Astro gives Octo, saved as Type 1, and outside VR the astro clone is replaced
        // by an octo clone at once.
        app.Do("type ExplorerName Zorp", "click ExplorerTypeRight", "click UpdateExplorerDetails");
        Assert.Equal("Zorp", PlayerPrefs.GetString("Name"));
        Assert.Equal(1, PlayerPrefs.GetInt("Type"));
        Assert.NotNull(app.Line("octo(Clone)"));
        Assert.Null(app.Line("astro(Clone)"));

        // CloseExplorer drops the unsaved move to Hulk: the reopened popup starts from the saved
        // Octo, so its TypeRight saves Hulk as 2. Name stays Zorp after the all-space entry.
        app.Do("type ExplorerName   ", "click ExplorerTypeRight", "click CloseExplorer", "click SwitchMode", "wait 0.5");
        app.Do("click ExplorerButton", "click ExplorerTypeRight", "click UpdateExplorerDetails");
        Assert.Equal("Zorp", PlayerPrefs.GetString("Name"));
        Assert.Equal(2, PlayerPrefs.GetInt("Type"));
        // In VR the saved change does not replace the octo clone; the hulk clone appears only once
        // SwitchMode leaves VR.
        Assert.NotNull(app.Line("octo(Clone)"));
        app.Do("click CloseExplorer", "click SwitchMode", "wait 0.5");
        Assert.NotNull(app.Line("hulk(Clone)"));
        Assert.Null(app.Line("octo(Clone)"));
    }

    [Fact]
    public void SavingBeforeTheExplorerHasAppearedBringsTheNewOneWithTheCapture()
    {
        var app = new App();
        app.ToScanner();
        // The half-shown page is not captured, so no explorer exists when the choice is saved.
        // Saving must not throw, and the octo appears once the whole page is shown.
        string saved = app.Do("show whale 0.5 0", "wait 2.5", "click ExplorerButton", "click ExplorerTypeRight", "click UpdateExplorerDetails");
        Assert.DoesNotContain("Exception", saved);
        app.Do("show whale", "wait 0.2");
        Assert.NotNull(app.Line("octo(Clone)"));
    }

    [Fact]
    public void BackDropsAChangeSavedInVr()
    {
        var app = InPopup();
        app.Do("click CloseExplorer", "click SwitchMode", "wait 0.5", "click ExplorerButton", "click ExplorerTypeRight", "click UpdateExplorerDetails");
        // The page is still held up, so Back leads through the scanner to it again.
        app.Do("click CloseExplorer", "click Back", "wait 4");
        // The model is kept to compare after a trip into VR and out again.
        GameObject model = ViewBookAR.instance.currentTarget.model;
        app.Do("click SwitchMode", "wait 0.5", "click SwitchMode", "wait 0.5");
        // A pending change from VR would swap the model when leaving VR; the same GameObject
        // staying means Back discarded the Hulk saved there.
        Assert.Same(model, ViewBookAR.instance.currentTarget.model);
    }

    [Fact]
    public void ASecondStartShowsTheExplorerSavedByTheFirst()
    {
        var first = InPopup();
        first.Do("type ExplorerName Zorp", "click ExplorerTypeLeft", "click ExplorerColourComboRight", "click UpdateExplorerDetails");

        // The second App reuses the first's prefs, so its popup and explorer show Zorp as Hulk in
        // skin 1; Hulk has a single material, where Astro has two.
        var second = new App(new string[0], first.Prefs);
        second.ToPage("whale");
        second.Do("click ExplorerButton");
        Assert.Equal("ExplorerName: input \"Zorp\"", second.Line("ExplorerName"));
        Assert.Equal("Silhouette: image Hulk silhouette", second.Line("Silhouette"));
        Assert.Equal("Gradient: gradient #5A5A6E #C8C8DC", second.Line("Gradient"));
        Assert.Equal(new[] { "Hulk skin 1" }, ViewBookAR.instance.currentAnimator.GetComponentInChildren<SkinnedMeshRenderer>().sharedMaterials.Select(m => m.name));
    }

    [Fact]
    public void UserManagerSavesItsAliensAsJsonAndLoadsThemBack()
    {
        // Only the singletons are needed here, so the App is created and not kept.
        new App();
        // SetAlien(2, 1) puts Hulk on skin 1 before it is added, so the saved JSON records that
        // skin. After aliens is emptied, Load must restore both in the order they were added, with
        // names, types and skins.
        ExplorerSelector.instance.SetAlien(2, 1);
        UserManager.instance.AddAlien(ExplorerSelector.instance.alienTypes[2]);
        UserManager.instance.AddAlien(ExplorerSelector.instance.alienTypes[0]);
        Assert.StartsWith("[{\"alienName\":\"Hulk\"", PlayerPrefs.GetString("aliens"));

        UserManager.instance.aliens.Clear();
        UserManager.instance.Load();
        Assert.Equal(new[] { "Hulk", "Astro" }, UserManager.instance.aliens.Select(a => a.alienName));
        Assert.Equal(new[] { AlienType.Hulk, AlienType.Astro }, UserManager.instance.aliens.Select(a => a.alienType));
        Assert.Equal(new[] { 1, 0 }, UserManager.instance.aliens.Select(a => a.currentSkin));
    }
}
