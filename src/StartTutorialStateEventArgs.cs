/*
 * Event payload carrying one Tutorial.TutorialState value, the type nested in Tutorial, set once
 * at construction.
 */
using System;
using UnityEngine;

public class StartTutorialStateEventArgs : System.EventArgs
{
    private Tutorial.TutorialState state;

    public StartTutorialStateEventArgs (Tutorial.TutorialState state)
    {
        this.state = state;
    }

    public Tutorial.TutorialState State
    {
        get { return this.state; }
    }
}
