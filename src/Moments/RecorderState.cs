/*
 * Defines three recorder states: recording, paused and pre-processing.
 */
using UnityEngine;
namespace Moments
{
    public enum RecorderState
    {
        Recording,
        Paused,
        PreProcessing
    }
}
