/// <summary>
/// Day or Night; Day, the first member, is the default value.
/// </summary>
public enum GameDaytime
{
	Day,
	Night,
}
