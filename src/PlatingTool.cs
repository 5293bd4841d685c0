using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The tool that lays food on the plate, in order, one piece a cell of the food grid.
/// </summary>
public class PlatingTool : MonoBehaviour
{
	public FoodGrid foodGrid;
	public List<PlatingFood> platedFood = new List<PlatingFood>();
	public float jumpHeight = 0.3f;

	public void JumpUpAll()
	{
		// Each piece falls back to its end position through its own lerp.
		foreach (PlatingFood food in platedFood)
		{
			food.transform.localPosition += Vector3.up * jumpHeight;
		}
	}

	public void SetStackGridPositions()
	{
		for (int i = 0; i < platedFood.Count; i++)
		{
			platedFood[i].SetEndPosition(foodGrid.GetCellPosition(i));
		}
	}
}
