/*
 * While playing, spins the wheel about its local x axis each frame, by forward speed in degrees.
 */
using UnityEngine;

public class WheelGameplay : MonoBehaviour
{
    public Rigidbody characterRigidbody;
    private Vector3 right = Vector3.right;

    private void Update()
    {
        if (GameplayData.Playing)
        {
            transform.Rotate(right * characterRigidbody.velocity.z);
        }
    }
}
