/// <summary>
/// Scene.Build maps the option "on" to On and any other value to Off.
/// </summary>
public enum GameShots
{
	On,
	Off,
}
