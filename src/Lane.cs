/*
 * Fixed set of five lanes at x = -7, -3.5, 0, 3.5 and 7, each with a settable Free flag that
 * starts true.
 */
using UnityEngine;

public class Lane
{
	private bool free;
	private float pos;
	
	/// <summary>
	/// Both constructors are private, so the five static instances are the only lanes and == on
	/// Lane compares lanes.
	/// </summary>
	private Lane ()
	{
	}
	
	private Lane (float pos)
	{
		this.pos = pos;
		free = true;
	}
	
	private static readonly Lane left = new Lane (-7.0f);
	private static readonly Lane middleLeft = new Lane (-3.5f);
	private static readonly Lane middle = new Lane (0.0f);
	private static readonly Lane middleRight = new Lane (3.5f);
	private static readonly Lane right = new Lane (7.0f);
	
	public static Lane Left {
		get {
			return left;
		}
	}
	
	public static Lane MiddleLeft {
		get {
			return middleLeft;
		}
	}
	
	public static Lane Middle {
		get {
			return middle;
		}
	}
	
	public static Lane MiddleRight {
		get {
			return middleRight;
		}
	}
	
	public static Lane Right {
		get {
			return right;
		}
	}

	public bool Free {
		get {
			return free;
		}
		set {
			free = value;
		}
	}

	public float Pos {
		get {
			return pos;
		}
	}
}
