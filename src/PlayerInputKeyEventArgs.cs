/*
 * Event payload wrapping one InputAction, set in the constructor and exposed read-only as
 * InputAction.
 */
using System;
using UnityEngine;

public class PlayerInputKeyEventArgs : System.EventArgs
{
    private InputAction inputAction;

    public PlayerInputKeyEventArgs(InputAction action) {
		this.inputAction = action;
    }

    public InputAction InputAction {
        get { return this.inputAction; }
    }
}
