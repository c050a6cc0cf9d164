/*
 * Event payload carrying one Tutorial.TutorialStep value, the type nested in Tutorial, set once at
 * construction.
 */
using System;
using UnityEngine;

public class StartTutorialStepEventArgs : System.EventArgs
{
    private Tutorial.TutorialStep step;

    public StartTutorialStepEventArgs (Tutorial.TutorialStep step)
    {
        this.step = step;
    }

    public Tutorial.TutorialStep Step
    {
        get { return this.step; }
    }
}
