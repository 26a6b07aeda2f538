/*
 * Checks level 1-1: how pressing board cells builds or drops a route, the board's checker colours
 * and the height of its sensors, the expansion of a private path, the line drawn toward the
 * pointer, and a train running along a path. Private state is read through reflection, and the
 * helpers turn cells into pointer positions and flat number lists into points.
 */
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>
/// The rules that drawing a route and running the train rest on, in a route level.
/// </summary>
public class RouteRulesTests : GameTest
{
    readonly InputController input;

    /// <summary>
    /// xUnit builds a new instance for each test, so every test starts in a freshly opened level
    /// 1-1.
    /// </summary>
    public RouteRulesTests()
    {
        OpenLevel(1, 1);
        input = Find<InputController>("InputController");
    }

    /// <summary>
    /// Holds the pointer down for one frame over cell (x, y). For example, cell (1,3) lands at
    /// pixel (200,450), the first point of the coinless route.
    /// </summary>
    static void Press(int x, int y) => Frames(1, 100 + 100 * x, 150 + 100 * y, true);

    Point2D[] RoutePoints => ((List<Coords>)Field(input, "path")).Select(c => c.point).ToArray();

    /// <summary>
    /// Reads a flat list as pairs, so Points(1,3,2,3) gives (1,3) and (2,3).
    /// </summary>
    static Point2D[] Points(params int[] xy) => Enumerable.Range(0, xy.Length / 2).Select(i => new Point2D(xy[2 * i], xy[2 * i + 1])).ToArray();

    [Fact]
    public void RouteFollowsLinksTakesSingleOrthogonalStepsAndStepsBack()
    {
        // Pressing (1,3) starts the route with (2,3), and the diagonal (3,2) is ignored. Going
        // back onto (2,3) after (2,2) removes (2,2), and (4,2) is not added after (3,2).
        Press(1, 3);
        Assert.Equal(Points(1, 3, 2, 3), RoutePoints);
        Press(3, 2);
        Assert.Equal(Points(1, 3, 2, 3), RoutePoints);
        Press(2, 2);
        Press(2, 3);
        Assert.Equal(Points(1, 3, 2, 3), RoutePoints);
        Press(2, 2);
        Press(3, 2);
        Press(4, 2);
        Assert.Equal(Points(1, 3, 2, 3, 2, 2, 3, 2), RoutePoints);
    }

    [Fact]
    public void ReleasedRouteIsDroppedUnlessItEndsOnTheOtherStation()
    {
        // A press on (0,0) starts no route, and the empty Frames(1) releases the pointer.
        Press(0, 0);
        Assert.Empty(RoutePoints);
        Frames(1);
        Press(2, 3);
        Assert.Equal(Points(1, 3, 2, 3), RoutePoints);
        Press(2, 2);
        // Releasing on (2,2) clears the route, leaves the tutorial hand in place and spawns no
        // train.
        Frames(1);
        Assert.Empty(RoutePoints);
        Assert.NotNull(Find("TutorialHand"));
        Assert.Null(Find("Train(Clone)"));
    }

    [Fact]
    public void BoardIsAWhiteAndBlackCheckerAndItsSensorsLieOnIt()
    {
        var board = Find("BoardMesh");
        var colors = (List<Color32>)Field(board.GetComponent<MeshFilter>().mesh, "colors");
        Assert.Equal(new Color32(255, 255, 255, 255), colors[0]);
        Assert.Equal(new Color32(0, 0, 0, 255), colors[4]);

        // Raises the board to y = 1 before a new Grid builds its sensors, to check that the
        // sensors take the board's height.
        board.transform.position = new Vector3(0, 1, 0);
        var grid = new GameObject("RaisedGrid").AddComponent<Grid>();
        grid.tileSensorPrefab = Find<Grid>("Grid").tileSensorPrefab;
        Frames(1);
        Assert.Equal(1, grid.coordsMap[2][3].transform.position.y);
    }

    [Fact]
    public void GeneratedPathHasAPointEveryUnitButTheLast()
    {
        var method = typeof(InputController).GetMethod("GeneratePath", BindingFlags.Instance | BindingFlags.NonPublic);
        // The corners (0,0), (3,0) and (3,2) expand into unit steps. The end point is left out, so
        // the list stops at (3,1).
        var path = method.Invoke(input, new object[] { new List<Vector2> { new Vector2(0, 0), new Vector2(3, 0), new Vector2(3, 2) } });
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0), new Vector2(3, 0), new Vector2(3, 1) }, path);
    }

    [Fact]
    public void LineDropsPointsInLineAndEndsAlongAnAxisTowardsThePointer()
    {
        var line = Find<LineDrawer>("InputController");
        // The collinear (1,0) is dropped. From (2,0) the pointer is 0.5 off in x and 1.4 off in z,
        // so the line ends along z at (2,1.4). In the next call the offsets are 1.5 and 0.2, so it
        // ends along x at (3.5,0).
        line.SetPoints(new List<Vector2> { new Vector2(0, 0), new Vector2(1, 0), new Vector2(2, 0) }, new Vector3(2.5f, 0, 1.4f));
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(2, 0), new Vector2(2, 1.4f) }, line.points);
        line.SetPoints(new List<Vector2> { new Vector2(0, 0), new Vector2(2, 0) }, new Vector3(3.5f, 0, 0.2f));
        Assert.Equal(new[] { new Vector2(0, 0), new Vector2(3.5f, 0) }, line.points);
    }

    [Fact]
    public void TrainCarriesTheRestOfAStepRoundACornerAndStopsAtTheEnd()
    {
        var train = new GameObject("TestTrain").AddComponent<SimpleTrain>();
        train.speed = 120;
        // The path is 6 units long. After one frame the train is at (1,0.1,1), having gone two
        // units: one to the corner and the rest carried round it, with path y mapped to world z.
        train.Setup(new List<Vector2> { new Vector2(0, 0), new Vector2(1, 0), new Vector2(1, 5) });
        Frames(1);
        Assert.Equal(new Vector3(1, 0.1f, 1), train.transform.position);
        // Three frames at two units each cover the full length, yet isStopped turns true only on
        // the fourth frame, with the train held at (1,5).
        Frames(2);
        Assert.False(train.isStopped);
        Frames(1);
        Assert.True(train.isStopped);
        Assert.Equal(new Vector3(1, 0.1f, 5), train.transform.position);
    }
}
