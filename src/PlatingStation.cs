/// <summary>
/// A station that also holds the main food grid and plating tool it works with.
/// </summary>
public class PlatingStation : Station
{
	public FoodGrid mainFoodGrid;
	public PlatingTool platingTool;
}
