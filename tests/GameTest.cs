/*
 * Helpers for tests that drive the game through console commands, plus one test of the built
 * program's start. The base constructor starts the host and resets the platform, debug switches,
 * ad fill, saved prefs and web origin, so each test begins from the same state. Run passes each
 * command to Host.Run in order and returns what they print through Capture. StartTests instead
 * launches Example.dll as a child process, sends it one dump command and checks the order of its
 * output lines.
 */
using System;
using System.Diagnostics;
using System.IO;
using GoogleMobileAds.Api;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the example's start in this process (the engine is one per process, so tests run one at a
/// time); each test begins from the defaults and loads its own scene.
/// </summary>
public abstract class GameTest
{
    protected GameTest()
    {
        Host.Start(false);
        Application.platform = RuntimePlatform.IPhonePlayer;
        Util.DEBUG_AD_BLUE = 0;
        Util.DEBUG_PC = 1;
        Util.DEBUG_SELECT = 0;
        MobileAds.NoFill = false;
        PlayerPrefs.DeleteAll();
        // The process environment outlives each test, so this undoes any origin a title test's
        // list server set.
        Environment.SetEnvironmentVariable("STUB_WEB_ORIGIN", null);
    }

    /// <summary>
    /// What the commands print.
    /// </summary>
    protected static string Run(params string[] commands)
    {
        return Capture(() => Array.ForEach(commands, Host.Run));
    }

    protected static string Capture(Action action)
    {
        TextWriter console = Console.Out;
        StringWriter output = new StringWriter();
        Console.SetOut(output);
        try
        {
            action();
        }
        finally
        {
            // Restoring in finally keeps later output on the real console even if the action
            // throws.
            Console.SetOut(console);
        }
        return output.ToString();
    }

    protected static T Get<T>(string name)
    {
        return GameObject.Find(name).GetComponent<T>();
    }
}

public class StartTests
{
    [Theory]
    [InlineData("", "IOS")]
    [InlineData("android", "ANDROID")]
    public void AdsAndSoundStartBeforeTheTitle(string args, string platform)
    {
        ProcessStartInfo start = new ProcessStartInfo("dotnet", "Example.dll " + args)
        {
            WorkingDirectory = AppContext.BaseDirectory,
            RedirectStandardInput = true,
            RedirectStandardOutput = true,
        };
        // The child reads its origin from its own environment, which is set here, not from this
        // process's variable.
        start.Environment["STUB_WEB_ORIGIN"] = "http://127.0.0.1:1";
        using Process example = Process.Start(start);
        example.StandardInput.Write("dump\n");
        example.StandardInput.Close();
        string output = example.StandardOutput.ReadToEnd();
        example.WaitForExit();

        int title = output.IndexOf("scene: Title\n");
        // A range of 0 to the title's index needs each ad line to be present (not -1) and printed
        // before the scene: Title line.
        Assert.InRange(output.IndexOf("ad: initialized ca-app-pub-XXXXXXXXXXXXXXXX~" + platform + "_APP_ID\n"), 0, title);
        Assert.InRange(output.IndexOf("ad: banner Top ca-app-pub-XXXXXXXXXXXXXXXX/" + platform + "_BANNER_UNIT_ID\n"), 0, title);
        Assert.InRange(output.IndexOf("ad: interstitial loaded ca-app-pub-XXXXXXXXXXXXXXXX/" + platform + "_INTER_UNIT_ID\n"), 0, title);
        Assert.Contains("AdManager shown", output);
        Assert.Contains("AudioManager shown", output);
        Assert.Contains("TitleCamera shown", output);
    }
}
