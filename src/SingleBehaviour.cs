/// <summary>
/// A single behaviour of a scene, reached through Instance as RootBehaviour does.
/// </summary>
public class SingleBehaviour<T> : RootBehaviour<T> where T : SingleBehaviour<T>
{
}
