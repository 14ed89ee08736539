/*
 * Wraps the Everyplay recording library for a Unity scene. Awake publishes this component as a
 * static instance and subscribes handlers to Everyplay's recording and upload events, Start
 * subscribes to two defeat-screen button events on UIController, and OnDestroy removes every one
 * of those subscriptions. Recording calls check Everyplay's state before forwarding, and stopping
 * a recording attaches score and spark metadata. Init is public and is not called from this class.
 */
using UnityEngine;

public class EveryplayController : MonoBehaviour 
{
	/// <summary>
	/// Assigned in Awake, so a later instance's Awake replaces an earlier one.
	/// </summary>
	public static EveryplayController Instance;

	void Awake()
	{
		Instance = this;

		Everyplay.ReadyForRecording += OnReadyForRecording;
		
		Everyplay.RecordingStarted += RecordingStartedDelegate;
		
		Everyplay.RecordingStopped += RecordingStoppedDelegate;
		
		Everyplay.WasClosed += EverplayWasClosed;
		
		Everyplay.UploadDidStart += VideoUploadDidStart;
		
		Everyplay.UploadDidProgress += VideoUploadDidProgress;
		
		Everyplay.UploadDidComplete += VideoUploadDidComplete;
	}

	public void Init()
	{
		// You can configure length of MP4 video generated while recording.
		Everyplay.SetMaxRecordingMinutesLength(5);
		
		// You can configure if the target device is a low memory device.
		Everyplay.SetLowMemoryDevice(true);
	}

	void Start()
	{
		// Subscribing in Start rather than Awake relies on UIController.Instance having been set
		// during its own Awake.
		UIController.Instance.OnTapDefeatShareButtonEvent += OnTapDefeatShareButton;
		UIController.Instance.OnTapDefeatEveryplayButtonEvent += OnTapDefeatEveryplayButton;
	}

	void OnDestroy()
	{		
		Everyplay.ReadyForRecording -= OnReadyForRecording;

		Everyplay.RecordingStarted -= RecordingStartedDelegate;
		
		Everyplay.RecordingStopped -= RecordingStoppedDelegate;
		
		Everyplay.WasClosed -= EverplayWasClosed;
		
		Everyplay.UploadDidStart -= VideoUploadDidStart;
		
		Everyplay.UploadDidProgress -= VideoUploadDidProgress;
		
		Everyplay.UploadDidComplete -= VideoUploadDidComplete;

		UIController.Instance.OnTapDefeatShareButtonEvent -= OnTapDefeatShareButton;
		UIController.Instance.OnTapDefeatEveryplayButtonEvent -= OnTapDefeatEveryplayButton;
	}

	void OnReadyForRecording( bool enabled ) 
	{

	}

	void RecordingStartedDelegate() 
	{
	
	}
	
	void RecordingStoppedDelegate() 
	{

	}

	public void StartRecording()
	{
		// If either check fails, nothing is recorded and the caller gets no signal.
		if(Everyplay.IsSupported() && Everyplay.IsRecordingSupported())
		{
			Everyplay.StartRecording();
		}
	}

	public void PauseRecording()
	{
		// Pauses only an active recording that is not already paused, so repeated calls do
		// nothing.
		if(Everyplay.IsRecording() && !Everyplay.IsPaused())
		{
			Everyplay.PauseRecording();
		}
	}

	public void ResumeRecording()
	{
		if(Everyplay.IsPaused())
		{
			Everyplay.ResumeRecording();
		}
	}

	public void StopRecording()
	{
		Everyplay.StopRecording();

		// Runs after the stop call and reads the current hero score and collected spark count from
		// the game singletons.
		UpdateMetaData();
	}

	void UpdateMetaData()
	{
		Everyplay.SetMetadata( "score",  Game.Instance.heroes.score);
		Everyplay.SetMetadata( "sparks", AppData.Instance.collectedSparkCount);
	}

	void EverplayWasClosed() 
	{

	}

	void VideoUploadDidStart(int videoId) 
	{

	}

	void VideoUploadDidProgress(int videoId, float progress) 
	{

	}

	void VideoUploadDidComplete(int videoId) 
	{

	}

	public void OnTapDefeatShareButton(GameObject go)
	{
		// Show Everyplay sharing modal.
		Everyplay.ShowSharingModal();
	}

	public void OnTapDefeatEveryplayButton(GameObject go)
	{
		Everyplay.Show();
	}
}
