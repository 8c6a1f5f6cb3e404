using System;
using UnityEngine;

public class PlayTimeTracker : MonoBehaviour 
{
	public static DateTime sessionStart;

	public static TimeSpan GlobalPlayTime
	{
		get { return StoredGlobalPlayTime + (DateTime.Now - sessionStart); }
	}

	static TimeSpan StoredGlobalPlayTime
	{
		get { return TimeSpan.FromSeconds(double.Parse(PlayerPrefs.GetString("StoredGlobalPlayTime", "0"))); }
		set { PlayerPrefs.SetString("StoredGlobalPlayTime", value.TotalSeconds.ToString()); }
	}

	void OnApplicationFocus(bool focus)
	{
		if(focus)
		{
			sessionStart = DateTime.Now;
		}
		else
		{
			StoredGlobalPlayTime = GlobalPlayTime;
		}
	}
}
