/*
 * Tracks total play time across launches by adding the current focused session to a total saved in
 * PlayerPrefs as invariant-culture seconds. Gaining focus restarts the session clock, and losing
 * it adds the session to the stored total.
 */
using System;
using System.Globalization;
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
		get { return TimeSpan.FromSeconds(double.Parse(PlayerPrefs.GetString("StoredGlobalPlayTime", "0"), CultureInfo.InvariantCulture)); }
		set { PlayerPrefs.SetString("StoredGlobalPlayTime", value.TotalSeconds.ToString(CultureInfo.InvariantCulture)); }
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
			// The stored total now holds this session, so reads until focus returns count it once.
			sessionStart = DateTime.Now;
		}
	}
}
