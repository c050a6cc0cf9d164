using UnityEngine;

public class PlayerThing : Player
{
    public PlayerThing()
    {
    }
}
