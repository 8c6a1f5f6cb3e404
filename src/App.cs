/*
 * Sets the target frame rate, measures an averaged frame rate and keeps a capped list of recent
 * log messages, then draws both with immediate-mode GUI. Awake publishes the instance and
 * subscribes HandleLog to Unity's log event. Update feeds UpdateFPS each frame, and OnGUI reads
 * the label text, the color and the log list that those two produce.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Attach to the "App" prefab and place it in the bootstrap scene.
/// </summary>
public class App : MonoBehaviour
{
	public static float FPS { get; private set; }
	public static App Inst { get; private set; }
	public int targetFrameRate = 60;

	public bool showFPS = false;
	public float fpsUpdateInterval = 0.5f;
	string m_fpsFormat = "";
	Color m_color = Color.green;
	float m_accum = 0f;
	int m_frames = 0;
	float m_timeLeft;

	public int maxLogs = 20;
	public int stackTraceLines = 3;
	public bool logErrors = true;
	public Color errorColor = Color.red;
	public bool logWarnings = true;
	public Color warningColor = Color.yellow;
	public bool logLogs = true;
	public Color logColor = Color.white;

	/// <summary>
	/// Builds its display text once, at creation. For exceptions it appends up to stackTraceLines
	/// lines of the stack trace, reading them through Inst, so entries can only be made after Awake
	/// has set the instance.
	/// </summary>
	struct LogEntry
	{
		public readonly string logString;
		public readonly string stackTrace;
		public readonly LogType type;
		public readonly string guiString;

		public LogEntry(string logString, string stackTrace, LogType type)
		{
			this.logString = logString;
			this.stackTrace = stackTrace;
			this.type = type;
			this.guiString = type + ": " + logString;
			if (type == LogType.Exception && Inst.stackTraceLines > 0)
			{
				string[] lines = stackTrace.Split(new char[] { '\n' });
				for (int i = 0; i < Inst.stackTraceLines && i < lines.Length; i++)
				{
					this.guiString += "\n" + lines[i];
				}
			}
		}
	}
	List<LogEntry> m_log = new List<LogEntry>();
	GUIStyle m_fpsLabelStyle;


	void Awake()
	{
		Inst = this;
		Application.logMessageReceived += HandleLog;
		Application.targetFrameRate = targetFrameRate;
		// Seeds FPS so readers have a value before the first averaging window closes.
		FPS = 60;
	}

	#region Resolution

    static bool resolutionLowered = false;
    static Vector2 OldRes = new Vector2(720, 1280);
    static Vector2 NewRes = new Vector2(720, 1280);
	public static void SetNewRes()
    {
        Screen.SetResolution((int)NewRes.x, (int)NewRes.y, true, 60);
    }

    public static void SetOldRes()
    {
        Screen.SetResolution((int)OldRes.x, (int)OldRes.y, true, 60);
    }

    void Update()
    {
        UpdateFPS();
    }

    #endregion
    void UpdateFPS()
	{
		// Infamous FPS counter block of code:
		m_timeLeft -= Time.deltaTime;
		// Sums per-frame rates scaled by timeScale and averages them per window. For example,
		// frames of 0.02 s at timeScale 1 add 50 each, giving 50 FPS and a yellow label.
		// m_timeLeft starts at zero, so the first frame closes a window on its own.
		m_accum += Time.timeScale / Time.deltaTime;
		++m_frames;

		if (m_timeLeft <= 0f)
		{
			float fps = m_accum / m_frames;
			if (FPS != fps)
			{
				m_fpsFormat = string.Format("{0:F2} FPS", fps);
				if (fps < 30f)
					m_color = Color.red;
				else if (fps < 55f)
					m_color = Color.yellow;
				else
					m_color = Color.green;
				FPS = fps;
			}
			m_timeLeft = fpsUpdateInterval;
			m_accum = 0f;
			m_frames = 0;
		}
	}

	void HandleLog(string logString, string stackTrace, LogType type)
	{
		if (!Application.isPlaying)
			return;
		
		// Drops the oldest entry only when the list is already over maxLogs, so with maxLogs 20
		// the list holds up to 21 entries.
		if (m_log.Count > maxLogs)
			m_log.RemoveAt(0);
		m_log.Add(new LogEntry(logString, stackTrace, type));
	}

	void OnGUI()
	{
		if (showFPS)
		{
			// Created lazily because GUI.skin can only be read inside OnGUI.
			if (m_fpsLabelStyle == null)
			{
				m_fpsLabelStyle = new GUIStyle(GUI.skin.label);
				m_fpsLabelStyle.fontSize = 50;
			}
			GUI.color = m_color;
			GUILayout.Label(m_fpsFormat, m_fpsLabelStyle, GUILayout.MaxWidth(float.MaxValue));
		}

		if (m_log.Count == 0)
			return;

		foreach (LogEntry log in m_log)
		{
			switch (log.type)
			{
				case LogType.Exception:
				case LogType.Error:
				case LogType.Assert:
					if (logErrors)
					{
						GUI.color = errorColor;
						GUILayout.Label(log.guiString);
					}
					break;
				case LogType.Warning:
					if (logWarnings)
					{
						GUI.color = warningColor;
						GUILayout.Label(log.guiString);
					}
					break;
				case LogType.Log:
					if (logLogs)
					{
						GUI.color = logColor;
						GUILayout.Label(log.guiString);
					}
					break;
			}
		}
	}

}
