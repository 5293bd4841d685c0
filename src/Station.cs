/*
 * A behaviour tagged with the station type that StationManager looks stations up by.
 */
using UnityEngine;

public class Station : MonoBehaviour
{
	public StationType stationType;
}
