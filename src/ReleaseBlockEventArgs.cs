/// <summary>
/// Event payload wrapping one Block reference, set once in the constructor and read-only afterward.
/// </summary>
public class ReleaseBlockEventArgs : System.EventArgs
{
	private Block block;

    public ReleaseBlockEventArgs (Block block)
    {
        this.block = block;
    }

    public Block Block
	{
        get { return this.block; }
    }
}
