/*
 * Checks how coins from finished levels feed the level list, the best count kept per level and the
 * opening of world 2, by driving the game with scripted clicks, drags and waits. It then reads
 * back the buttons, their colours and the current scene.
 */
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// The levels list, the coins kept and the unlock rules that read them.
/// </summary>
public class ProgressRulesTests : GameTest
{
    // A route from (1,3) round the board's edge to (3,2) that passes no coin.
    const string RouteWithoutCoins = "drag 200 450 300 450 300 550 200 550 100 550 100 450 100 350 100 250 100 150 200 150 300 150 400 150 500 150 500 250 500 350 400 350";

    [Fact]
    public void LevelsAreFoundByWorldAndLevelAndFollowEachOtherInFileOrder()
    {
        Run("click PlayButton", "wait 1");
        var levels = LevelData.instance.levels;
        // Level 2-9 exists with four coins, but there is no world 3, so a lookup beyond the list
        // returns null.
        Assert.Equal(4, levels.GetLevel(2, 9).coins);
        Assert.Null(levels.GetLevel(3, 1));
        // The next level crosses into a new world, so 1-9 is followed by 2-1. Both 2-9, the last
        // entry, and an unknown level have no next level.
        var next = levels.GetNextLevel(1, 9);
        Assert.Equal((2, 1), (next.world, next.level));
        Assert.Null(levels.GetNextLevel(2, 9));
        Assert.Null(levels.GetNextLevel(3, 1));
    }

    [Fact]
    public void PlayerDataKeepsTheBestCountOfEachLevelAndTheirTotal()
    {
        var data = PlayerData.instance;
        // A lower later count does not replace the best one, so 1-1 keeps 2 over 1 and the total
        // is 2 + 3 = 5. Raising 1-1 to 4 makes the total 4 + 3 = 7, and a level never played reads
        // 0.
        data.OnLevelEnd(1, 1, 2);
        data.OnLevelEnd(1, 1, 1);
        data.OnLevelEnd(1, 2, 3);
        Assert.Equal(2, data.GetCoins(1, 1));
        Assert.Equal(5, data.GetTotalCoinCount());
        data.OnLevelEnd(1, 1, 4);
        Assert.Equal(7, data.GetTotalCoinCount());
        Assert.Equal(0, data.GetCoins(2, 1));
    }

    [Fact]
    public void SecondWorldOpensAfterTheFirstWorldsLastLevelAndPlaysWithThirtyCoins()
    {
        // One coin on 1-9 turns 2-1 white while 2-2 stays grey. Clicking 2-1 with too few coins
        // shows Unlock in place of PlayButton.
        Finished((1, 9, 1));
        Run("click PlayButton", "wait 1");
        Assert.Equal(Color.white, Find<Image>("Button2-1").color);
        Assert.Equal(Color.grey, Find<Image>("Button2-2").color);
        Run("click Button2-1");
        Assert.Null(Find("PlayButton"));
        Assert.NotNull(Find("Unlock"));

        // Adding 29 coins on 1-1 to the 1 already kept makes 30, and then 2-1 offers PlayButton.
        Finished((1, 1, 29));
        Run("click PlayButton", "wait 1", "click Button2-1");
        Assert.NotNull(Find("PlayButton"));
        Assert.Null(Find("Unlock"));
    }

    [Fact]
    public void SummaryOffersTheSecondWorldOnlyWithThirtyCoins()
    {
        // With 1 coin from 1-8 plus whatever Route collects, the summary after 1-9 shows no
        // NextButton. Adding 28 more coins on 1-7 makes it appear and lead to Level2-1.
        Finished((1, 8, 1));
        OpenLevel(1, 9);
        Run(Route, "wait 5");
        Assert.Null(Find("NextButton"));

        Finished((1, 7, 28));
        OpenLevel(1, 9);
        Run(Route, "wait 5", "click NextButton");
        Assert.Equal("Level2-1", Scene);
    }

    [Fact]
    public void SummaryHidesNextAfterTheLastLevelOrARunWithoutCoins()
    {
        Finished((2, 8, 1), (1, 1, 1));
        OpenLevel(2, 9);
        Run(Route, "wait 5");
        Assert.Null(Find("NextButton"));

        // Replays 1-2 along the coinless edge route until the run ends. Level 1-2 then keeps 0
        // coins and Next stays hidden, and Restart reloads the same level with no summary window
        // left.
        Run("click LevelSelectButton", "click Button1-2", "click PlayButton", "wait 0.1", RouteWithoutCoins, "wait 11");
        Assert.Equal(0, PlayerData.instance.GetCoins(1, 2));
        Assert.Null(Find("NextButton"));
        Run("click RestartButton");
        Assert.Equal("Level1-2", Scene);
        Assert.Null(Find("SummaryWindow(Clone)"));
    }
}
