/*
 * Prints through Debug.Log only while the static debug flag is true.
 */
using UnityEngine;

public class GB {

	public static bool debug = false;

	public static void Log(object msg)
	{
		if(GB.debug)
		{
			Debug.Log (msg);
		}
	}
}
