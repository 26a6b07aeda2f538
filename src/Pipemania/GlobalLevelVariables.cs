/*
 * Shared queue of upcoming track pieces, each a list of exit directions.
 */
using System.Collections.Generic;
using UnityEngine;

namespace Pipemania
{
    public class GlobalLevelVariables : MonoBehaviour
    {
        public List<List<Vector2>> trackQueue = new List<List<Vector2>>();
    }
}
