/// <summary>
/// Game environments; CameraFollow uses its air targets when this is Air.
/// </summary>
public enum GameEnvironment
{
	Land,
	Air,
	Snow,
}
