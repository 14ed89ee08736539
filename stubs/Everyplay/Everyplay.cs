// Stand-in for Everyplay (gameplay video recording and sharing): keeps the recording and paused state; its screens print one line.
using System.Collections.Generic;
using UnityEngine;

public static class Everyplay
{
    public delegate void ReadyForRecordingDelegate(bool enabled);
    public delegate void RecordingStartedDelegate();
    public delegate void RecordingStoppedDelegate();
    public delegate void WasClosedDelegate();
    public delegate void UploadDidStartDelegate(int videoId);
    public delegate void UploadDidProgressDelegate(int videoId, float progress);
    public delegate void UploadDidCompleteDelegate(int videoId);

    /// <summary>
    /// ReadyForRecording, WasClosed and the three upload events are never raised by this stub,
    /// unlike Everyplay, which raises them from its native side.
    /// </summary>
    public static event ReadyForRecordingDelegate ReadyForRecording;
    public static event RecordingStartedDelegate RecordingStarted;
    public static event RecordingStoppedDelegate RecordingStopped;
    public static event WasClosedDelegate WasClosed;
    public static event UploadDidStartDelegate UploadDidStart;
    public static event UploadDidProgressDelegate UploadDidProgress;
    public static event UploadDidCompleteDelegate UploadDidComplete;

    private static bool _recording;
    private static bool _paused;
    private static readonly Dictionary<string, object> _metadata = new Dictionary<string, object>();

    static Everyplay()
    {
        Engine.SceneReset += () =>
        {
            _recording = false;
            _paused = false;
            _metadata.Clear();
        };
    }

    /// <summary>
    /// These always give true here; Everyplay reports support per device.
    /// </summary>
    public static bool IsSupported() { return true; }
    public static bool IsRecordingSupported() { return true; }
    public static bool IsRecording() { return _recording; }
    public static bool IsPaused() { return _paused; }

    /// <summary>
    /// Ignored here, so recordings have no length limit.
    /// </summary>
    public static void SetMaxRecordingMinutesLength(int minutes) { }
    public static void SetLowMemoryDevice(bool state) { }
    public static void SetMetadata(string key, object value) { _metadata[key] = value; }

    public static void StartRecording()
    {
        if (_recording) return;
        _recording = true;
        _paused = false;
        if (RecordingStarted != null) RecordingStarted();
    }

    public static void StopRecording()
    {
        if (!_recording) return;
        _recording = false;
        _paused = false;
        if (RecordingStopped != null) RecordingStopped();
    }

    public static void PauseRecording() { if (_recording) _paused = true; }
    public static void ResumeRecording() { _paused = false; }

    public static void Show()
    {
        Debug.Log("Everyplay: the video community screen opens");
    }

    public static void ShowSharingModal()
    {
        var details = new List<string>();
        foreach (var pair in _metadata) details.Add(pair.Key + " " + pair.Value);
        Debug.Log("Everyplay: the sharing screen opens for the recorded video" + (details.Count > 0 ? " (" + string.Join(", ", details) + ")" : ""));
    }
}
