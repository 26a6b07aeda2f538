/*
 * Plays the main game from Title the way a player would: clicking buttons, swiping the map,
 * dragging a route and waiting. After each step the tests check the active scene, animator
 * triggers, button colours, texts, the camera position, the train and the coins. Restart ends the
 * run and starts a new one, so these tests also show which data lasts from one run to the next.
 * The coin-planner test works in a new project folder because it checks the file the planner
 * writes.
 */
using System.IO;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

/// <summary>
/// One test for each job of the main game, run from Title as a player runs it.
/// </summary>
public class MainGameJobTests : GameTest
{
    [Fact]
    public void TitlePlayHidesTheWindowThenLoadsTheLevelSelect()
    {
        // The windmill's yaw is saved so the test can show it turned during the wait.
        float windmill = Find("Windmill").transform.rotation.eulerAngles.y;
        // At 0.5 s the title window has been told "Hide" while the scene is still Title; by 0.7 s
        // LevelSelect is loaded and PlayerData and LevelData have carried over.
        Run("click PlayButton", "wait 0.5");
        Assert.Equal("Hide", Find<Animator>("TitleWindow").lastTrigger);
        Assert.Equal("Title", Scene);
        Assert.NotEqual(windmill, Find("Windmill").transform.rotation.eulerAngles.y);

        Run("wait 0.2");
        Assert.Equal("LevelSelect", Scene);
        Assert.NotNull(Find("PlayerData"));
        Assert.NotNull(Find("LevelData"));
    }

    [Fact]
    public void TitleKeepsALockedLevelGreyAndEscapeQuits()
    {
        // A locked level stays grey and loads nothing; Escape then asks the application to quit.
        Run("click Level2Button");
        Assert.Equal(Color.grey, Find<Image>("Level2Button").color);
        Assert.Equal("Title", Scene);
        Run("key Escape");
        Assert.True(Application.quitRequested);
    }

    [Fact]
    public void LevelSelectOpensTheWindowOfAnUnlockedLevelOnly()
    {
        Run("click PlayButton", "wait 1", "click Button1-2");
        Assert.Null(Find("LevelWindow"));
        Assert.Equal(Color.grey, Find<Image>("Button1-2").color);

        Run("click Button1-1");
        Assert.Equal("Show", Find<Animator>("LevelWindow").lastTrigger);
        // The window's title and coin texts come in pairs, each with a Copy; the Unlock object is
        // absent.
        Assert.Equal("Level 1-1", Find<Text>("Title").text);
        Assert.Equal("Level 1-1", Find<Text>("TitleCopy").text);
        Assert.Equal("0/4", Find<Text>("Coins").text);
        Assert.Equal("0/4", Find<Text>("CoinsCopy").text);
        Assert.Null(Find("Unlock"));

        // Cancel removes both the window and Blende.
        Run("click CancelButton");
        Assert.Null(Find("LevelWindow"));
        Assert.Null(Find("Blende"));

        Run("click Button1-1", "click PlayButton");
        Assert.Equal("Level1-1", Scene);
    }

    [Fact]
    public void SwipeScrollsTheMapWhichCoastsWithinItsBoundsAndOpensThereNextRun()
    {
        // A −60 swipe leaves the camera x inside [−42.5, −11.5]. While coasting it moves at least
        // 1 further toward negative x without passing −42.5.
        Run("click PlayButton", "wait 1", "swipe Map -60");
        float swiped = Find("MainCamera").transform.position.x;
        Run("wait 1");
        float coasted = Find("MainCamera").transform.position.x;
        Assert.InRange(swiped, -42.5f, -11.5f);
        Assert.InRange(coasted, -42.5f, swiped - 1);

        // After a restart the camera opens where it coasted to.
        Restart();
        Run("click PlayButton", "wait 1");
        Assert.Equal(coasted, Find("MainCamera").transform.position.x);

        // Very large swipes stop at the bounds, −42.5 and −11.
        Run("swipe Map -9000", "wait 1");
        Assert.Equal(-42.5f, Find("MainCamera").transform.position.x);
        Run("swipe Map 9000", "wait 1");
        Assert.Equal(-11f, Find("MainCamera").transform.position.x);
    }

    [Fact]
    public void AcceptedRouteLaysRailsThenTheTrainRunsItAndCollectsItsCoins()
    {
        OpenLevel(1, 1);
        // Once the route is accepted, the input controller's renderer turns off and the tutorial
        // hand is gone; within 0.1 s more Rails exist and dust appears.
        Run(Route);
        Assert.False(Find<MeshRenderer>("InputController").enabled);
        Assert.Null(Find("TutorialHand"));
        int rails = GameObject.FindObjectsOfType<Rails>().Length;
        Run("wait 0.1");
        Assert.True(GameObject.FindObjectsOfType<Rails>().Length > rails);
        Assert.True(Find("Dust(Clone)"));

        Run("wait 1");
        var train = Find<SimpleTrain>("Train(Clone)");
        // Two clicks on the rewind button set the train's speed to 15.
        Run("click RewindButton", "click RewindButton");
        Assert.Equal(15, train.speed);

        // Every SimpleTrain is stopped, and there are three of them. The engine ends at world
        // (7,0.1,3) and the coin at (5,0.1,5) is gone. Both fit world = 1 + 2·tile for the route's
        // station at tile (3,1) and its coin at (2,2).
        Run("wait 2");
        Assert.All(GameObject.FindObjectsOfType<SimpleTrain>(), car => Assert.True(car.isStopped));
        Assert.Equal(new Vector3(7, 0.1f, 3), train.transform.position);
        Assert.Equal(3, GameObject.FindGameObjectsWithTag("coin").Length);
        Assert.Null(GameObject.FindObjectsOfType<Coin>().FirstOrDefault(c => c.transform.position == new Vector3(5, 0.1f, 5)));
        Assert.Equal(3, GameObject.FindObjectsOfType<SimpleTrain>().Length);
    }

    [Fact]
    public void StoppedTrainSavesTheCoinsAndOpensTheSummary()
    {
        OpenLevel(1, 1);
        // Finishing the route saves 1 coin for level 1-1 and opens the summary.
        Run(Route, "wait 5");
        Assert.Equal(1, PlayerData.instance.GetCoins(1, 1));
        Assert.NotNull(Find("SummaryWindow(Clone)"));

        // Next loads Level1-2 and sets level to 2; Escape goes back to LevelSelect.
        Run("click NextButton");
        Assert.Equal("Level1-2", Scene);
        Assert.Equal(2, LevelData.instance.level);
        Run("key Escape");
        Assert.Equal("LevelSelect", Scene);
    }

    [Fact]
    public void CoinsAreKeptAcrossRunsAndOpenTheNextLevels()
    {
        OpenLevel(1, 1);
        Run(Route, "wait 5");
        // The coin saved before the restart unlocks Level 2 on Title and shows "1/4" for level
        // 1-1.
        Restart();
        Assert.Equal(Color.white, Find<Image>("Level2Button").color);

        Run("click PlayButton", "wait 1", "click Button1-1");
        Assert.Equal("1/4", Find<Text>("Coins").text);
        Assert.Equal(Color.white, Find<Image>("Button1-2").color);
        Assert.Equal(1, PlayerData.instance.GetTotalCoinCount());
    }

    [Fact]
    public void CoinPlannerLogsTheCoinSetsAndAppendsTheRoutesToItsFile()
    {
        InNewProjectFolder(() =>
        {
            OpenLevel(1, 1);
            // With the second station on tile (4,1), no route visits every cell, so coin sets exist.
            Find("TrainStation2").transform.position = new Vector3(9, 0.5f, 3);
            // Each "coins" command logs coin sets and appends 575 lines to the file, so two runs
            // give 2·575.
            Run("coins", "coins");
            Assert.Contains("coin set: ", output.ToString());
            Assert.Equal(2 * 575, File.ReadAllLines("Assets/Resources/test.txt").Length);
        });
    }
}
