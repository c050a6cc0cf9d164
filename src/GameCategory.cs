/// <summary>
/// Names four game categories: vehicles, animals, things and planes.
/// </summary>
public enum GameCategory
{
	Vehicles,
	Animals,
	Things,
	Planes,
}
