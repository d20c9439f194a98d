using System;
using System.IO;
using System.Linq;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Starts the app through the start's runner, from a fresh engine and by default a fresh
/// PlayerPrefs file, and returns what it prints.
/// </summary>
public class App
{
    public readonly string Prefs;
    readonly StringWriter output = new StringWriter();
    public readonly Runner Runner;

    /// <summary>A start that reads and writes the PlayerPrefs file given, as a later start of the app.</summary>
    public App(string[] options, string prefs)
    {
        Prefs = prefs ?? Path.Combine(Path.GetTempPath(), "app-tests", Guid.NewGuid().ToString(), "prefs.json");
        Environment.SetEnvironmentVariable("PLAYERPREFS_PATH", Prefs);
        Console.SetOut(output);
        Runner = new Runner(options);
    }

    public App(params string[] options) : this(options, null)
    {
    }

    /// <summary>All that it printed since it started.</summary>
    public string Output => output.ToString();

    public string Do(params string[] lines)
    {
        int start = output.GetStringBuilder().Length;
        foreach (string line in lines)
        {
            Runner.Do(line);
        }
        return output.ToString().Substring(start);
    }

    /// <summary>The line that `look` prints for the first object of that name, or that starts so, or null.</summary>
    public string Line(string name) => Do("look").Split('\n').Select(l => l.Trim())
        .FirstOrDefault(l => l == name || l.StartsWith(name + ":") || (name.Contains(':') && l.StartsWith(name)));

    public string ToScanner() => Do("click Start", "wait 0.5", "click Scan", "wait 1.5");

    /// <summary>From the start to the book view with the page shown, captured and its explorer there.</summary>
    public string ToPage(string page) => ToScanner() + Do("show " + page, "wait 2.5");
}
