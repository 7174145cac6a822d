// Stand-in for the Everyplay SDK (global namespace): after Initialize it reports on the next frame that recording is supported; the recording and paused flags are kept in statics, RecordingStarted/RecordingStopped come on the frame after the calls; no video is captured or shown.
using System;
using System.Collections.Generic;
using UnityEngine;

public class Everyplay : MonoBehaviour
{
    public delegate void ReadyForRecordingDelegate(bool enabled);

    public delegate void RecordingStartedDelegate();

    public delegate void RecordingStoppedDelegate();

    public static event ReadyForRecordingDelegate ReadyForRecording;
    public static event RecordingStartedDelegate RecordingStarted;
    public static event RecordingStoppedDelegate RecordingStopped;

    private static bool recording;
    private static bool paused;

    public static bool IsRecording()
    {
        return recording;
    }

    public static bool IsPaused()
    {
        return paused;
    }

    /// <summary>No video is captured, so the memory mode changes nothing.</summary>
    public static void SetLowMemoryDevice(bool state)
    {
    }

    public static void Initialize()
    {
        Engine.NextFrame(() => ReadyForRecording?.Invoke(true));
    }

    public static void StartRecording()
    {
        if (recording)
        {
            return;
        }
        recording = true;
        paused = false;
        Engine.NextFrame(() => RecordingStarted?.Invoke());
    }

    public static void StopRecording()
    {
        if (!recording)
        {
            return;
        }
        recording = false;
        paused = false;
        Engine.NextFrame(() => RecordingStopped?.Invoke());
    }

    public static void PauseRecording()
    {
        paused = recording;
    }

    public static void ResumeRecording()
    {
        paused = false;
    }

    /// <summary>There is no player to open; the recording stays available.</summary>
    public static void PlayLastRecording()
    {
    }

    /// <summary>There is no Everyplay UI to open.</summary>
    public static void ShowWithPath(string path)
    {
    }
}
