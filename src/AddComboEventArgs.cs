using System;
public class AddComboEventArgs :  EventArgs
{
	private int amount;
	
	public AddComboEventArgs(int a)
	{
		amount = a;
	}
	
	public int Amount{
		get{ return amount;}
	}
}
