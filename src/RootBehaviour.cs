using UnityEngine;

/// <summary>
/// A behaviour the scene holds once; Instance is that one, set in Awake.
/// </summary>
public class RootBehaviour<T> : MonoBehaviour where T : RootBehaviour<T>
{
	public static T Instance;

	protected virtual void Awake()
	{
		Instance = (T)this;
	}
}
