/*
 * Wraps one pooled track piece: its scene object, theme, length along z and a free flag that the
 * pool flips through UseBlock and ReleaseBlock. Each new block takes the next value of a static
 * counter shared by all blocks as its id.
 */
using UnityEngine;
	
public class Block {
	
	private static int NumInstances = 0;
	
	private int id;
	private GameObject obj;
	private bool free;
	private ThemeId themeID;
	private float length;
	
	public Block(GameObject obj, ThemeId themeID, float length) {
		id = NumInstances++;
		this.obj = obj;
		this.themeID = themeID;
		this.length = length;
		free = true;
	}
	
	public int Id {
		get {
			return id;
		}
	}
	
	public GameObject Obj {
		get {
			return obj;
		}
	}
	
	public bool Free {
		get {
			return free;
		}
	}
	
	public ThemeId ThemeID {
		get {
			return themeID;
		}
	}
	
	public float Length {
		get {
			return length;
		}
	}
	
	public void UseBlock() {
		free = false;
	}
	
	public void ReleaseBlock() {
		free = true;
	}
}
