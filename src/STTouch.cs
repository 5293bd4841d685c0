using UnityEngine;

/// <summary>
/// One finger on the screen, in pixels.
/// </summary>
public class STTouch
{
	public Vector2 Position { get; set; }
	public Vector2 PrevPosition { get; set; }

	public Ray ToRay()
	{
		return Camera.main.ScreenPointToRay(Position);
	}
}
