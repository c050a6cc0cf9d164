/*
 * Turns the first touch into left or right lane input each frame and broadcasts it through
 * EventManager while playing and unpaused. Touches on the left half of the screen mean left, the
 * rest mean right. Tutorial states can block either side.
 */
using UnityEngine;

public sealed class PlayerInput : MonoBehaviour
{
    private bool blockLeft;
    private bool blockRight;

    private bool inputLeft;
    private bool inputRight;

    private float inputBeganT;
    private float deltaSensitive;

    private void OnEnable()
    {
        addListeners();
    }
    private void OnDisable()
    {
        removeListeners();
    }
    private void addListeners()
    {
        EventManager.StartTutorialState += startTutorialStateHandler;
    }

    private void removeListeners()
    {
        EventManager.StartTutorialState -= startTutorialStateHandler;
    }

    /// <summary>
    /// A blocked side gives no input at all rather than the other side; FreeInput,
    /// WaitInputLeftOrRight and any other state unblock both.
    /// </summary>
    private void startTutorialStateHandler(object sender, StartTutorialStateEventArgs e)
    {
        switch (e.State)
        {
            case Tutorial.TutorialState.BlockInput:
                blockLeft = true;
                blockRight = true;
                break;
            case Tutorial.TutorialState.WaitInputLeft:
                blockLeft = false;
                blockRight = true;
                break;
            case Tutorial.TutorialState.WaitInputRight:
                blockLeft = true;
                blockRight = false;
                break;
            case Tutorial.TutorialState.WaitInputLeftOrRight:
                blockLeft = false;
                blockRight = false;
                break;
            case Tutorial.TutorialState.FreeInput:
                blockLeft = false;
                blockRight = false;
                break;
            default:
                blockLeft = false;
                blockRight = false;
                break;
        }
    }
    private void Update()
    {
        if (GameplayData.Playing && !GameplayData.Pause)
        {
            updateInput();
            onPlayerInput();
        }
    }

    /// <summary>
    /// A touch counts on the frame it begins and on every frame it moves. Held still, it counts
    /// only after deltaSensitive seconds since it began. Ended or cancelled touches, and no touch,
    /// clear both flags. Only touch 0 is read.
    /// </summary>
    private void updateInput()
    {
        if (Input.touchCount > 0)
        {
            if (Input.GetTouch(0).phase == TouchPhase.Began)
            {
                inputBeganT = Time.time;
            }
            if (Input.GetTouch(0).phase == TouchPhase.Began ||
                Input.GetTouch(0).phase == TouchPhase.Stationary && Time.time - inputBeganT > deltaSensitive ||
                Input.GetTouch(0).phase == TouchPhase.Moved)
            {
                // Screen.width / 2 is integer division: a width of 1081 gives 540, so the middle
                // pixel column counts as left.
                if (Input.GetTouch(0).position.x <= Screen.width / 2)
                {
                    if (blockLeft)
                    {
                        inputLeft = false;
                        inputRight = false;
                    }
                    else
                    {
                        inputLeft = true;
                        inputRight = false;
                    }
                }
                else
                {
                    if (blockRight)
                    {
                        inputLeft = false;
                        inputRight = false;
                    }
                    else
                    {
                        inputLeft = false;
                        inputRight = true;
                    }
                }
            }
            else
            {
                inputLeft = false;
                inputRight = false;
            }

        }
        else
        {
            inputLeft = false;
            inputRight = false;
        }
    }
    /// <summary>
    /// The event repeats every frame the flag holds, so a held or moving touch sends it again and
    /// again.
    /// </summary>
    private void onPlayerInput()
    {
        if (inputLeft)
        {
            EventManager.OnPlayerInputKey(InputAction.Left);
        }
        else if (inputRight)
        {
            EventManager.OnPlayerInputKey(InputAction.Right);
        }
    }
}
