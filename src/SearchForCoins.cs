/*
 * Chooses coin cells on a square grid so that every enumerated route between two train stations
 * misses at least one coin. find runs fixed steps over shared fields: locate the stations, trace
 * their laid tracks, enumerate routes by iterative deepening, turn routes into cell sets, reduce
 * the off-route cells to disjoint candidate sets, and test coin combinations of growing size. No
 * field is cleared, so a second find call builds on the first call's results.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System.Linq;
using System.IO;

public class SearchForCoins
{
    public Point2D start = new Point2D(1, 3);
    public Point2D end = new Point2D(3, 1);
    private Edges edges;
    private Point2D[] neighbors = { new Point2D(-1, 0), new Point2D(0, -1), new Point2D(1, 0), new Point2D(0, 1) };
    private List<Point2D> path = new List<Point2D>();
    private HashSet<Point2D> visited = new HashSet<Point2D>();
    private List<List<Point2D>> allPaths = new List<List<Point2D>>();
    private List<HashSet<Point2D>> pathSets = new List<HashSet<Point2D>>();
    private List<List<Point2D>> goodCoins = new List<List<Point2D>>();
    private List<HashSet<Point2D>> coinCandidates = new List<HashSet<Point2D>>();

    private HashSet<Point2D> allCandidates = new HashSet<Point2D>();

    public int size = 5;
    private List<Point2D> startPath = new List<Point2D>();
    private List<Point2D> endPath = new List<Point2D>();

    public List<List<Point2D>> find(Edges edges)
    {
        this.edges = edges;
        init();
        updatestartandend();
        iddfs();
        transformPaths();
        findCoinCandidates();
        findCoins();
        return goodCoins;
    }

    void init()
    {

        // Needs a BoardMesh and at least two TrainStations, and treats the grid as size × size
        // using width alone. Board scale x 10 over width 5 gives a cell size of 2, so a station at
        // x 7 lands in column 3.
        var board = GameObject.FindObjectOfType<BoardMesh>();
        size = board.width;
        float sizeX = board.transform.localScale.x / board.width;
        float sizeZ = board.transform.localScale.z / board.height;

        var stations = GameObject.FindObjectsOfType<TrainStation>();
        Vector3 pos = stations[0].transform.position;
        start = new Point2D((int)(pos.x / sizeX), (int)(pos.z / sizeZ));
        pos = stations[1].transform.position;
        end = new Point2D((int)(pos.x / sizeX), (int)(pos.z / sizeZ));
        Debug.Log("size: "+size+ " start: "+start.ToString()+" end: "+end.ToString());
    }

    void updatestartandend()
    {
        // The start track, minus its last cell, is preloaded into path and visited so that dls
        // continues from its end. The end track, minus its last cell, is marked visited so routes
        // cannot cross it. Each track holds at least its station cell.
        findpath(start, startPath);
        findpath(end, endPath);
        for (int i = 0; i + 1 < startPath.Count; i++)
        {
            path.Add(startPath[i]);
            visited.Add(startPath[i]);
        }
        start = startPath[startPath.Count - 1];
        for (int i = 0; i + 1 < endPath.Count; i++)
        {
            visited.Add(endPath[i]);
        }
        end = endPath[endPath.Count-1];
    }

    /// <summary>
    /// Follows only the first edge leading to a cell not yet listed, and stops when no such edge
    /// remains. Edges (1,3)-(1,2) and (1,2)-(2,2), traced from (1,3), give (1,3), (1,2), (2,2).
    /// </summary>
    void findpath(Point2D p, List<Point2D> path)
    {
        path.Add(p);
        foreach (var e in edges.edges)
        {
            if(e.p1 == p && !path.Contains(e.p2))
            {
                findpath(e.p2, path);
                return;
            }
            else if (e.p2 == p && !path.Contains(e.p1))
            {
                findpath(e.p1, path);
                return;
            }
        }
    }

    void findCoins()
    {
        float t = Time.realtimeSinceStartup;
        var coins = new List<Point2D>();
        int count = 1;
        // Tries 1 to 10 coins and stops at the first count that yields any valid placement, so
        // goodCoins holds only placements of that smallest size. coinCandidates must be non-empty,
        // since set 0 supplies the first coin.
        for (; count <= 10; count++)
        {
            foreach (var cand in coinCandidates[0])
            {
                placeCoins(cand, 1, count, coins);
            }
            if (goodCoins.Count > 0)
            {
                break;
            }
        }
        Debug.Log("Good coins length:" + count + " set count: " + goodCoins.Count + " time: "+(Time.realtimeSinceStartup-t));
        if (goodCoins.Count > 0)
        {
            string str = string.Empty;
            foreach (var p in goodCoins[0])
            {
                str += p.ToString() + ", ";
            }
            Debug.Log(str);
        }
    }

    /// <summary>
    /// The first coin comes from set 0 and each further coin from the next candidate set. Once the
    /// sets run out, coins come from cells outside every set and off path; with count 3 and two
    /// sets, the third coin is such a free cell. A placement is kept only if no route set contains
    /// all its coins. The coin is removed on return so the shared list is restored.
    /// </summary>
    void placeCoins(Point2D point, int index, int count, List<Point2D> coins)
    {
        coins.Add(point);
        if (index == count)
        {
            bool valid = true;
            foreach (var path in pathSets)
            {
                bool contains = true;
                foreach (var p in coins)
                {
                    if (!path.Contains(p))
                    {
                        contains = false;
                        break;
                    }
                }
                if (contains)
                {
                    valid = false;
                    break;
                }
            }
            if (valid)
            {
                goodCoins.Add(new List<Point2D>(coins));
            }
        }
        else if (index < coinCandidates.Count)
        {
            foreach(var p in coinCandidates[index])
            {
                placeCoins(p, index + 1, count, coins);
            }
        }
        else
        {
            for (int i = 0; i < size * size; i++)
            {
                Point2D p = new Point2D(i % size, Mathf.FloorToInt((float)i / size));
                // Here path is the field, which after iddfs again holds the start track without
                // its last cell.
                if (!allCandidates.Contains(p) && !path.Contains(p))
                {
                    placeCoins(p, index + 1, count, coins);
                }
            }
        }
        coins.RemoveAt(coins.Count - 1);
    }

    void transformPaths()
    {
        foreach (var p in allPaths)
        {
            HashSet<Point2D> ps = new HashSet<Point2D>(p);
            pathSets.Add(ps);
        }
        // Smallest first; findCoinCandidates walks from the end, so the longest routes, which
        // leave the fewest free cells, are handled first.
        pathSets.Sort((x, y) => x.Count - y.Count);
    }

    void findCoinCandidates()
    {
        float t = Time.realtimeSinceStartup;
        HashSet<Point2D> whole = new HashSet<Point2D>();
        for (int i = 0; i < size; i++)
        {
            for (int j = 0; j < size; j++)
            {
                whole.Add(new Point2D(i, j));
            }
        }

        Debug.Log("First count: " + pathSets[pathSets.Count - 1].Count);

        string fileName = "Assets/Resources/test.txt";
        Directory.CreateDirectory(Path.GetDirectoryName(fileName));
        var text = new StreamWriter(fileName, true);
        for (int i = pathSets.Count - 1; i >= 0; i--)
        {
            var pathSet = pathSets[i];
            HashSet<Point2D> diff = new HashSet<Point2D>();
            foreach (var p in whole)
            {
                if (!pathSet.Contains(p))
                {
                    diff.Add(p);
                }
            }
            if (diff.Count > 0)
            {
                int n = 0;
                string line = string.Empty;
                foreach (var p in diff)
                {
                    n++;
                    // Written as cell indices x + y * size, so (2,3) on a 5-wide grid appears as
                    // 17; the file is appended to, not replaced.
                    line += p.x + p.y * size;
                    if (n < diff.Count)
                    {
                        line += " ";
                    }
                }
                text.WriteLine(line);

                // A set is kept only if it shares no cell with any earlier kept set, so the
                // candidates stay mutually disjoint.
                bool isExclusive = true;
                foreach (var set in coinCandidates)
                {
                    if (set.Overlaps(diff))
                    {
                        isExclusive = false;
                        break;
                    }
                }
                if (isExclusive)
                {
                    coinCandidates.Add(diff);
                }
            }
        }
        text.Close();

        foreach (var set in coinCandidates)
        {
            string str = string.Empty;
            foreach (var p in set)
            {
                str += p.ToString() + ", ";
            }
            Debug.Log(str);
            allCandidates.UnionWith(set);
        }
        Shuffle(coinCandidates);

        Debug.Log("number of exclusive sets: " + coinCandidates.Count + "time: "+(Time.realtimeSinceStartup-t));
    }

    public void Shuffle<T>(IList<T> list)
    {
        int n = list.Count;
        while (n > 1)
        {
            // Random.Range with int bounds excludes the upper one, so k is already in 0..n-1 and
            // the modulo leaves it unchanged. Element k then swaps with the last unshuffled slot,
            // as in a Fisher–Yates shuffle.
            int k = Random.Range(0, n) % n;
            n--;
            T value = list[k];
            list[k] = list[n];
            list[n] = value;
        }
    }

    /// <summary>
    /// Each depth reruns dls from scratch, and dls restores path and visited on return, so the
    /// passes can share them.
    /// </summary>
    void iddfs()
    {
        float time = Time.realtimeSinceStartup;
        Debug.Log("max path size: " + (size * size - startPath.Count - endPath.Count + 1));
        // Each depth i collects routes of exactly i steps. The bound is one step more than the
        // number of cells on neither track, as start and end count in both tracks.
        for (int i = 0; i <= size * size - startPath.Count - endPath.Count + 1; i++)
        {
            dls(start, i);
        }
        Debug.Log("path count: " + allPaths.Count + " time: " + (Time.realtimeSinceStartup - time));
    }

    /// <summary>
    /// Extends the route by one cell per call and records it only when it reaches end with no steps
    /// left. The end track is then appended in reverse, skipping end itself, so the stored route
    /// runs from station to station. If an unvisited cell lies along a laid edge, only the first
    /// such edge is followed; otherwise each in-bounds unvisited neighbor is tried.
    /// </summary>
    void dls(Point2D p, int depth)
    {
        path.Add(p);
        visited.Add(p);
        if (depth == 0 && p == end)
        {
            List<Point2D> finalPath = new List<Point2D>(path);
            if (endPath.Count > 1)
            {
                for (int i = endPath.Count - 2; i >= 0; i--)
                {
                    finalPath.Add(endPath[i]);
                }
            }
            allPaths.Add(finalPath);
        }
        else if (depth > 0)
        {
            bool isInEdge = false;
            foreach (var edge in edges.edges)
            {
                if (p == edge.p1 && !visited.Contains(edge.p2))
                {
                    if (path.Count == 1 || path[path.Count - 2] != edge.p2)
                    {
                        isInEdge = true;
                        dls(edge.p2, depth - 1);
                        break;
                    }

                }
                else if (p == edge.p2 && !visited.Contains(edge.p1))
                {
                    if (path.Count == 1 || path[path.Count - 2] != edge.p1)
                    {
                        isInEdge = true;
                        dls(edge.p1, depth - 1);
                        break;
                    }
                }
            }

            if (!isInEdge)
            {
                foreach (var neighbor in neighbors)
                {
                    var s = neighbor + p;
                    if (s.x >= 0 && s.x < size && s.y >= 0 && s.y < size)
                    {
                        if (!visited.Contains(s))
                        {
                            dls(s, depth - 1);
                        }
                    }

                }
            }
        }
        path.RemoveAt(path.Count - 1);
        visited.Remove(p);
    }

    /// <summary>
    /// Counts the laid edges with p at either end; an edge listed twice counts twice.
    /// </summary>
    int getDegree(Point2D p)
    {
        int ctr = 0;
        foreach (var edge in edges.edges)
        {
            if (edge.p1 == p || edge.p2 == p)
            {
                ctr++;
            }
        }
        return ctr;
    }

    void Update()
    {

    }
}
