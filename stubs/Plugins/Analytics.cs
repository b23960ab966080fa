// Stand-in for the Android analytics plug-in: each event is logged.
using UnityEngine;

public class AndroidGoogleAnalytics
{
	static AndroidGoogleAnalytics single;

	public static AndroidGoogleAnalytics instance
	{
		get
		{
			if (single == null) single = new AndroidGoogleAnalytics();
			return single;
		}
	}

	public void SendEvent(string category, string action, string label, long value)
	{
		Debug.Log("analytics: " + category + " " + action + " " + label + " " + value);
	}
}
