/*
 * Checks the board game's rules on pieces, queue and train directly against the game objects, and
 * checks the main game's Point2D, BoardEdge and coin search. Tests either act on components found
 * by name and run frames, or call value types directly. The coin-search test uses reflection to
 * set a private field and to call private steps in order. It then reads the private route lists,
 * so it depends on those member names.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Pipemania;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules of the board game's pieces, queue and train, and of the points, links and coin sets of
/// the main game.
/// </summary>
public class BoardRulesTests : GameTest
{
    [Fact]
    public void TrackShowsTheRailOfItsExitsInAnyOrderAndNoneForOthers()
    {
        Run("click Level1Button");
        var track = Find<Track>("Tile5-5");
        // Lay sets the exits and then runs one frame, so that the rail is rebuilt before it is
        // read.
        void Lay(params Vector2[] exits)
        {
            track.Setup(Exits(exits));
            Frames(1);
        }
        // Right+left gives a straight turned to 90°, down+right a curve at 180°, and up alone a
        // stop at 180°. Three exits give no rail and no children.
        Lay(Vector2.right, Vector2.left);
        Assert.Equal(("StraightRail(Clone)", 90f), (track.rail.name, track.rail.transform.rotation.eulerAngles.y));
        Lay(Vector2.down, Vector2.right);
        Assert.Equal(("CurveRail(Clone)", 180f), (track.rail.name, track.rail.transform.rotation.eulerAngles.y));
        Lay(Vector2.up);
        Assert.Equal(("RailStop(Clone)", 180f), (track.rail.name, track.rail.transform.rotation.eulerAngles.y));
        Lay(Vector2.left, Vector2.up, Vector2.right);
        Assert.Null(track.rail);
        Assert.Equal(0, track.transform.childCount);

        // ListComparer ignores order but not length or content; permuted lists hash the same.
        var comparer = new ListComparer<Vector2>();
        Assert.True(comparer.Equals(Exits(Vector2.left, Vector2.up), Exits(Vector2.up, Vector2.left)));
        Assert.False(comparer.Equals(Exits(Vector2.left), Exits(Vector2.left, Vector2.up)));
        Assert.False(comparer.Equals(Exits(Vector2.left, Vector2.up), Exits(Vector2.left, Vector2.down)));
        Assert.Equal(comparer.GetHashCode(Exits(Vector2.left, Vector2.up)), comparer.GetHashCode(Exits(Vector2.up, Vector2.left)));
    }

    [Fact]
    public void TrainGoesOnOverLaidTrackAndStopsWhereTrackIsMissing()
    {
        Run("click Level1Button");
        // Laying a straight over the dead end at (3,2) lets the train go on; after 12 s it stands
        // at world (3,0,2).
        Find<Track>("Tile3-2").Setup(Exits(Vector2.left, Vector2.right));
        Run("wait 12");
        Assert.Equal(new Vector3(3, 0, 2), Find("Train(Clone)").transform.position);
    }

    [Fact]
    public void QueueKeepsOnePieceForEachPreviewWithTwoExitsOrNone()
    {
        Run("click Level1Button");
        var randomizer = Find<TileRandomizer>("TileRandomizer");
        var queue = randomizer.variables.trackQueue;
        // On each of the 50 rounds, nextTrack returns the old front. The queue stays at 3, and
        // every piece has no exits or exactly two different ones.
        for (int i = 0; i < 50; i++)
        {
            var front = queue[0];
            Assert.Same(front, randomizer.nextTrack());
            Assert.Equal(3, queue.Count);
            Assert.All(queue, piece => Assert.True(piece.Count == 0 || piece.Count == 2 && piece[0] != piece[1]));
        }
        for (int k = 0; k < 3; k++) Assert.Same(queue[k], Find<Track>("Preview" + k).portals);
    }

    [Fact]
    public void PointsCompareByValueAndLinksInEitherOrder()
    {
        Point2D a = new Point2D(1, 3), b = new Point2D(3, 1);
        Assert.True(a == new Point2D(1, 3));
        Assert.True(a != b);
        // The taxi distance is |1−3| + |3−1| = 4, and the sum is (1+3, 3+1) = (4,4).
        Assert.Equal(4, a.TaxiDistance(b));
        Assert.Equal(new Point2D(4, 4), a + b);
        Assert.Equal("(1,3)", a.ToString());

        // Links are equal whichever end is p1, and equal to nothing that is null.
        var link = new BoardEdge { p1 = a, p2 = b };
        Assert.True(link.Equals(new BoardEdge { p1 = b, p2 = a }));
        Assert.False(link.Equals(new BoardEdge { p1 = a, p2 = a }));
        Assert.False(link.Equals(null));
    }

    [Fact]
    public void RoutesMayVisitEveryCellAndCoinSetsBlockEveryRoute()
    {
        InNewProjectFolder(() =>
        {
            OpenLevel(1, 1);
            var search = new SearchForCoins();
            // The private edges field is given the scene's Edges object; then init,
            // updatestartandend and iddfs run in that order.
            typeof(SearchForCoins).GetField("edges", BindingFlags.Instance | BindingFlags.NonPublic).SetValue(search, Object.FindObjectOfType<Edges>());
            foreach (var step in new[] { "init", "updatestartandend", "iddfs" })
            {
                typeof(SearchForCoins).GetMethod(step, BindingFlags.Instance | BindingFlags.NonPublic).Invoke(search, null);
            }
            var paths = (List<List<Point2D>>)Field(search, "allPaths");
            // Level 1-1 yields 222 routes; 4 of them have 25 points and so visit every cell.
            Assert.Equal(222, paths.Count);
            Assert.Equal(4, paths.Count(path => path.Count == 25));

            // With the second station on tile (4,1), no route visits every cell, so coin sets exist.
            Find("TrainStation2").transform.position = new Vector3(9, 0.5f, 3);
            search = new SearchForCoins();
            // find runs the whole search on a fresh instance.
            var sets = search.find(Object.FindObjectOfType<Edges>());
            var routes = (List<HashSet<Point2D>>)Field(search, "pathSets");
            // Every route passes (1,3), (2,3) and (4,1).
            Assert.All(routes, route => Assert.Subset(route, new HashSet<Point2D> { new Point2D(1, 3), new Point2D(2, 3), new Point2D(4, 1) }));
            Assert.NotEmpty(sets);
            // No route contains every point of any coin set.
            Assert.All(sets, set => Assert.DoesNotContain(routes, route => set.All(route.Contains)));
        });
    }
}
