/// <summary>
/// The game's sound effects, grouped by place.
/// </summary>
public static class AudioHub
{
	public static AudioHubRestaurant restaurant = new AudioHubRestaurant();
}
