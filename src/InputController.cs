/*
 * Turns a drag across the board into a rail route and launches the train along it. While the
 * button is held, Update raycasts onto tile sensors and, subject to IsMoveValid, appends a tile or
 * removes the last one. On release it extends the path along the level's pre-placed edges. If the
 * path then ends on a station other than its start, it lays track over time and spawns the train;
 * setting path to null afterwards ends drawing. Update also reports the coin count and shows the
 * summary once the train stops.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;

public class InputController : MonoBehaviour
{
    public GameObject curveRailPrefab;
    public GameObject straightRailPrefab;
    public LineDrawer lineDrawer;
    public GameObject dustPrefab;
    public GameObject train;
    public Edges edges;
    public Grid grid;
    public GameObject summaryWindow;
    public Button rewindButton;
    public GameObject tutorialHand;

    /// <summary>
    /// Tiles in drag order; set to null once the train is launched.
    /// </summary>
    List<Coords> path = new List<Coords>();
    int coinsCollected = 0;
    GameObject summaryWindowInstance;

    /// <summary>
    /// Maps the difference of two successive unit directions at a turn to a curve rail yaw in
    /// degrees.
    /// </summary>
    Dictionary<Vector2, int> rotations = new Dictionary<Vector2, int>();

    // Use this for initialization
    void Start()
    {
        Screen.sleepTimeout = SleepTimeout.NeverSleep;

        // Only the four 90-degree turn differences are keys; turning from (1,0) to (0,1) gives
        // (-1,1).
        rotations[new Vector2(-1, -1)] = 0;
        rotations[new Vector2(-1, 1)] = 90;
        rotations[new Vector2(1, 1)] = 180;
        rotations[new Vector2(1, -1)] = 270;

        foreach (var coin in GameObject.FindGameObjectsWithTag("coin"))
        {
            coin.GetComponent<Coin>().collected += BumpCoins;
        }
    }

    public void BumpCoins()
    {
        coinsCollected++;
    }

    void OnDestroy()
    {
        foreach (var coin in GameObject.FindGameObjectsWithTag("coin"))
        {
            coin.GetComponent<Coin>().collected -= BumpCoins;
        }
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape))
        {
            UnityEngine.SceneManagement.SceneManager.LoadScene("LevelSelect");
        }

        //train has stopped
        if (train != null && train.GetComponent<SimpleTrain>().isStopped && summaryWindowInstance == null)
        {
            // summaryWindowInstance stays set after the first stop, so the end is reported and the
            // window shown once. PlayerData is optional, but when it exists a LevelData object is
            // expected too.
            var playerData = GameObject.Find("PlayerData");
            if(playerData != null)
            {
                var levelData = GameObject.Find("LevelData").GetComponent<LevelData>();
                playerData.GetComponent<PlayerData>().OnLevelEnd(levelData.world, levelData.level, coinsCollected);
            }
            summaryWindowInstance = Instantiate(summaryWindow, FindObjectOfType<Canvas>().transform);
        }

        if (path == null)
            return;

        if (!Input.GetMouseButton(0))
        {
            if (path.Count > 0)
            {
                // Extends the path along any free edges from the last tile, so a release on a
                // pre-laid edge run carries on to its end.
                GoForwardByEdge(path.Last());
            }
            if (path.Count > 0 && IsEndMoveValid())
            {
                if(tutorialHand != null)
                {
                    tutorialHand.SetActive(false);
                }

                // Positions are read before path is cleared below; the train gets these tile
                // centres, while the track uses the unit steps from GeneratePath.
                List<Vector2> vectorPath = pathToVector2List();

                var pathToFollow = GeneratePath(vectorPath);
                GenerateTracks2(pathToFollow);

                train = Instantiate(train);
                train.GetComponent<SimpleTrain>().Setup(vectorPath);

                rewindButton.gameObject.SetActive(true);
                // One-shot listener: the first click speeds the train up and then detaches itself.
                rewindButton.onClick.AddListener(delegate {
                    train.GetComponent<SimpleTrain>().SpeedUp();
                    rewindButton.onClick.RemoveAllListeners();
                });

                path.Clear();
                path = null;
            }
            else if (path.Count > 0)
            {
                if (tutorialHand != null)
                {
                    tutorialHand.SetActive(true);
                }

                // An invalid route is dropped entirely, and the tutorial hand is shown again.
                path.Clear();
            }
            lineDrawer.Clear();
            return;
        }

        if (tutorialHand != null)
        {
            tutorialHand.SetActive(false);
        }

        RaycastHit hit;

        Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
        // Only colliders on the tile_sensor layer are hit, so other objects do not block the drag.
        bool didHit = Physics.Raycast(ray, out hit, float.MaxValue, 1 << LayerMask.NameToLayer("tile_sensor"));

        if (didHit)
        {
            var coords = hit.collider.GetComponent<Coords>();

            if (IsMoveValid(coords))
            {
                var vectorPath = pathToVector2List();
                // The line runs through the tiles already in path plus the hit point, before this
                // frame's tile is added.
                lineDrawer.SetPoints(vectorPath, hit.point);

                // A new tile is appended; re-entering the second-to-last tile steps back by
                // dropping the last one, and other repeats are ignored.
                if (!path.Contains(coords))
                {
                    path.Add(coords);
                }
                //remove last to allow going backwards
                else if(path.Count > 1 && path[path.Count - 2] == coords)
                {
                    path.RemoveAt(path.Count - 1);
                }
            }
        }

        //if only first was added, check if you can go by edge
        if(path.Count == 1)
        {
            // With a single tile, the path grows along edges: forward from a station, or otherwise
            // backward by prepending the edge chain that leads to this tile.
            var station = FindStation(path[0].point);

            //try to find path by edge, without station
            if(station == null)
            {
                GoBackByEdge(path[0]);
            }
            //found station, go by edge
            else
            {
                GoForwardByEdge(path[0]);
            }
        }
    }

    /// <summary>
    /// Depth-first walk that appends each free edge neighbour and recurses from it, so from a
    /// branching tile every branch is appended in turn. The Contains check is repeated because
    /// recursion can add tiles while the edge list is being iterated.
    /// </summary>
    void GoForwardByEdge(Coords coords)
    {
        var edges = FindEdges(coords);

        foreach(var edge in edges)
        {
            var point = edge.p1 == coords.point ? edge.p2 : edge.p1; 

            var otherCoords = grid.coordsMap[point.x][point.y];
            if (!path.Contains(otherCoords))
            {
                path.Add(otherCoords);

                GoForwardByEdge(otherCoords);
            }
        }
    }

    /// <summary>
    /// Same walk as GoForwardByEdge but inserting at index 0; starting from B with edge A-B gives
    /// A, B.
    /// </summary>
    void GoBackByEdge(Coords coords)
    {
        var edges = FindEdges(coords);

        foreach (var edge in edges)
        {
            var point = edge.p1 == coords.point ? edge.p2 : edge.p1;

            var otherCoords = grid.coordsMap[point.x][point.y];
            if (!path.Contains(otherCoords))
            {
                path.Insert(0, otherCoords);

                GoBackByEdge(otherCoords);
            }
        }
    }

    /// <summary>
    /// A start tile is accepted if it is a station, or if EdgeSearch reaches a station through the
    /// edges.
    /// </summary>
    bool IsStartMoveValid(Coords coords)
    {
        var station = FindStation(coords.point);
        //a station can always be used as start of the path
        if(station != null)
        {
            return true;
        }

        //otherwise find path from this tile to any station
        return EdgeSearch(coords.point, new HashSet<Point2D>());
    }

    /// <summary>
    /// At each point it follows only the first edge to an unvisited point and returns that result;
    /// when none remains, it reports whether the stopping point is a station. With edges A-B and
    /// B-S, where S is a station, A visits B then S and returns true.
    /// </summary>
    bool EdgeSearch(Point2D p, HashSet<Point2D> visited)
    {
        visited.Add(p);

        foreach(var edge in edges.edges)
        {
            if(edge.p1 == p && !visited.Contains(edge.p2))
            {
                return EdgeSearch(edge.p2, visited);
            }
            else if(edge.p2 == p && !visited.Contains(edge.p1))
            {
                return EdgeSearch(edge.p1, visited);
            }
        }

        return FindStation(p) != null;
    }

    /// <summary>
    /// Linear scan that returns the first station on p, or null.
    /// </summary>
    TrainStation FindStation(Point2D p)
    {
        foreach (var station in TrainStation.GetStations())
        {
            if (p == station.coords.point)
            {
                return station;
            }
        }
        return null;
    }

    /// <summary>
    /// A finished path must end on a station and must not start on that station's own tile; an
    /// empty path is rejected.
    /// </summary>
    bool IsEndMoveValid()
    {
        if (path.Count > 0)
        {
            var endStation = FindStation(path[path.Count - 1].point);
            if (endStation != null && path[0] != endStation.coords)
            {
                return true;
            }
        }
        return false;
    }

    /// <summary>
    /// Checks whether coords may follow the current last tile, with the rules applied in order; an
    /// empty path uses the start rule instead.
    /// </summary>
    bool IsMoveValid(Coords coords)
    {
        if (path.Count == 0)
        {
            return IsStartMoveValid(coords);
        }

        var lastCoords = path[path.Count - 1];
        TrainStation endStation = FindStation(lastCoords.point);

        // Anything farther than 1 is refused; 0 means the same tile.
        int distance = lastCoords.TaxiDistance(coords);

        if (distance <= 1)
        {
            // if last in square - you don't need a edge to crawl back
            if (path.Count > 1 && path[path.Count - 2] == coords)
            {
                return true;
            }
            // once it hits train station you can't change direction
            if (path.Count > 1 && endStation != null)
            {
                // A path of more than one tile that has reached a station cannot grow, except by
                // stepping back.
                return false;
            }

            List<BoardEdge> tileEdges = FindEdges(coords);
            // FindEdges leaves out edges whose far end is already in path, including any edge back
            // to lastCoords, so when two edges remain neither touches lastCoords and the tile is
            // refused.
            if (tileEdges.Count == 2) //if tile has two ways (curve) forbid to enter diagonal angle
            {
                foreach (var edge in tileEdges)
                {
                    if (edge.p1 != lastCoords.point && edge.p2 != lastCoords.point)
                    {
                        return false;
                    }
                }
            }

            // If the last tile has free edges, the move must follow one of them; if it has none,
            // any neighbour is allowed.
            var edgesFromLast = FindEdges(lastCoords);
            if (edgesFromLast.Count > 0) //if has edges need to find connection
            {
                foreach (var edge in edgesFromLast)
                {
                    if (edge.p1 == coords.point || edge.p2 == coords.point)
                        return true;
                }
            }
            else
            {
                return true;
            }

        }
        return false;
    }

    /// <summary>
    /// Returns the edges touching coords whose other end is not yet in path; endpoints index
    /// grid.coordsMap, so they must lie inside the grid.
    /// </summary>
    List<BoardEdge> FindEdges(Coords coords)
    {
        List<BoardEdge> tileEdges = new List<BoardEdge>();

        foreach (var edge in edges.edges)
        {
            if (edge.p1 == coords.point && !path.Contains(grid.coordsMap[edge.p2.x][edge.p2.y]))
            {
                tileEdges.Add(edge);
            }
            else if (edge.p2 == coords.point && !path.Contains(grid.coordsMap[edge.p1.x][edge.p1.y]))
            {
                tileEdges.Add(edge);
            }
        }

        return tileEdges;
    }

    /// <summary>
    /// Resamples the route into unit steps along each segment, keeping each segment's start but not
    /// its end, so the input's final point is not added. From (0,0) to (3,0) it yields (0,0), (1,0)
    /// and (2,0).
    /// </summary>
    List<Vector2> GeneratePath(List<Vector2> path)
    {
        var loopedPath = new List<Vector2>();
        for(int i=0; i+1<path.Count; i++)
        {
            var p1 = path[i];
            var p2 = path[i + 1];
            var diff = p2 - p1;

            var dir = diff.normalized;

            for(int j=0; j<diff.magnitude; j++)
            {
                var p = p1 + j * dir;
                loopedPath.Add(p);
            }
        }
        return loopedPath;
    }

    /// <summary>
    /// Places curve rails where the grid direction changes, with delays rising by 0.2 seconds. It
    /// then bridges each gap with a straight rail, measured from where the previous curve ended to
    /// that curve's nearer track_end child.
    /// </summary>
    void GenerateTracks()
    {
        List<GameObject> curves = new List<GameObject>();

        if (path.Count < 2)
        {
            return;
        }

        Vector2 dir1 = path[0].subtractFrom(path[1]);
        Vector2 dir2 = Vector2.zero;
        float delay = 0.1f;

        for (int i = 1; i < path.Count - 1; i++)
        {
            dir2 = dir1;
            dir1 = path[i].subtractFrom(path[i + 1]);
            if (dir2 != dir1)
            {
                var curve = Instantiate(curveRailPrefab);
                curve.transform.localPosition = new Vector3(path[i].gameObject.transform.position.x, 1, path[i].gameObject.transform.position.z);
                curve.transform.rotation = Quaternion.Euler(0, rotations[dir1-dir2], 0);
                curve.GetComponent<RailEffect>().delay = delay;
                delay += 0.2f;
                curves.Add(curve);
            }
        }

        Vector3 current = new Vector3(path[0].gameObject.transform.position.x, 1, path[0].gameObject.transform.position.z);
        foreach (var curve in curves)
        {
            GameObject closer = null, further = null;
            // Of a curve's two track_end children, closer is the one nearer to current, where the
            // previous rail stopped.
            foreach (Transform child in curve.transform)
            {
                if (child.gameObject.tag == "track_end")
                {
                    if (closer == null)
                    {
                        closer = child.gameObject;
                    }
                    else
                    {
                        if ((closer.transform.position - current).magnitude > (child.transform.position - current).magnitude)
                        {
                            further = closer;
                            closer = child.gameObject;
                        }
                        else
                        {
                            further = child.gameObject;
                        }
                    }
                }
            }
            var rail = Instantiate(straightRailPrefab);
            rail.transform.localPosition = current + (closer.transform.position - current) / 2;
            rail.GetComponent<Rails>().length = (closer.transform.position - current).magnitude;
            if (System.Math.Abs((closer.transform.position - current).x) > 0)
            {
                rail.transform.localRotation = Quaternion.Euler(-90, 90, 0);
            }
            rail.GetComponent<RailEffect>().delay = curve.GetComponent<RailEffect>().delay+0.1f;
            current = further.transform.position;

            
        }

        var lastRail = Instantiate(straightRailPrefab);
        var lastCurrent = path[path.Count - 1].gameObject.transform.position;
        lastRail.transform.localPosition = current + (lastCurrent - current) / 2;
        lastRail.GetComponent<Rails>().length = (lastCurrent - current).magnitude;
        if (System.Math.Abs((lastCurrent - current).x) > 0)
        {
            lastRail.transform.localRotation = Quaternion.Euler(-90, 90, 0);
        }
        lastRail.GetComponent<RailEffect>().delay = delay;
    }

    List<Vector2> pathToVector2List()
    {
        return path.ConvertAll(coord => new Vector2(coord.gameObject.transform.position.x, coord.gameObject.transform.position.z));
    }

    void GenerateTracks2(List<Vector2> path)
    {
        StartCoroutine(GenerateTracks2Co(path));
    }

    IEnumerator GenerateTracks2Co(List<Vector2> path)
    {
        // Hides this object's renderer, so a MeshRenderer must be present on this object.
        GetComponent<MeshRenderer>().enabled = false;
        for (int i=1;i+1<path.Count;i++)
        {
            // Incoming and outgoing unit directions at point i; a change means a turn. Arriving
            // along (1,0) and leaving along (0,1) gives key (-1,1), which is 90 degrees, so the
            // curve's yaw is 0.
            var dir1 = (path[i] - path[i-1]).normalized;
            var dir2 = (path[i+1] - path[i]).normalized;
            if (dir1 != dir2)
            {
                var curve = Instantiate(curveRailPrefab);
                curve.transform.localPosition = new Vector3(path[i].x, 0.001f, path[i].y);
                curve.transform.rotation = Quaternion.Euler(0, rotations[dir2 - dir1]-90, 0);
            }
            else
            {
                AddStraightRail(path[i], dir2);
            }
            var dust = Instantiate(dustPrefab);
            dust.transform.position = new Vector3(path[i].x, 1, path[i].y);
            // One point is laid every 0.025 seconds, with a dust effect at each.
            yield return new WaitForSeconds(0.025f);
        }
        if (path.Count >= 2)
        {
            // The last point gets a straight rail aligned with the final segment, which needs no
            // normalising because only whether its x is nonzero matters.
            AddStraightRail(path[path.Count - 1], path[path.Count - 1] - path[path.Count - 2]);
            var dust = Instantiate(dustPrefab);
            dust.transform.position = new Vector3(path[path.Count - 1].x, 1, path[path.Count - 1].y);
        }
    }

    /// <summary>
    /// A rail for a run with any x movement is turned 90 degrees about y; otherwise it keeps the
    /// prefab's rotation.
    /// </summary>
    void AddStraightRail(Vector2 pos, Vector2 dir)
    {
        var rail = Instantiate(straightRailPrefab);
        rail.transform.localPosition = new Vector3(pos.x, 0.001f, pos.y);
        if (dir.x != 0)
        {
            rail.transform.localRotation = Quaternion.Euler(0, 90, 0);
        }
    }
}
