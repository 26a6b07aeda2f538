/*
 * Drives the board-game levels from Title through host commands, one test per job, then checks the
 * results by finding objects by name. Each test gets a fresh run from the GameTest constructor.
 * Most checks read the shared trackQueue of GlobalLevelVariables and the portals list of a tile's
 * Track, and compare them by reference so that the exact piece object is followed. Other checks
 * read transform positions and parents, timer bar scales, the active scene and the captured
 * console output.
 */
using System.Linq;
using Pipemania;
using UnityEngine;
using Xunit;

/// <summary>
/// One test for each job of the board game, which the Title's level buttons open. Tile (c,r) is at
/// pixel (50+100c, 150+100r); preview slot k at (50+100k, 50).
/// </summary>
public class BoardGameJobTests : GameTest
{
    /// <summary>
    /// Finds the Track component on the object named "Tile{c}-{r}", so (4,2) gives "Tile4-2".
    /// </summary>
    static Track TileTrack(int c, int r) => Find<Track>("Tile" + c + "-" + r);

    [Fact]
    public void TapLaysTheNextQueuedPieceOnAnUnlockedTileAndAPreviewTapDiscardsOne()
    {
        Run("click Level1Button");
        var queue = Find<GlobalLevelVariables>("GlobalLevelVariables").trackQueue;
        // The front piece is kept before the tap so that Assert.Same can prove this very list
        // object became the tile's portals.
        var next = queue[0];
        // Pixel (450,350) is tile (4,2): 50+100·4 = 450 and 150+100·2 = 350.
        Run("tap 450 350");
        Assert.Same(next, TileTrack(4, 2).portals);
        Assert.Equal(TileTrack(4, 2).transform, Find("Dust(Clone)").transform.parent);
        Assert.Equal(TileTrack(4, 2).transform, Find("Cursor(Clone)").transform.parent);
        // Taking a piece refills the queue, so it is back to 3.
        Assert.Equal(3, queue.Count);

        next = queue[0];
        // Pixel (450,550) is tile (4,4); the test expects it to take no piece, to get no cursor,
        // and to leave the queue front in place.
        Run("tap 450 550");
        Assert.Empty(TileTrack(4, 4).portals);
        Assert.Null(Find("Cursor(Clone)"));
        Assert.Same(next, queue[0]);

        var second = queue[1];
        // Pixel (150,50) is preview slot 1. Discarding keeps the front, drops the piece that was
        // second, and shows the new second in Preview1 with the count back at 3.
        Run("tap 150 50");
        Assert.Same(next, queue[0]);
        Assert.Same(queue[1], Find<Track>("Preview1").portals);
        Assert.DoesNotContain(queue, piece => ReferenceEquals(piece, second));
        Assert.Equal(3, queue.Count);
    }

    [Fact]
    public void TrainLeavesWhenItsBarRunsOutAndStopsWithItsCarsAtADeadEnd()
    {
        // At 7.9 s no train exists yet, and the bar has between 0.01 and 0.2 s left.
        Run("click Level1Button", "wait 7.9");
        Assert.Null(Find("Train(Clone)"));
        Assert.InRange(Find<TimeProgress>("ProgressBar(Clone)").GetTimeLeft(), 0.01f, 0.2f);

        // The first 0.2 s runs the bar out; the next 3 s bring the engine to its dead end at
        // (2,0,2).
        Run("wait 0.2", "wait 3");
        var engine = Find("Train(Clone)").transform;
        var car = Find("Car(Clone)").transform;
        Assert.Equal(new Vector3(2, 0, 2), engine.position);
        var carAt = car.position;
        // One more second shows the engine and the car both staying where they stopped.
        Run("wait 1");
        Assert.Equal(new Vector3(2, 0, 2), engine.position);
        Assert.Equal(carAt, car.position);
        // output holds everything written to Console during the run, so this check catches logged
        // exceptions.
        Assert.DoesNotContain("Exception", output.ToString());
    }

    [Fact]
    public void TrackBuilderLaysTheFirstQueuedPieceAndItsButtonMovesItOn()
    {
        // Records 1 coin for world 1, level 1 and restarts, so Level2Button opens.
        Finished((1, 1, 1));
        Run("click Level2Button", "wait 0.6");
        var builder = Find("TrackBuilder").transform;
        // After 0.6 s the builder stands at world (1,0,2), and the next 0.8 s lays the front piece
        // on tile (1,2).
        Assert.Equal(new Vector3(1, 0, 2), builder.position);
        var queue = Find<GlobalLevelVariables>("GlobalLevelVariables").trackQueue;
        var first = queue[0];
        Run("wait 0.8");
        Assert.Same(first, TileTrack(1, 2).portals);
        Assert.DoesNotContain(queue, piece => ReferenceEquals(piece, first));

        Run("click BuilderButton(Clone)", "wait 1");
        Assert.NotEqual(new Vector3(1, 0, 2), builder.position);
    }

    [Fact]
    public void EditingToolsTurnMarkersIntoTrackAndClearNegativeTrack()
    {
        Run("click Level1Button");
        // Level 1 starts with a left–right straight on (1,2) and a left-only dead end on (3,2).
        Assert.Equal(Exits(Vector2.left, Vector2.right), TileTrack(1, 2).portals);
        Assert.Equal(Exits(Vector2.left), TileTrack(3, 2).portals);

        // The "call" command invokes DestroyPortals on the Board object; afterwards the dead end
        // is cleared and no object tagged negative_track is left.
        Run("call Board DestroyPortals");
        Assert.Empty(TileTrack(3, 2).portals);
        Assert.Null(GameObject.FindGameObjectWithTag("negative_track"));

        foreach (var row in new[] { 4, 5 })
        {
            // The markers sit at world (5,0,4) and (5,0,5). MakePortals links them, so (5,4) gets
            // up and (5,5) gets down, pointing at each other. It also clears (1,2) and removes the
            // markers.
            new GameObject("EditorTrack") { tag = "editor_track" }.transform.position = new Vector3(5, 0, row);
        }
        Run("call Board MakePortals");
        Assert.Equal(Exits(Vector2.up), TileTrack(5, 4).portals);
        Assert.Equal(Exits(Vector2.down), TileTrack(5, 5).portals);
        Assert.Empty(TileTrack(1, 2).portals);
        Assert.Null(GameObject.Find("EditorTrack"));
    }

    [Fact]
    public void TimerBarsStackAndTheClockHidesWhenTheLastRunsOut()
    {
        // The two bars are added 1 s apart and stack at local y 0 and 30.
        Run("click Level1Button", "call ProgressBarSlot addNewProgressBar", "wait 1", "call ProgressBarSlot addNewProgressBar");
        var bars = Find("ProgressBarSlot").GetComponentsInChildren<TimeProgress>();
        Assert.Equal(new[] { 0f, 30f }, bars.Select(b => b.transform.localPosition.y));

        // After 2.5 s more, the first bar is empty and the second has 0.1 to 0.25 of its width
        // left. The clock disappears only after a further 0.6 s, once that last bar has run out.
        Run("wait 2.5");
        Assert.Equal(0, bars[0].bar.localScale.x);
        Assert.InRange(bars[1].bar.localScale.x, 0.1f, 0.25f);
        Assert.NotNull(Find("GUIClock"));
        Run("wait 0.6");
        Assert.Null(Find("GUIClock"));
    }

    [Fact]
    public void MenuButtonLoadsTheSceneItNames()
    {
        // After returning to Title there must be exactly one PlayerData and one LevelData.
        Run("click Level1Button", "click MenuButton");
        Assert.Equal("Title", Scene);
        Assert.Single(GameObject.FindObjectsOfType<PlayerData>());
        Assert.Single(GameObject.FindObjectsOfType<LevelData>());
    }
}
