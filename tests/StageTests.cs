/*
 * Drives the claw stage through scripted rounds. Host commands send presses and releases to
 * GameCamera, advance time, move objects and report contacts, and the tests read back the claw's
 * velocities, the hand spin, the life count and the printed sounds. Round plays a whole drop up to
 * the claw's return, and HandsOpen reads the left hand's spin as open or closed. The waits are
 * timed so that each assertion falls just before or just after the moment a sound, the light or a
 * scene change is due.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class StageTests : GameTest
{
    /// <summary>
    /// A round up to the claw's return past the start column: the host's physics puts the held
    /// doll, if any, in the chute and the rising claw at the top left.
    /// </summary>
    private static string Round(string heldDoll = null)
    {
        // The steps are press right, release, 0.5 s of fall and hit 6, which the first test shows
        // closing the hands. When there is no doll to move, wait 0 takes that step's place.
        return Run("send GameCamera BtnRight", "send GameCamera BtnMoveCancel", "wait 0.5", "hit PlayerObj 6",
            heldDoll == null ? "wait 0" : "move " + heldDoll + " -2 0", "wait 0.4", "move PlayerObj -2.4 5.7", "wait 0.05");
    }

    private static bool HandsOpen()
    {
        // A negative spin means open: it is seen after a release and is gone after a grip.
        return Get<Rigidbody2D>("LeftHand").angularVelocity < 0.0f;
    }

    [Fact]
    public void PressSlidesTheClawReleaseDropsItAHardContactGripsAndItComesBack()
    {
        Run("load Stage1");
        Assert.Equal("sound: fm009\n", Run("send GameCamera BtnRight", "wait 0.5"));
        // The press starts a round without taking a life (it stays 2) and removes LightObj until
        // the claw returns.
        Assert.Equal(2, Get<Manager>("GameCanvas")._life);
        Assert.Null(GameObject.Find("LightObj"));
        Assert.Equal(1.6f, Get<Rigidbody2D>("PlayerObj").velocity.x);

        // The release prints nothing at once; mecha32 and the downward 1.6 come within 0.1 to 0.2
        // s.
        Assert.Equal("", Run("send GameCamera BtnMoveCancel", "wait 0.1"));
        Assert.Equal("sound: mecha32\n", Run("wait 0.1"));
        Assert.True(HandsOpen());
        Assert.Equal(-1.6f, Get<Rigidbody2D>("PlayerObj").velocity.y);

        // Hit 6 closes the hands within 0.3 s, and 0.1 s later the claw rises with mecha32.
        Assert.Equal("", Run("wait 0.5", "hit PlayerObj 6", "wait 0.3"));
        Assert.False(HandsOpen());
        Assert.Equal("sound: mecha32\n", Run("wait 0.1"));
        Assert.Equal(1.6f, Get<Rigidbody2D>("PlayerObj").velocity.y);

        Run("wait 0.7");
        // After rising past 5.6 the claw heads left at 2.1, and LightObj is back once x is under
        // -2.38.
        Assert.True(Get<Transform>("PlayerObj").position.y > 5.6f);
        Assert.Equal(-2.1f, Get<Rigidbody2D>("PlayerObj").velocity.x);
        Assert.Null(GameObject.Find("LightObj"));
        Run("wait 0.5");
        Assert.True(Get<Transform>("PlayerObj").position.x < -2.38f);
        Assert.NotNull(GameObject.Find("LightObj"));
    }

    [Fact]
    public void PressMidRoundAndSoftContactDoNothingAndTheRightLimitDrops()
    {
        Run("load Stage1", "send GameCamera BtnRight");
        // A second press while the claw moves is ignored: no sound and no life spent.
        Assert.Equal("", Run("send GameCamera BtnRight"));
        Assert.Equal(2, Get<Manager>("GameCanvas")._life);

        // Placing the claw at x 2.2 drops it within 0.2 s, and the later hit 3 does not grip.
        Assert.Equal("sound: mecha32\n", Run("move PlayerObj 2.2 5.8", "wait 0.2"));
        Run("hit PlayerObj 3", "wait 0.5");
        Assert.True(HandsOpen());
        Assert.Equal(-1.6f, Get<Rigidbody2D>("PlayerObj").velocity.y);
    }

    [Fact]
    public void ADollHeldAtTheChuteIsDroppedAndADollThatFallsIsWonOnce()
    {
        Run("load Stage1");
        // With Doll1 carried to the chute, the hands open 0.2 to 0.3 s later and close again after
        // 0.75 s, and LightObj returns within a further second.
        Round("Doll1");
        Run("wait 0.2");
        Assert.False(HandsOpen());
        Run("wait 0.1");
        Assert.True(HandsOpen());
        Run("wait 0.75");
        Assert.False(HandsOpen());
        Assert.Null(GameObject.Find("LightObj"));
        Run("wait 1");
        Assert.NotNull(GameObject.Find("LightObj"));

        // Dropping Doll1 below the floor prints power21 and one ParticleGet2, and the 2 s wait
        // shows no second win is counted.
        Assert.Equal("sound: power21\nparticle: ParticleGet2\n", Run("move Doll1 -2 -6", "wait 2"));
    }

    [Fact]
    public void TonyClearsTheStageUnlocksTheNextAndGoesToSelect()
    {
        Run("load Stage1");
        // The win prints at once, and the clear sound and MojiClear follow about 1 s later. The
        // saved maximum goes from 1 to 2, and Select loads roughly 1.5 s after that.
        Assert.Equal("sound: power27\nparticle: ParticleGet\n", Run("move Tony 0 -6", "wait 0.9"));
        Assert.Null(GameObject.Find("MojiClear"));
        Assert.Equal("sound: power32\n", Run("wait 0.2"));
        Assert.NotNull(GameObject.Find("MojiClear"));
        Assert.Equal(2, PlayerPrefs.GetInt("DB_MAX_STAGE_NO"));
        Assert.Equal("", Run("wait 1.3"));
        Assert.Equal("scene: Select\n", Run("wait 0.3"));
    }

    [Fact]
    public void ClearOnTheLastStageEndsAndOnALowerStageKeepsTheMaximum()
    {
        // Tony falls from the chute on the last life: the clear wins, no miss follows.
        Run("pref DB_MAX_STAGE_NO 20", "load Stage20");
        Get<Manager>("GameCanvas")._life = 1;
        Round("Tony");
        // Clearing stage 20 with the maximum at 20 saves 21 and ends in the Clear scene rather
        // than in Select.
        string output = Run("wait 0.3", "move Tony -2 -6", "wait 3");
        Assert.Contains("sound: power32\n", output);
        Assert.EndsWith("scene: Clear\nsound: Clapping_short\n", output);
        Assert.DoesNotContain("fm007", output);
        Assert.Equal(21, PlayerPrefs.GetInt("DB_MAX_STAGE_NO"));

        // Clearing stage 2 with the maximum at 5 leaves 5, so a clear only ever raises the saved
        // value.
        Run("pref DB_MAX_STAGE_NO 5", "load Stage2", "move Tony 0 -6", "wait 1.1");
        Assert.NotNull(GameObject.Find("MojiClear"));
        Assert.Equal(5, PlayerPrefs.GetInt("DB_MAX_STAGE_NO"));
    }

    [Fact]
    public void NoLifeLeftWhenTheClawComesBackIsAMiss()
    {
        Run("load Stage1");
        Get<Manager>("GameCanvas")._life = 1;
        // With one life, the miss sound waits until 0.25 to 0.35 s after the round; MojiMiss shows
        // and Result loads about 2 s later.
        Assert.DoesNotContain("fm007", Round() + Run("wait 0.25"));
        Assert.Equal("sound: fm007\n", Run("wait 0.1"));
        Assert.NotNull(GameObject.Find("MojiMiss"));
        Assert.Equal("", Run("wait 1.7"));
        Assert.StartsWith("scene: Result\n", Run("wait 0.2"));
    }

    [Fact]
    public void BackKeyOnAndroidLeavesForTheResult()
    {
        Run("load Stage1");
        // Escape does nothing on the iOS platform the base sets, but once the platform is Android
        // it leaves for Result within 0.02 s.
        Assert.Equal("", Run("key Escape", "wait 0.1"));

        Application.platform = RuntimePlatform.Android;
        Run("load Stage1");
        Assert.StartsWith("scene: Result\n", Run("key Escape", "wait 0.02"));
    }

    [Fact]
    public void PcKeyPressesAndReleases()
    {
        Run("load Stage1");
        // With DEBUG_PC at 1, key f acts like the right press (fm009) and its release like the
        // button release (mecha32); at 0 the key does nothing.
        Assert.Equal("sound: fm009\n", Run("key f"));
        Assert.Equal("sound: mecha32\n", Run("keyup f", "wait 0.2"));

        Util.DEBUG_PC = 0;
        Run("load Stage1");
        Assert.Equal("", Run("key f", "wait 0.1"));
    }

    [Fact]
    public void TestBannerShowsOnlyWithItsDebugSwitch()
    {
        Run("load Stage1");
        // TestBanner's image is disabled by default and enabled only when DEBUG_AD_BLUE is 1 at
        // load.
        Assert.False(Get<Image>("TestBanner").enabled);

        Util.DEBUG_AD_BLUE = 1;
        Run("load Stage1");
        Assert.True(Get<Image>("TestBanner").enabled);
    }
}
