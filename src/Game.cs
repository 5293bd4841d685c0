/// <summary>
/// The scene's root behaviour, reached through Game.Instance once Awake has run, holding the
/// station manager and curve hub.
/// </summary>
public class Game : RootBehaviour<Game>
{
	public StationManager stationManager;
	public AnimationCurveHub animationCurveHub;
}
