/*
 * Drives the game's selection screens through the test host: the character grid, the bullet list,
 * the unlock and buy-charges popups, and timed bullet locks. Each test reaches a screen with
 * ToCharacters, ToBullets or ToGun, issues scripted taps and drags through Run, then checks
 * visible Labels, Buttons and fields on Game. Start returns to the screen with the start button
 * partway through a test, so later checks see what carried over, such as unlocked items, charges
 * left and lock times in PlayerPrefs. Both lookup helpers find items by their shown text.
 */
using System;
using System.Globalization;
using System.Linq;
using UnityEngine;
using UnityEngine.Purchasing;
using Xunit;

public class SelectionTests : HostTest
{
    /// <summary>
    /// First throws if no tile shows that exact, case-sensitive name, while Run commands use
    /// lowercase names.
    /// </summary>
    static CharacterItem tile(string name) { return All<CharacterItem>().First(c => c._nameLabel.text == name); }
    static BulletItem row(string shortTitle) { return All<BulletItem>().First(b => b._text.text == shortTitle); }

    [Fact]
    public void CharactersGridSelectsInOrderRenumbersAndEnablesNextAtTwo()
    {
        ToCharacters();
        // All eight tiles exist, but only the top of the grid is on screen, so Labels starts with
        // Ann, Ben and Cleo.
        Assert.Equal(new[] { "Ann", "Ben", "Cleo", "Dan", "Eva", "Finn", "Gus", "Hana" }, All<CharacterItem>().Select(c => c._nameLabel.text));
        Assert.Equal(new[] { "Ann", "Ben", "Cleo" }, Labels.Take(3));
        // A locked tile shows its lock icon and dims its face to alpha 0.35.
        Assert.True(tile("Finn").locked && tile("Finn")._lockedIcon.gameObject.activeSelf);
        Assert.Equal(0.35f, tile("Finn")._faceIcon.color.a);
        Assert.False(tile("Ann")._lockedIcon.gameObject.activeSelf);
        Assert.Contains("next (off)", Buttons);

        // One pick leaves next disabled; the second pick enables it.
        Run("tap ann");
        Assert.Contains("next (off)", Buttons);
        Run("tap ben", "tap cleo");
        // Order labels follow tap order, not grid position.
        Assert.Equal(new[] { "1", "2", "3" }, new[] { "Ann", "Ben", "Cleo" }.Select(n => tile(n)._orderLabel.text));
        Assert.Contains("next", Buttons);

        // Tapping a selected tile deselects it and hides its number. The rest move up: Ben goes
        // from 2 to 1 and Cleo from 3 to 2.
        Run("tap ann");
        Assert.False(tile("Ann").isSelected() || tile("Ann")._orderLabel.gameObject.activeSelf);
        Assert.Equal(new[] { "1", "2" }, new[] { "Ben", "Cleo" }.Select(n => tile(n)._orderLabel.text));

        Run("tap next");
        // Game.characters holds zero-based grid indices in pick order, so Ben and Cleo give 1 and
        // 2.
        Assert.Equal(new[] { 1, 2 }, Game.characters);
        Assert.Contains("Song", Labels);
        Run("tap back");
        Assert.Contains("Ann", Labels);
        Run("tap back");
        Assert.Contains("Start", Labels);
    }

    [Fact]
    public void DraggingTheGridScrollsItDownToTheLastRow()
    {
        ToCharacters();
        Assert.DoesNotContain("Hana", Labels);
        // A drag of 8 units scrolls the last row into view, pushes the first row out, and selects
        // nothing.
        Run("drag characters 0 8");
        Assert.Contains("Hana", Labels);
        Assert.DoesNotContain("Ann", Labels);
        Assert.DoesNotContain(All<CharacterItem>(), c => c.isSelected());
        Run("drag characters 0 -8");
        Assert.Contains("Ann", Labels);

        Start();
        // Three characters fill one row, so there is nothing to scroll and the drag leaves Ann in
        // place.
        Game._charactersInfo._characters = Game._charactersInfo._characters.Take(3).ToArray();
        Run("tap start");
        float top = tile("Ann").transform.position.y;
        Run("drag characters 0 1");
        Assert.Equal(top, tile("Ann").transform.position.y);
    }

    [Fact]
    public void ACharacterUnlockedWithAChargeStaysUnlockedAndWithoutChargesTheBuyPopupStepsIn()
    {
        ToCharacters();
        Run("drag characters 0 8", "tap finn");
        Assert.Contains("Unlock this character?", Labels);
        Assert.Equal("Finn", GameHost.Find<UnlockCharacterPopup>()._characterName.text);
        // Two charges to start, and the count label appears twice while the popup is open.
        Assert.Equal(2, Labels.Count(l => l == "x2"));

        Run("tap use a charge");
        Assert.Equal(1, ChargerManager.Instance.getChargesLeft());
        Assert.Contains("x1", Labels);
        Assert.False(tile("Finn").locked);
        // Gus takes the last charge, from 1 to 0. With none left, Hana's use-a-charge opens the
        // buy popup instead, and the unlock popup slides off to the left.
        Run("tap gus", "tap use a charge", "tap hana", "tap use a charge");
        Assert.Equal(0, ChargerManager.Instance.getChargesLeft());
        Assert.True(tile("Hana").locked);
        Assert.Contains("Get more charges", Labels);
        var popup = GameHost.Find<UnlockCharacterPopup>();
        Assert.True(popup.transform.position.x < -8.9f);

        // Without a paid purchase, closing a pack brings the unlock popup back to x = 0 and adds
        // no charges.
        Run("tap pack 1");
        Assert.DoesNotContain("Get more charges", Labels);
        Assert.Equal(0, popup.transform.position.x);
        Assert.Contains("Unlock this character?", Labels);

        // Unlocks and the zero count survive the return to Start.
        Start();
        Run("tap start");
        Assert.False(tile("Finn").locked || tile("Gus").locked);
        Assert.True(tile("Hana").locked);
        Assert.Contains("x0", Labels);
    }

    [Fact]
    public void BuyChargesShowsThePacksAndOnlyAPaidPackAddsCharges()
    {
        ToCharacters();
        // With both charges spent, use-a-charge opens the buy popup straight away.
        ChargerManager.Instance.spendChargers(2);
        Run("drag characters 0 8", "tap finn", "tap use a charge");
        var buy = GameHost.Find<BuyChargesPopup>();
        Assert.Equal(new[] { "3", "10", "25", "Buy", "Buy", "Buy" },
            new[] { buy._inapp1Counter, buy._inapp2Counter, buy._inapp3Counter, buy._inapp1Price, buy._inapp2Price, buy._inapp3Price }.Select(t => t.text));
        // An unpaid purchase still closes the popup, but the count stays at 0.
        Run("tap pack 3");
        Assert.False(buy.gameObject.activeSelf);
        Assert.Equal(0, ChargerManager.Instance.getChargesLeft());

        // With paysForTests set, pack 2 adds its 10 charges.
        UnityPurchasing.paysForTests = true;
        Run("tap use a charge", "tap pack 2");
        Assert.False(buy.gameObject.activeSelf);
        Assert.Equal(10, ChargerManager.Instance.getChargesLeft());
        Assert.Equal(2, Labels.Count(l => l == "x10"));
    }

    [Fact]
    public void BulletRowsChooseOneAtATimeAndNextLeadsThroughTheTurnScreen()
    {
        ToBullets("ann", "ben");
        Assert.Equal(new[] { "Song", "Dance", "Push-ups", "Secret", "Face", "Compliment" }, All<BulletItem>().Select(b => b._text.text));
        // The sprite name is one-based, so the second bullet uses icon_bullet_2.
        Assert.Equal("icon_bullet_2", row("Dance")._bulletIcon.sprite.name);
        Assert.Contains("next (off)", Buttons);
        // Rows keep a single selection: tapping Dance replaces Song.
        Run("tap song", "tap dance");
        Assert.Equal(new[] { "Dance" }, All<BulletItem>().Where(b => b._selectedObject.activeSelf).Select(b => b._text.text));
        Assert.Contains("next", Buttons);

        float top = row("Song").transform.position.y;
        // Dragging by 3 moves rows upward, raising Song's y.
        Run("drag bullets 0 3");
        Assert.True(row("Song").transform.position.y > top);

        Run("tap back");
        Assert.Contains("Ann", Labels);
        Run("tap ann", "tap ben", "tap next", "tap dance", "tap next");
        Assert.Contains("Your turn!", Labels);
        // bulletIndex is zero-based, so Dance is 1.
        Assert.Equal(1, Game.bulletIndex);

        Start();
        // Two rows fit on screen, so the drag does not move them.
        Game._bulletsInfo._bullets = Game._bulletsInfo._bullets.Take(2).ToArray();
        ToBullets("ann", "ben");
        top = row("Song").transform.position.y;
        Run("drag bullets 0 1");
        Assert.Equal(top, row("Song").transform.position.y);
    }

    [Fact]
    public void ALockedBulletIsUnlockedWithACharge()
    {
        // Firing with Dance locks it, and the lock shows after returning through Start.
        ToGun("Dance", "ann", "ben");
        Start();
        ToBullets("ann", "ben");
        Run("tap dance");
        Assert.Contains("Unlock this bullet?", Labels);
        Assert.Equal("icon_bullet_2", GameHost.Find<UnlockBulletPopup>()._bulletSprite.sprite.name);
        // A charge unlocks it, taking the count from 2 to 1 in the single count label.
        Run("tap use a charge");
        Assert.False(row("Dance").locked);
        Assert.Equal(1, ChargerManager.Instance.getChargesLeft());
        Assert.Equal(new[] { "x1" }, Labels.Where(l => l.StartsWith("x")));
        Run("tap dance");
        Assert.True(row("Dance")._selectedObject.activeSelf);
    }

    [Fact]
    public void AUsedBulletOtherThanTheFirstLocksForAnHourThenUnlocksByItself()
    {
        ToGun("Song", "ann", "ben");
        Start();
        ToBullets("ann", "ben");
        // Song is the first bullet, so using it never locks it.
        Assert.False(row("Song").locked);
        // The device's language changes between locking and checking.
        CultureInfo.CurrentCulture = new CultureInfo("en-US");
        Run("tap dance", "tap next");
        // The lock time is written under one culture and read under another, and th-TH formats
        // dates with a different calendar.
        CultureInfo.CurrentCulture = new CultureInfo("th-TH");
        Start();
        ToBullets("ann", "ben");
        // The invariant culture keeps the remaining-time text predictable for the comparison
        // below.
        CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
        Assert.True(row("Dance").locked && row("Dance")._lockedObject.activeSelf);
        Assert.Equal(new[] { "60MIN remaining" }, Labels.Where(l => l.EndsWith("remaining")));

        // The key's suffix 1 is Dance's index. A lock from 3590 seconds ago leaves 10 seconds, so
        // Dance stays locked; Frames lets the row re-check the time.
        PlayerPrefs.SetString("bullet_locked_time_1", DateTime.Now.AddSeconds(-3590).ToString(CultureInfo.InvariantCulture));
        Host.Frames(0.1f);
        Assert.True(row("Dance").locked);
        // At 3600 seconds the full hour has passed, so the row unlocks and its countdown label
        // goes away.
        PlayerPrefs.SetString("bullet_locked_time_1", DateTime.Now.AddSeconds(-3600).ToString(CultureInfo.InvariantCulture));
        Host.Frames(0.1f);
        Assert.False(row("Dance").locked);
        Assert.True(row("Dance")._unlockedObject.activeSelf);
        Assert.DoesNotContain("60MIN remaining", Labels);
    }
}
