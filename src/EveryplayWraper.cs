/*
 * Drives Everyplay gameplay recording from game flow events. A game start begins a recording,
 * pause and continue pause and resume it, and the game end stops it, after which the last
 * recording can be shown for sharing. Recording happens only when the settings enable Everyplay
 * and the SDK has reported readiness. isRecording follows the SDK's own started and stopped
 * callbacks, while isRecordingFinished is set by this class's own stop call.
 */
using I2.Loc;
using UnityEngine;

public class EveryplayWraper : MonoBehaviour
{
	private const string LATEST_FEED = "/feed/game";

	private static EveryplayWraper instance = null;

	private bool recordIsSuported;

	private bool isRecording;

	private bool isRecordingFinished;

	/// <summary>
	/// Creates a persistent host object on first use. AddComponent runs Awake before instance is
	/// assigned, so the first component sees null and is kept across scene loads.
	/// </summary>
	public static EveryplayWraper Instance
	{
		get
		{
			if (instance != null)
			{
				return instance;
			}
			GameObject gameObject = new GameObject("EveryplayWraper");
			if (gameObject != null)
			{
				// Appending the instance ID gives each created host a distinct name.
				gameObject.name += gameObject.GetInstanceID();
				instance = gameObject.AddComponent<EveryplayWraper>();
				return instance;
			}
			return null;
		}
	}

	public bool RecordIsSuported
	{
		get
		{
			return recordIsSuported;
		}
	}

	public bool IsEnabled
	{
		get
		{
			return GameSettingsData.Instance.EveryplayEnabled;
		}
	}

	public bool IsReplayEnabled
	{
		get
		{
			return IsEnabled && RecordIsSuported;
		}
	}

	public bool IsReplayVideoReady
	{
		get
		{
			return IsReplayEnabled && isRecordingFinished;
		}
	}

	/// <summary>
	/// Any later component, for example one placed in a scene after Instance has run, destroys its
	/// whole GameObject at once.
	/// </summary>
	private void Awake()
	{
		if (instance != null)
		{
			DestroyImmediate(base.gameObject);
		}
		else
		{
			Object.DontDestroyOnLoad(base.gameObject);
		}
	}

	private void Start()
	{
		Everyplay.SetLowMemoryDevice(true);
		Everyplay.Initialize();
		Everyplay.ReadyForRecording += OnReadyForRecording;
		Everyplay.RecordingStarted += RecordingStarted;
		Everyplay.RecordingStopped += RecordingStopped;
		GameFlowManager.EventStartGame += StartRecording;
		GameFlowManager.EventEndGame += StopRecording;
		GameFlowManager.EventPauseGame += PauseRecording;
		GameFlowManager.EventContinueGame += ResumeRecording;
	}

	/// <summary>
	/// A readiness report that arrives during a recording resumes it when recording is supported
	/// and calls StopRecording when it is not.
	/// </summary>
	public void OnReadyForRecording(bool _enabled)
	{
		recordIsSuported = _enabled;
		Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, new object[]{
			"OnReadyForRecording=" + recordIsSuported
		});
		if (isRecording)
		{
			if (recordIsSuported)
			{
				ResumeRecording();
			}
			else
			{
				StopRecording();
			}
		}
	}

	public void StartRecording()
	{
		Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, new object[]{
			"StartRecording recordIsSuported=" + recordIsSuported
		});
		if (IsEnabled && recordIsSuported)
		{
			isRecordingFinished = false;
			Everyplay.StartRecording();
		}
	}

	public void StopRecording()
	{
		Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, new object[]{
			"StopRecording recordIsSuported=" + recordIsSuported
		});
		if (IsEnabled && recordIsSuported)
		{
			isRecordingFinished = true;
			Everyplay.StopRecording();
		}
	}

	public void PauseRecording()
	{
		Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, new object[]{
			"PauseRecording recordIsSuported=" + recordIsSuported
		});
		// Pause and resume also need isRecording, which only the SDK's RecordingStarted callback
		// sets, so they do nothing until the SDK confirms a start.
		if (IsEnabled && recordIsSuported && isRecording)
		{
			Everyplay.PauseRecording();
		}
	}

	public void ResumeRecording()
	{
		Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, new object[]{
			"ResumeRecording recordIsSuported=" + recordIsSuported
		});
		if (IsEnabled && recordIsSuported && isRecording)
		{
			Everyplay.ResumeRecording();
		}
	}

	private void RecordingStarted()
	{
		isRecording = true;
		Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, new object[]
		{
			"RecordingStarted"
		});
	}

	private void RecordingStopped()
	{
		isRecording = false;
		Logger.Log(LogMode.Normal, LoggerLogType.Everyplay, new object[]
		{
			"RecordingStopped"
		});
	}

	public void ShowSharingModal()
	{
		if (IsEnabled && recordIsSuported && isRecordingFinished)
		{
			Everyplay.PlayLastRecording();
		}
	}

	public void ShowLastFeed()
	{
		Everyplay.ShowWithPath(LATEST_FEED);
	}
}
