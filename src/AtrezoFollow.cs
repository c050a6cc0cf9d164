/*
 * Keeps the object at posFromPlayer's fixed x and y while playing, with its z set to the player's
 * z plus posFromPlayer.z.
 */
using UnityEngine;

public class AtrezoFollow : MonoBehaviour
{
    public Vector3 posFromPlayer = new Vector3(10f, 10f, 10f);
    private Vector3 myPos = Vector3.zero;

    private void Awake()
    {
        myPos = posFromPlayer;
    }

    private void FixedUpdate()
    {
        if(GameplayData.Playing)
        {
            myPos.z = posFromPlayer.z + GameplayData.Player.transform.position.z;
            transform.position = myPos;
        }        
    }
}
