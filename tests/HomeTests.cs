/*
 * Checks the home screen through the host. It covers the first start with its music, store set-up
 * and tutorial, then tutorial paging, the settings sliders and links, and a premium purchase both
 * declined and paid. It also covers input blocked during a transition, language lookups and the
 * reward popup. Start is called again on the same prefs file to show what lasts across program
 * starts, such as the finished tutorial and the volumes. UnityPurchasing.paysForTests makes the
 * store accept a purchase.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class HomeTests : HostTest
{
    [Fact]
    public void FirstStartPlaysMusicInitialisesTheStoreAndOpensTheTutorialOnlyOnce()
    {
        // These come from the start made in the HostTest constructor: music looping at 0.10, the
        // store set up with four products, and the tutorial showing instead of the home screen's
        // Start label.
        Assert.Contains("[sound] home_music (looping) at volume 0.10", Log.ToString());
        Assert.Contains("store stand-in initialised with 4 products", Log.ToString());
        Assert.Contains("Pick the players", Labels);
        Assert.DoesNotContain("Start", Labels);

        // A second start on the same prefs file goes straight to the home screen, so the tutorial
        // having been shown is remembered across starts.
        Start();
        Assert.Contains("Start", Labels);
        Assert.DoesNotContain("Pick the players", Labels);
    }

    [Fact]
    public void TutorialNextTurnsPagesOkClosesItAndInfoOpensItAgainAtPageOne()
    {
        var tutorial = GameHost.Find<TutorialScreen>();
        // The brown circle marks the current page by sitting on that page's white circle, which is
        // then deactivated.
        Assert.Equal(tutorial._whiteCircles[0].transform.position, tutorial._brownCircle.transform.position);
        Run("tap next");
        Assert.Contains("Pick a bullet", Labels);
        Assert.Equal(tutorial._whiteCircles[1].transform.position, tutorial._brownCircle.transform.position);
        Assert.False(tutorial._whiteCircles[1].gameObject.activeSelf);
        // Ok appears only on the third and last page, where it is the only button.
        Assert.DoesNotContain("ok", Buttons);
        Run("tap next");
        Assert.Contains("Drag the trigger left. One of you will be hit!", Labels);
        Assert.Equal(new[] { "ok" }, Buttons);

        Run("tap ok");
        // Ok ends the tutorial with the camera at y 0 and the home screen showing.
        Assert.Equal(0, Camera.main.transform.position.y);
        Assert.Contains("Start", Labels);

        // Info reopens the tutorial at page one, where next is the only button.
        Run("tap info");
        Assert.Contains("Pick the players", Labels);
        Assert.Equal(new[] { "next" }, Buttons);

        // A tutorial that starts inactive is set up when show wakes it.
        SkipTutorial();
        tutorial.gameObject.SetActive(false);
        var inactive = ((GameObject)GameObject.Instantiate(tutorial.gameObject)).GetComponent<TutorialScreen>();
        inactive.show();
        // One frame after show, the copy's first page text is among the labels.
        Host.Frames(1);
        Assert.Contains("Pick the players", Labels);
    }

    [Fact]
    public void SettingsSlidersKeepTheirVolumesAndTheLinksOpen()
    {
        SkipTutorial();
        Run("tap settings");
        Assert.Contains("Sounds", Labels);
        // Dragging the sfx slider 1 to the right sets 0.75, and its handle is later found at local
        // x 1. Dragging music 2 to the left brings it to 0.
        Run("drag sfx slider 1 0", "drag music slider -2 0");
        Assert.Equal(0.75f, AudioManager.sfxVolume, 3);
        Assert.Equal(0f, AudioManager.musicVolume, 3);

        Run("tap mail", "tap more games", "tap rate", "tap facebook");
        var log = Log.ToString();
        Assert.Contains("[open url] mailto:support@example.com?subject=Game%20feedback&body=Hello%2C%20here%20is%20what%20I%20think%3A\n", log);
        Assert.Contains("[open url] https://example.com/more-games\n", log);
        // Rate and Facebook only write their handler names to the log.
        Assert.Contains("[log] onRatePressed", log);
        Assert.Contains("[log] onFacebookPressed", log);

        Run("tap close");
        Assert.DoesNotContain("Sounds", Labels);
        Assert.False(GameHost.Find<SettingsController>().gameObject.activeSelf);

        // After a restart on the same prefs file, the music starts at volume 0.00 and sfx is still
        // 0.75, so both volumes outlast the restart.
        Start();
        Assert.Contains("[sound] home_music (looping) at volume 0.00", Log.ToString());
        Assert.Equal(0.75f, AudioManager.sfxVolume, 3);
        Run("tap settings");
        Assert.Equal(1f, GameHost.Find<SettingsController>()._sfxVolume._sliderObject.transform.localPosition.x, 3);
    }

    [Fact]
    public void PremiumShowsTheNoPriceTextAndADeclinedBuyClosesItWithInputOn()
    {
        SkipTutorial();
        Run("tap premium");
        // With no price from the store, the premium popup shows this text. Buy then closes it
        // without granting premium, and Settings opening afterwards shows that input is back on.
        Assert.Contains("Store not available", Labels);
        Run("tap buy");
        Assert.DoesNotContain("Store not available", Labels);
        Assert.False(Game.hasPremiumVersion());
        Run("tap settings");
        Assert.Contains("Sounds", Labels);
    }

    [Fact]
    public void PaidPremiumShowsTheBigInfoButtonAndUnlocksEverything()
    {
        SkipTutorial();
        Assert.Contains("premium", Buttons);
        UnityPurchasing.paysForTests = true;
        Run("tap premium", "tap buy");
        Assert.DoesNotContain("Store not available", Labels);
        // A paid purchase replaces the premium and info buttons with how to play.
        Assert.Contains("how to play", Buttons);
        Assert.DoesNotContain("premium", Buttons);
        Assert.DoesNotContain("info", Buttons);

        Run("tap start");
        Assert.All(All<CharacterItem>(), c => Assert.False(c.locked));
        Assert.DoesNotContain("locked", Labels);
        // Even with prefs saying bullet 1 is locked, a premium game reports it unlocked.
        PlayerPrefs.SetInt("bullet_locked_1", 1);
        Assert.False(Game.isBulletLocked(1));
    }

    [Fact]
    public void InputIsOffWhileATransitionRunsAndOnAfterIt()
    {
        SkipTutorial();
        var settings = GameHost.Find<SettingsController>();
        Host.Tap("start");
        // Settings is tapped 0.1 s into the move to the player screen and is ignored. 2 s later
        // the players show, and a tap selects only Ann, index 0.
        Host.Frames(0.1f);
        Host.Tap("settings");
        Assert.False(settings.gameObject.activeSelf);
        Host.Frames(2);
        Assert.Contains("Ann", Labels);
        Run("tap ann");
        Assert.Equal(new[] { 0 }, All<CharacterItem>().Where(c => c.isSelected()).Select(c => c.characterIndex));
    }

    [Fact]
    public void LabelsComeFromTheLanguageFileAndAMissingKeyShowsAsItself()
    {
        Assert.Equal("Start", LanguageManager.getText("start"));
        Assert.Equal("Sing a whole song,\nloud and clear.", LanguageManager.getText("bullet_1_description"));
        // A key missing from the language file comes back in angle brackets, and texts keep their
        // line breaks.
        Assert.Equal("<no_such_key>", LanguageManager.getText("no_such_key"));
    }

    [Fact]
    public void RewardPopupShowsAndCloses()
    {
        SkipTutorial();
        // The popup is found among all engine objects and opened by calling show directly; its
        // text is listed after one frame.
        var reward = Engine.Objects.Select(o => o.GetComponent<RewardPopup>()).First(r => r != null);
        reward.show();
        Host.Frames(1);
        Assert.Contains("You got a free charge!", Labels);
        Run("tap close");
        Assert.DoesNotContain("You got a free charge!", Labels);
        Assert.False(reward.gameObject.activeSelf);
    }
}
