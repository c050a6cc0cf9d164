/// <summary>
/// Event payload carrying the lane to change to, which cannot change after construction.
/// </summary>
public class PlayerChangeLaneEventArgs : System.EventArgs
{
	private Lane newLane;

    public PlayerChangeLaneEventArgs (Lane lane)
    {
        this.newLane = lane;
    }

    public Lane NewLane
	{
        get { return this.newLane; }
    }
}
