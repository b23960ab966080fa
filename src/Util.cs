/*
 * Static helpers that format a number of seconds as a clock string and scale transforms by
 * Vars.screenWid.
 */
using UnityEngine;

class Util {


	public static string Convert_TimeText(int sec)  {

		// Zero or negative time shows as "0:00".
		if(sec <= 0) {
			return "0:00";
		}

		// 125 seconds gives m 2 and s 5, so the text is "2:05"; minutes are not padded.
		int  s   = sec % 60;
		int  m   = sec / 60;
		return string.Format( "{0:0}:{1:00}" , m, s );
	}

	public static void resize(GameObject obj)
	{
		// Only x is scaled, and z is set to 0.
		obj.transform.localScale = new Vector3(obj.transform.localScale.x * Vars.screenWid,
		                                       obj.transform.localScale.y, 0);
	}

	public static void repos(GameObject obj)
	{
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x * Vars.screenWid,
		                                       obj.transform.localPosition.y, 0);
	}

	public static void repos_h(GameObject obj)
	{
		obj.transform.localPosition = new Vector3(obj.transform.localPosition.x, obj.transform.localPosition.y * Vars.screenWid ,0);
	}
}
