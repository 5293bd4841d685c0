/*
 * Finds a scene's station by type, giving the first match in array order, or null when none
 * matches.
 */
using UnityEngine;

public class StationManager : MonoBehaviour
{
	public Station[] stations;

	public Station GetStation(StationType stationType)
	{
		foreach (Station station in stations)
		{
			if (station.stationType == stationType)
			{
				return station;
			}
		}

		return null;
	}
}
