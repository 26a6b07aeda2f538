/*
 * Defines four states: moving, building, waiting for the next track, and finished.
 */
using UnityEngine;
namespace Pipemania
{
    enum State
    {
        MOVING,
        BUILDING,
        WAITING_FOR_NEXT_TRACK,
        FINISHED
    }
}
