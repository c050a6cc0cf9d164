/*
 * Same shape as PlayerInputKeyEventArgs, holding one InputAction set in the constructor and
 * exposed read-only, but as a separate class.
 */
using System;
using UnityEngine;

public class SelectionInputKeyEventArgs : System.EventArgs
{
    private InputAction inputAction;

    public SelectionInputKeyEventArgs(InputAction action) {
		this.inputAction = action;
    }

    public InputAction InputAction {
        get { return this.inputAction; }
    }
}
