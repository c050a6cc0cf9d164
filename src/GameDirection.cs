/// <summary>
/// Set by --direction, which Scene.Build parses case-insensitively into this enum.
/// </summary>
public enum GameDirection
{
	Forward,
	Backward,
	Static,
}
