/// <summary>
/// Event payload wrapping one Block reference, set once in the constructor and read-only after.
/// </summary>
public class PlaceBlockEventArgs : System.EventArgs
{
	private Block block;

    public PlaceBlockEventArgs (Block block)
    {
        this.block = block;
    }

    public Block Block
	{
        get { return this.block; }
    }
}
