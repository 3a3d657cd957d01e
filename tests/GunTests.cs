/*
 * Plays the game through the host from the turn screen to the gun, the results and the next round,
 * checking labels, visible buttons, logged sounds and GameController state between commands. Each
 * test starts on a fresh world and prefs file from HostTest and reaches its screen through the
 * ToBullets, ToGun and FireUntilHit helpers. It then mixes Host calls that advance time in seconds
 * with Run commands. Who is hit comes from the game's draw, so tests read Game.luckyCharacterIndex
 * and branch or loop on it rather than assume a player.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class GunTests : HostTest
{
    /// <summary>
    /// The turn screen shows one of these lines, chosen by the game, so any of them passes.
    /// </summary>
    static readonly string[] sTurnMessages = { "Take a deep breath.", "Good luck!", "Feeling lucky?", "No pressure." };

    [Fact]
    public void TurnScreenShowsWhoseTurnFillsItsBarWhileGunLoadsAndRevealsItOnNext()
    {
        ToBullets("ann", "ben");
        Run("tap song");
        Host.Tap("next");
        var turn = GameHost.Find<TurnOfScreen>();
        // At 0.3 s into the turn screen the gun is not loaded yet and Next is off; 0.6 s later,
        // 0.9 s in all, the gun exists and Next is on.
        Host.Frames(0.3f);
        Assert.Equal("Ann", turn._nameLabel.text);
        Assert.Equal("face_ann", turn._faceSprite.sprite.name);
        Assert.Contains(turn._messageLabel.text, sTurnMessages);
        Assert.False(turn._nextButton.enable);
        Assert.Null(GameHost.Find<GunController>());

        Host.Frames(0.6f);
        Assert.NotNull(GameHost.Find<GunController>());
        Assert.True(turn._nextButton.enable);
        // At that point the bar is mid-fill, with an x scale between 0.1 and 10. After 1.5 s more
        // it reaches 10 * 1280 / 720 ≈ 17.778, checked to three decimals.
        float filling = turn._progressBarNode.transform.localScale.x;
        Assert.InRange(filling, 0.1f, 10);
        Host.Frames(1.5f);
        Assert.Equal(10f * 1280 / 720, turn._progressBarNode.transform.localScale.x, 3);
        Assert.Contains("Your turn!", Labels);
        // The trigger hint appears only after Next leaves the turn screen, which also brings the
        // camera back to y 0.
        Assert.DoesNotContain("Drag the trigger to the left", Labels);

        Run("tap next");
        Assert.Null(GameHost.Find<TurnOfScreen>());
        Assert.Equal(0, Camera.main.transform.position.y);
        Assert.Contains("Drag the trigger to the left", Labels);
    }

    [Fact]
    public void AShortDragSpringsBackAndAFarOneFiresAMissOrTheShot()
    {
        ToGun("Dance", "ann", "ben");
        var lever = GameHost.Find<Trigger>()._triggerNode.transform;
        // A drag of -1 turns the lever to -16 degrees, and one second later it is back at 0 with
        // no gunshot logged. A drag of -3 fires at sfx volume 0.90.
        Host.Drag("trigger", -1, 0);
        Assert.Equal(-16f, lever.eulerAngles.z, 3);
        Host.Frames(1);
        Assert.Equal(0f, lever.eulerAngles.z);
        Assert.DoesNotContain("gunshot", Log.ToString());

        Run("drag trigger -3 0");
        Assert.Contains("[sound] gunshot at volume 0.90", Log.ToString());
        // A miss happens only when Ann, index 0, is not the drawn player. Ben's turn screen then
        // follows, and his shot is expected to hit, so both paths end on the same results screen.
        if (Game.luckyCharacterIndex != 0)
        {
            Assert.Equal(new[] { "Click!", "Lucky you, no bullet this time.", "Next" }, Labels);
            Run("tap next");
            Assert.Equal(1, Game.currentCharacterIndex);
            Assert.Equal("Ben", GameHost.Find<TurnOfScreen>()._nameLabel.text);
            Run("tap next", "drag trigger -3 0");
        }
        Assert.Equal(new[] { "Results", "Bang! You were hit:", "Dance", "New game", "Bullet info", "Next round" }, Labels);
        Assert.Equal(new[] { "new game", "bullet info", "next round", "results button" }, Buttons);
        // Once the results show, the gun's shot message title is hidden.
        Assert.False(GameHost.Find<GunController>()._shotMessageTitle.gameObject.activeSelf);
    }

    [Fact]
    public void BulletInfoShowsTheDescriptionPopupAndCloses()
    {
        ToGun("Dance", "ann", "ben");
        FireUntilHit();
        Run("tap bullet info");
        var description = GameHost.Find<DescriptionController>();
        Assert.Contains("Dance for thirty seconds with no music.", Labels);
        Assert.Equal("Dance", description._bulletTitle.text);
        Assert.Equal("icon_bullet_2", description._bulletIcon.sprite.name);
        Run("tap close");
        // Close deactivates the popup's object, and its description leaves the labels.
        Assert.False(description.gameObject.activeSelf);
        Assert.DoesNotContain("Dance for thirty seconds with no music.", Labels);
    }

    [Fact]
    public void ResultsPullDownWithEveryPlayersBulletsAndScrollALongList()
    {
        ToGun("Face", "ann", "ben", "cleo", "dan", "eva");
        FireUntilHit();
        int lucky = Game.luckyCharacterIndex;
        var names = new[] { "Ann -", "Ben -", "Cleo -", "Dan -", "Eva -" };
        // The player rows are not among the labels until the results are pulled down.
        Assert.DoesNotContain("Ann -", Labels);

        Run("tap results");
        Assert.Equal(names, Labels.Where(l => l.EndsWith(" -")));
        // Four of the five rows read miss. The drawn player's row keeps its miss label at alpha 0
        // and shows the bullet icon, while the other rows hide theirs.
        Assert.Equal(4, Labels.Count(l => l == "miss"));
        var items = All<GameResultsItem>().ToArray();
        Assert.Equal(0, items[lucky]._missLabel.color.a);
        Assert.Equal("icon_bullet_5", items[lucky]._bulletIcon.sprite.name);
        Assert.All(items.Where((item, i) => i != lucky), item => Assert.False(item._bulletIcon.gameObject.activeSelf));

        var results = GameHost.Find<GameResultsScreen>();
        float top = results._itemsNode.transform.position.y;
        // Dragging the list by 2 moves its items up by 1 in world y, and the first row then drops
        // out of the labels.
        Run("drag results list 0 2");
        Assert.Equal(top + 1, results._itemsNode.transform.position.y, 3);
        Assert.DoesNotContain("Ann -", Labels);

        // Sizing the results button again keeps its middle pieces.
        var line = results._resultsButton;
        float width = line._leftScalable.bounds.size.x;
        // The width passed runs from the left piece's minimum x to the right piece's maximum x,
        // which is the current width, so the left scalable piece must keep its size.
        line.setSize(line._right.bounds.max.x - line._left.bounds.min.x);
        Assert.Equal(width, line._leftScalable.bounds.size.x, 3);

        // A second tap pushes the results back up, hiding the rows and leaving Next round on
        // screen.
        Run("tap results");
        Assert.DoesNotContain("Eva -", Labels);
        Assert.Contains("Next round", Labels);
    }

    [Fact]
    public void NextRoundPassesToTheNextPlayersBulletChoiceResultsAddUpAndNewGameLeadsHome()
    {
        ToGun("Song", "ann", "ben");
        FireUntilHit();
        int rounds = 1;
        // Rounds go on until the player just hit holds two bullets. Each pass shows the other
        // player's turn screen, then the bullet screen with Next off until Song is picked, then
        // the gun until a hit. After the second hit, for example, currentRound is 1 and the two
        // players hold 2 bullets between them.
        while (Game.getBulletsForCharacter(Game.currentCharacterIndex).Count < 2)
        {
            int next = (Game.currentCharacterIndex + 1) % 2;
            Run("tap next round");
            Assert.Equal(next, Game.currentCharacterIndex);
            Assert.Equal(new[] { "Ann", "Ben" }[next], GameHost.Find<TurnOfScreen>()._nameLabel.text);
            Run("tap next");
            Assert.Contains("next (off)", Buttons);
            Run("tap song", "tap next", "tap next");
            FireUntilHit();
            rounds++;
            Assert.Equal(rounds - 1, Game.currentRound);
            Assert.Equal(rounds, Game.getBulletsForCharacter(0).Count + Game.getBulletsForCharacter(1).Count);
        }
        // Two Song bullets for one player show as a single Sing! x2 label.
        Assert.Contains("Sing! x2", Labels);

        // New game goes back to the home screen and its Start label.
        Run("tap new game");
        Assert.Contains("Start", Labels);
    }
}
