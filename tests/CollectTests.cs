/*
 * Drives the app through a scripted App harness and checks the explorer's walking, collectables
 * with their fact popup and narration, bumps against walls, the book view's record of what was
 * collected, label languages and the CSV reader. Each test builds a fresh App. Its Do runs text
 * commands such as click, press, wait and touch and returns the log they produced, and its Line
 * returns the dump line that starts with a given name. Assertions read singletons such as
 * ViewBookAR.instance and UserManager.instance directly, so they only hold once the App has
 * reached the page those belong to.
 */
using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class CollectTests
{
    /// <summary>
    /// Read anew on every use, because the animator belongs to whichever explorer clone is current
    /// at that moment.
    /// </summary>
    static Transform Explorer => ViewBookAR.instance.currentAnimator.transform;

    [Fact]
    public void HeldWalkButtonsTurnAndWalkTheExplorerUntilItHasCollected()
    {
        var app = new App();
        app.ToPage("whale");
        // Each tuple pairs a walk button with the yaw it should leave. (turn + 360) % 360 maps -20
        // to 340 because localEulerAngles reports yaw in 0..360, while 20 and 0 stay as they are.
        foreach ((string button, float turn) in new[] { ("LeftButton", -20f), ("RightButton", 20f), ("ForwardButton", 0f) })
        {
            // Reset first, so each button starts from the spawn point at (0, 0, -0.3) facing
            // forward; without it the later walks would start where the previous one ended.
            app.Do("click ResetButton");
            // While the button is held the animator's speed parameter is 1, and releasing it drops
            // speed back to 0.
            app.Do("press " + button, "wait 0.97");
            Assert.Equal(1f, ViewBookAR.instance.currentAnimator.GetFloat("speed"));
            app.Do("release " + button);
            Assert.Equal(0f, ViewBookAR.instance.currentAnimator.GetFloat("speed"));
            Assert.Equal((turn + 360) % 360, Explorer.localEulerAngles.y, 1);
            // Only the horizontal distance from the spawn point is checked, to one decimal place:
            // whatever the turn, about 0.97 s of walking must cover roughly 3 units in x and z.
            Vector3 walked = Explorer.position - new Vector3(0, 0, -0.3f);
            Assert.Equal(3f, (float)Math.Sqrt(walked.x * walked.x + walked.z * walked.z), 1);
        }
        // Once the animator's collected flag is true, holding forward for 0.5 s must not move the
        // explorer at all.
        ViewBookAR.instance.currentAnimator.SetBool("collected", true);
        Vector3 before = Explorer.position;
        app.Do("press ForwardButton", "wait 0.5", "release ForwardButton");
        Assert.Equal(before, Explorer.position);
    }

    [Fact]
    public void TouchingACollectableOpensItsFactAndNarratesItASecondLater()
    {
        var app = new App();
        app.ToPage("whale");
        // The touch log carries the chime, played through the LanguageManager's source.
        string touched = app.Do("touch shell");
        Assert.Contains("sound: chime (LanguageManager)", touched);
        // After the touch the shell is gone from the dump, the explorer's animator has collected
        // set with speed 0, and the fact text shows the shell's English fact.
        Assert.Null(app.Line("shell: at (-0.10, 0.00, 0.40)"));
        Assert.EndsWith("collected=True speed=0.00", app.Line("astro(Clone)"));
        Assert.Equal("FactText: text \"Hermit crabs make their homes in empty shells.\"", app.Line("FactText"));
        // Narration is delayed: nothing by 0.8 s, but it has started by 1.1 s, in the current
        // language en.
        Assert.DoesNotContain("narration", app.Do("wait 0.8"));
        Assert.Contains("sound: shell narration en (LanguageManager)", app.Do("wait 0.3"));
    }

    [Fact]
    public void TheFactPopupsLanguageButtonsStopTheNarrationAndSwitchLanguage()
    {
        var app = new App();
        app.ToPage("whale");
        // Waiting 1.2 s lets the delayed narration begin, so the language buttons are tested
        // against audio that is already playing.
        app.Do("touch starfish", "wait 1.2");
        Assert.True(LanguageManager.instance.audioSource.isPlaying);
        // Each language button restarts the starfish narration in its language and swaps the fact
        // text; en comes last, so the loop ends back in English.
        foreach ((string button, string text) in new[] { ("de", "Ein Seestern"), ("es", "Una estrella"), ("fr", "Une étoile"), ("en", "A starfish") })
        {
            Assert.Contains("sound: starfish narration " + button + " (LanguageManager)", app.Do("click " + button));
            Assert.StartsWith("FactText: text \"" + text, app.Line("FactText"));
        }
    }

    [Fact]
    public void WallsAndObstaclesBumpTheExplorerTowardsTheMiddleAndPrewallsSparkle()
    {
        var app = new App();
        app.ToPage("whale");
        // After a trip to VR and back the explorer's camera is inactive, and still turns around.
        app.Do("click SwitchMode", "wait 0.5", "click SwitchMode", "wait 0.5");
        // For each obstacle the explorer first turns right for 0.5 s, so it does not already face
        // the middle before the bump.
        foreach (string obstacle in new[] { "Wall", "Rock" })
        {
            app.Do("press RightButton", "wait 0.5", "release RightButton");
            Vector3 at = Explorer.position;
            Assert.Contains("sound: bump (BookAR)", app.Do("touch " + obstacle));
            Vector3 toMiddle = new Vector3(-at.x, 0, -at.z);
            // After the bump the explorer must face the world origin along the ground, its yaw
            // matching LookRotation of the vector from its old position to the middle.
            Assert.Equal(Quaternion.LookRotation(toMiddle).eulerAngles.y, Explorer.eulerAngles.y, 1);
            // dx / toMiddle.x is the fraction of the way to the middle the step covered; times the
            // length of toMiddle it is the distance moved. From (0.3, 0, 0.4) the length is 0.5,
            // and a dx of -0.06 gives -0.06 / -0.3 * 0.5 = 0.1.
            Assert.Equal(0.1f, (Explorer.position - at).x / toMiddle.x * (float)Math.Sqrt(toMiddle.x * toMiddle.x + toMiddle.z * toMiddle.z), 2);
        }
        // A prewall is checked only for starting its sparkle particles, not for a bump.
        app.Do("touch Prewall");
        Assert.EndsWith("particles playing", app.Line("Sparkles"));
    }

    [Fact]
    public void TheBookViewKeepsThePlaceAndTicksWhatWasCollectedThere()
    {
        var app = new App();
        app.ToPage("whale");
        // Reaching the page sets the current place by name, and nothing is ticked yet.
        Assert.Equal("whale", UserManager.instance.currentPlace.placeName);
        Assert.Null(app.Line("Tick"));
        // Waiting 1.5 s before clicking fr lets the collection finish; the starfish is then listed
        // once among the place's collectables.
        app.Do("touch starfish", "wait 1.5", "click fr");
        Assert.Equal(new[] { "starfish" }, UserManager.instance.currentPlace.collectedCollectables);
        string look = app.Do("look");
        // The book view shows the starfish entry in French with its tick beneath it. Exactly one
        // Tick line exists, so the shell has none, yet it can still be clicked to hear its
        // narration in the chosen language.
        Assert.Contains("starfish: button, text \"Une étoile de mer peut refaire un bras perdu.\"\n          Tick: image -", look);
        Assert.Single(look.Split('\n'), l => l.Trim().StartsWith("Tick"));
        Assert.Contains("sound: shell narration fr (LanguageManager)", app.Do("click shell"));

        // Leaving the page through Back clears the current place.
        app.Do("hide whale", "click Back", "wait 1.5");
        Assert.Null(UserManager.instance.currentPlace);
    }

    [Fact]
    public void LabelsFollowTheSystemLanguageOrTheSavedChoice()
    {
        // A German system language yields German labels, and an unsupported one such as Japanese
        // falls back to English.
        Assert.Equal("Title: text \"Hallo, Entdecker!\"", new App("--language", "German").Line("Title"));
        Assert.Equal("Title: text \"Hello, explorer!\"", new App("--language", "Japanese").Line("Title"));

        var app = new App("--language", "German");
        // Choosing Spanish in the menu is stored under the language key and relabels the menu, and
        // later the scanner hint, at once.
        app.Do("click Start", "wait 0.5", "click spanish");
        Assert.Equal("spanish", PlayerPrefs.GetString("language"));
        Assert.Equal("MenuTitle: text \"¿Qué hacemos?\"", app.Line("MenuTitle"));
        Assert.Equal("Scan: button, text \"Escanear una página\"", app.Line("Scan"));
        app.Do("click Scan", "wait 1.5");
        Assert.Equal("Hint: text \"Apunta la cámara a una página del libro\"", app.Line("Hint"));

        // A new App sharing the saved prefs starts in Spanish despite a German system language, so
        // the saved choice wins.
        Assert.Equal("Title: text \"¡Hola, explorador!\"", new App(new[] { "--language", "German" }, app.Prefs).Line("Title"));
        // An unknown choice name leaves the language at en, and a restart with those prefs and no
        // language argument shows English.
        LanguageManager.instance.UpdateLanguageChoice("klingon");
        Assert.Equal(Language.en, LanguageManager.instance.currentLanguage);
        Assert.Equal("Title: text \"Hello, explorer!\"", new App(new string[0], app.Prefs).Line("Title"));
    }

    [Fact]
    public void CsvReaderReadsQuotedFieldsEmptyFieldsAndRaggedRows()
    {
        // The input has three rows: quoted fields holding a comma and doubled quotes, a row
        // starting with an empty field, and a one-field last row. The grid is indexed [column,
        // row] and sized to the widest row, so missing cells are null while an empty field is an
        // empty string.
        string[,] grid = CSVReader.SplitCsvGrid("a,\"b, c\",\"say \"\"hi\"\"\"\n,x\nlast");
        Assert.Equal(new[] { "a", "b, c", "say \"hi\"" }, new[] { grid[0, 0], grid[1, 0], grid[2, 0] });
        Assert.Equal(new[] { "", "x", null }, new[] { grid[0, 1], grid[1, 1], grid[2, 1] });
        Assert.Equal(new[] { "last", null }, new[] { grid[0, 2], grid[1, 2] });

        // DebugOutputGrid writes to Console, so the output is captured. Each cell is followed by a
        // pipe, null and empty cells print as nothing, each row ends with a newline and one more
        // newline closes the grid.
        var output = new System.IO.StringWriter();
        Console.SetOut(output);
        CSVReader.DebugOutputGrid(grid);
        // Carriage returns are stripped, so the check holds whatever newline Console uses.
        Assert.Equal("a|b, c|say \"hi\"|\n|x||\nlast|||\n\n", output.ToString().Replace("\r", ""));
    }
}
