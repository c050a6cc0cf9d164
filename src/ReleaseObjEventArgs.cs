/// <summary>
/// Event payload wrapping one PoolObj reference, set at construction and read-only.
/// </summary>
public class ReleaseObjEventArgs : System.EventArgs
{
	private PoolObj obj;

    public ReleaseObjEventArgs (PoolObj obj)
    {
        this.obj = obj;
    }

    public PoolObj Obj
	{
        get { return this.obj; }
    }
}
