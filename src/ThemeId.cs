/// <summary>
/// Theme ids: None, City and Country.
/// </summary>
public enum ThemeId
{
	None,
	City,
	Country,
}
