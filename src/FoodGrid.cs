using UnityEngine;

/// <summary>
/// The grid food is laid on: rows of columns cells, spacing apart, centred across its width.
/// </summary>
public class FoodGrid : MonoBehaviour
{
	public Vector3 turntableOffset;
	public Vector3 conveyorBeltOffset;
	public int columns = 3;
	public float spacing = 0.25f;

	public void CloneSettingsFromGrid(FoodGrid source, bool cloneOffsets)
	{
		columns = source.columns;
		spacing = source.spacing;

		if (cloneOffsets)
		{
			turntableOffset = source.turntableOffset;
			conveyorBeltOffset = source.conveyorBeltOffset;
		}
	}

	public Vector3 GetCellPosition(int index)
	{
		int column = index % columns;
		int row = index / columns;

		return transform.TransformPoint(new Vector3((column - (columns - 1) * 0.5f) * spacing, 0f, row * spacing));
	}
}
