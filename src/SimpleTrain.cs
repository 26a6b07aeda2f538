/*
 * Moves an object along a list of waypoints at a set speed, carrying leftover distance past each
 * point into the next segment. The head object spawns cars from random prefabs at the path start
 * whenever that spot is clear, and gives each car the same path list and speed. When the head
 * reaches the last point, it stops and stops every car it spawned. SetPath or Setup must run
 * first, or Update does nothing.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

public class SimpleTrain : MonoBehaviour
{
    public GameObject[] carPrefabs;

    public int numberOfCars;
    public float speed;
    public bool isStopped;

    private List<Vector3> path;
    private Vector3 source;
    private Vector3 target;

    private List<GameObject> cars = new List<GameObject>();
    /// <summary>
    /// Minus one means no pending multiplier, since only values above zero are applied.
    /// </summary>
    private int speedMultiplier = -1;
    #region MonoBehaviour Methods

    private void Start()
    {
    }

    private void LateUpdate()
    {
        if (speedMultiplier > 0)
        {
            // Applied once and reset so it does not compound every frame; as this runs after
            // Update, the new speed moves the object from the next frame.
            speed *= speedMultiplier;
            speedMultiplier = -1;
        }
    }

    #endregion

    #region Methods

    public void SpeedUp()
    {
        speedMultiplier = 5;
        foreach (var car in cars)
        {
            car.GetComponent<SimpleTrain>().SpeedUp();
        }
    }

    public void SetPath(List<Vector3> newPath)
    {
        path = newPath;
        // With position equal to target, the first UpdateTravel picks path[1] as the next target;
        // an empty list throws here.
        transform.position = source = target = path[0];
    }

    public void Setup(List<Vector2> newPath)
    {
        path = new List<Vector3>();
        foreach (var point in newPath)
        {
            // Maps each 2D point onto the ground plane: x stays x, y becomes z, at height 0.1.
            path.Add(new Vector3(point.x, 0.1f, point.y));
        }
        transform.position = source = target = path[0];
    }

    private bool canSpawnCar()
    {
        // Casts down from 2 units above the start against the train layer only, so a new car waits
        // until the previous one has moved clear.
        return !Physics.Raycast(source + 2f * Vector3.up, Vector3.down, float.MaxValue, 1 << LayerMask.NameToLayer("train"));
    }
    private void StopImmediately()
    {
        // A null path makes UpdateTravel return at once, so the car stays put.
        path = null;
        target = transform.position;
        isStopped = true;
    }
    private void Update()
    {
        UpdateTravel(speed * Time.deltaTime);
    }

    #endregion

    private void UpdateTravel(float travelLength)
    {
        if (this.path == null || this.path.Count == 0)
        {
            return;
        }
        if (numberOfCars > 0)
        {
            if (canSpawnCar())
            {
                var car = Instantiate(carPrefabs[UnityEngine.Random.Range(0,carPrefabs.Length)], source, Quaternion.identity);
                car.GetComponent<SimpleTrain>().SetPath(this.path);
                car.GetComponent<SimpleTrain>().speed = this.speed;
                cars.Add(car);
                // At most one car spawns per frame.
                numberOfCars--;
            }
        }
        if (this.transform.position == target)
        {
            // Finds the next point by searching for the current target; if a point repeats, the
            // first match is used.
            var idx = this.path.FindIndex(v => v == target) + 1;

            if (idx >= this.path.Count)
            {
                path = null;
                isStopped = true;
                foreach (var car in cars)
                {
                    car.GetComponent<SimpleTrain>().StopImmediately();
                }
                return;
            }
            else
            {
                this.target = this.path[idx];
            }
        }

        var travelVector = this.target - this.transform.position;
        // Example: a step of 3 on a segment of 1 gives overshoot 2, so the object reaches the
        // target and then recurses with 2. A step of 0.5 on a segment of 2 gives -1.5, so the move
        // is scaled down to 0.5.
        var overshootLength = travelLength - travelVector.magnitude;
        if (overshootLength < 0.0f)
            travelVector = travelVector.normalized * travelLength;
        this.transform.position += travelVector;
        this.transform.LookAt(target);
        if (overshootLength > 0.0f)
        {
            UpdateTravel(overshootLength);
        }
    }
}
