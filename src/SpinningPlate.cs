using UnityEngine;

/// <summary>
/// The turntable: the presented plate sits on plateTransform and the food on it under foodParent.
/// </summary>
public class SpinningPlate : MonoBehaviour
{
	public Transform plateTransform;
	public Transform foodParent;
}
