/*
 * Moves the object each physics step along its local negative z at a speed picked at random on
 * each enable, reporting and deactivating itself on any trigger contact.
 */
using UnityEngine;

public class Shot : MonoBehaviour
{
    public float speedMin;
    public float speedMax;

    private Vector3 speed = Vector3.zero;

    void OnEnable()
    {
        speed.z = UnityEngine.Random.Range(speedMin, speedMax);
    }

    void FixedUpdate()
    {
        transform.Translate(-speed * Time.fixedDeltaTime);
    }

    void OnTriggerEnter(Collider other)
    {
        EventManager.OnShotHitPlayer(gameObject);
        gameObject.SetActive(false);
    }
}
