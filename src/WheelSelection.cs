/*
 * Spins the wheel about its local x axis while not playing, 20 degrees per frame at first, and
 * faster after a selection.
 */
using UnityEngine;

public class WheelSelection : MonoBehaviour
{
    private Vector3 right = Vector3.right;

    private bool selectionSprint;
    private float selectionSpeed;
    private float selectionSpeedDefault = 20f;

    private void OnEnable()
    {
        initSelection();
        addEventListeners();
    }

    private void OnDisable()
    {
        removeEventListeners();
    }

    private void addEventListeners()
    {
        EventManager.SelectToPlay += selectToPlayHandler;
        EventManager.EndRace += endRaceHandler;
    }

    private void removeEventListeners()
    {
        EventManager.SelectToPlay -= selectToPlayHandler;
        EventManager.EndRace -= endRaceHandler;
    }

    /// <summary>
    /// Runs on enable and when a race ends, so each selection screen starts from the default speed.
    /// </summary>
    private void initSelection()
    {
        selectionSprint = false;
        selectionSpeed = selectionSpeedDefault;
    }
    private void selectToPlayHandler(object sender, SelectToPlayEventArgs e)
    {
        selectionSprint = true;
    }
    private void endRaceHandler(object sender, System.EventArgs e)
    {
        initSelection();
    }

    private void Update()
    {
        if (!GameplayData.Playing)
        {
            updateSelectionSpeed();
            transform.Rotate(right * selectionSpeed);
        }
    }
    /// <summary>
    /// After SelectToPlay the speed grows 0.1 per frame until it reaches 25, about 50 frames. Both
    /// the growth and the spin are per frame, so they depend on frame rate.
    /// </summary>
    private void updateSelectionSpeed()
    {
        if (selectionSprint && selectionSpeed < selectionSpeedDefault + 5)
        {
            selectionSpeed += 0.1f;
        }
    }
}
