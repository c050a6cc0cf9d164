/// <summary>
/// Two-value switch for ramps: On or Off.
/// </summary>
public enum GameRamps
{
	On,
	Off,
}
