/*
 * Scene tests for the select, result, clear, help and edit screens and for the sound clips. Each
 * test drives the host through Run and reads back sprites, saved prefs or printed lines. The
 * interstitial tests count the Result loads that print more than the scene line, and they check
 * the order of the show, destroy and reload lines.
 */
using System.Collections.Generic;
using GoogleMobileAds.Api;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ScreenTests : GameTest
{
    private const string _INTER = "ca-app-pub-XXXXXXXXXXXXXXXX/IOS_INTER_UNIT_ID";

    [Fact]
    public void SelectOpensTheUnlockedStagesAndLocksTheRest()
    {
        Run("pref DB_MAX_STAGE_NO 3", "load Select");
        Assert.Equal("blue", Get<Image>("Btn2").sprite.name);
        Assert.Equal("red", Get<Image>("Btn3").sprite.name);
        Assert.Equal("key", Get<Image>("Btn4").sprite.name);
        Assert.Equal("", GameObject.Find("Btn4").GetComponentInChildren<Text>().text);
        // A locked button prints nothing, neither a sound nor a scene change.
        Assert.Equal("", Run("click Btn4", "wait 0.1"));
        Assert.Equal("sound: cursor27\nscene: Stage2\n", Run("click Btn2"));

        // With DEBUG_SELECT at 5 and the saved maximum still 3, Btn5 takes the red sprite that
        // Btn3 had, so the switch outranks the saved maximum.
        Util.DEBUG_SELECT = 5;
        Run("load Select");
        Assert.Equal("red", Get<Image>("Btn5").sprite.name);
    }

    [Fact]
    public void ResultShowsTheInterstitialEveryFourthTimeAndRequestsANewOne()
    {
        List<int> shown = new List<int>();
        // Eight loads span two cycles of four, so exactly two shows fall inside them whatever the
        // counter's starting phase.
        for (int i = 0; i < 8; i++)
        {
            string output = Run("load Result");
            // A load without a show prints only the scene line, and any other output must be the
            // whole show, destroy and reload sequence.
            if (output != "scene: Result\n")
            {
                Assert.Equal("scene: Result\nad: interstitial shown " + _INTER + "\nad: interstitial destroyed\nad: interstitial loaded " + _INTER + "\n", output);
                shown.Add(i);
            }
        }
        Assert.Equal(2, shown.Count);
        Assert.Equal(4, shown[1] - shown[0]);
    }

    [Fact]
    public void AnInterstitialNotLoadedIsDiscardedAndRequestedAgain()
    {
        // Five loads are sure to include one due show. With no fill, the unloaded ad is destroyed
        // with a log line and the new request fails.
        MobileAds.NoFill = true;
        Assert.Contains("ad: interstitial destroyed\nAdMob 全画面広告の準備ができていない\nad: interstitial failed to load " + _INTER + "\n",
            Run("load Result", "load Result", "load Result", "load Result", "load Result"));

        MobileAds.NoFill = false;
        Assert.EndsWith("ad: interstitial destroyed\nAdMob 全画面広告の準備ができていない\nad: interstitial loaded " + _INTER + "\n", Run("load Result"));
    }

    [Fact]
    public void ClearEndingClapsAndSendsTheAudienceOff()
    {
        Assert.Equal("scene: Clear\nsound: Clapping_short\n", Run("load Clear", "wait 0.9"));
        Rigidbody2D body = Get<Rigidbody2D>("audien_19");
        Assert.Equal(0.0f, body.velocity.x);
        Run("wait 0.2");
        Assert.Equal(-6.0f, body.velocity.x);
        Assert.Equal(0.5f, body.velocity.y);
        Assert.Equal(500.0f, body.angularVelocity);
    }

    [Fact]
    public void HelpIsRecordedAsShown()
    {
        Run("load Help");
        Assert.Equal(1, PlayerPrefs.GetInt("DB_HELP_LAYER"));
    }

    [Fact]
    public void SoundSettingMutesEverySoundAndLightsTheChosenButton()
    {
        // Sound off is stored as DB_SOUND_MUTE 0, and the default of 1 here means a missing key
        // also fails the check. The select click then prints scene lines only, with no cursor27.
        Run("load Edit", "click BtnSoundOff");
        Assert.Equal(0, PlayerPrefs.GetInt("DB_SOUND_MUTE", 1));
        Assert.Equal("on0", Get<Image>("BtnSoundOn").sprite.name);
        Assert.Equal("off1", Get<Image>("BtnSoundOff").sprite.name);
        Assert.Equal("scene: Select\nscene: Stage1\n", Run("load Select", "click Btn1"));

        Run("load Edit", "click BtnSoundOn");
        Assert.Equal(1, PlayerPrefs.GetInt("DB_SOUND_MUTE"));
        Assert.Equal("on1", Get<Image>("BtnSoundOn").sprite.name);
        Assert.Equal("off0", Get<Image>("BtnSoundOff").sprite.name);
        Assert.Equal("scene: Select\nsound: cursor27\nscene: Stage1\n", Run("load Select", "click Btn1"));
    }

    [Fact]
    public void EachSoundPlaysItsOwnClip()
    {
        AudioManager audio = AudioManager.GetInstance();
        // These methods are called directly rather than through host commands. The expected string
        // fixes each method's clip in call order.
        string output = Capture(() =>
        {
            audio.SoundBtn();
            audio.SoundClear();
            audio.SoundMiss();
            audio.SoundClap();
            audio.SoundMove();
            audio.SoundHand();
            audio.SoundGet();
            audio.SoundGet2();
        });
        Assert.Equal("sound: cursor27\nsound: power32\nsound: fm007\nsound: Clapping_short\nsound: fm009\nsound: mecha32\nsound: power27\nsound: power21\n", output);
    }
}
