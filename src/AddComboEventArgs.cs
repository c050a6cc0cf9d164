/*
 * Event data carrying one read-only integer amount set at construction.
 */
using System;
public class AddComboEventArgs :  EventArgs
{
	private int amount;
	
	public AddComboEventArgs(int amount)
	{
		this.amount = amount;
	}
	
	public int Amount{
		get{ return amount;}
	}
}
