/// <summary>
/// Three values: no input, Left or Right.
/// </summary>
public enum InputAction
{
	None,
	Left,
	Right,
}
