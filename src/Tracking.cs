/// <summary>
/// Analytics figures; no analytics service is attached here.
/// </summary>
public static class Tracking
{
	public static int nrOfPresentationPlates;
}
