/// <summary>
/// The kinds of station, of which plate presentation is the only one.
/// </summary>
public enum StationType
{
	PlatePresentation
}
