/*
 * Carries a ThemeId fixed at construction plus a settable Block slot, Obj, which starts null until
 * someone assigns it.
 */
using UnityEngine;
using System;

public class AskForFreeBlockEventArgs : EventArgs {

	private ThemeId themeID;
	private Block obj;
	
	public AskForFreeBlockEventArgs(ThemeId themeID)
	{
		this.themeID = themeID;
		this.obj = null;
	}
	
	public ThemeId ThemeID{
		get{ return themeID;}
	}
	
	public Block Obj{
		get{ return obj;}
		set{ obj = value;}
	}

}
