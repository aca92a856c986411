/*
 * Static helpers: a mobile platform check, the (-1, -1) coordinate that marks not found, a log
 * list with the newest entry first, and grouping of transforms under a new parent at their
 * averaged center.
 */
using UnityEngine;
using System.Collections.Generic;

public class Util {

	public static List<string> logList = new List<string>();

	public static bool OnMobile {get{return (Application.platform == RuntimePlatform.Android || Application.platform == RuntimePlatform.IPhonePlayer);}}

	public static IntVector2 NullVector2 {get{return new IntVector2(-1, -1);}}

	public static Transform CreateGroup(List<Transform> toGroup)
	{
		Transform group = new GameObject("New group").transform;
		Vector3 newPos = Vector3.zero;
		foreach (Transform t in toGroup) //Set group position
		{
			if (t.collider)
			{
				// Collider bounds centers are used when present, else transform positions; centers
				// at x 0 and 2 put the group at 1.
				newPos += t.collider.bounds.center;
			}
			else
			{
				newPos += t.position;
			}
		}
		newPos /= toGroup.Count;
		group.transform.position = newPos;
		foreach (Transform t in toGroup)
		{
			// Children are parented after the group is positioned, so they keep their world
			// positions.
			t.parent = group;
		}

		return group;
	}

	public static void Log(string message)
	{
		logList.Insert (0, message);
	}
}
