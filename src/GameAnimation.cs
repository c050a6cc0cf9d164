/// <summary>
/// Names two animation modes to choose between, Legacy and Mecanim.
/// </summary>
public enum GameAnimation
{
	Legacy,
	Mecanim,
}
