/// <summary>
/// Names two static types, Light and Dark.
/// </summary>
public enum GameStaticType
{
	Light,
	Dark,
}
