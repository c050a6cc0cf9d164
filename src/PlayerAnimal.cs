using UnityEngine;

public class PlayerAnimal : Player
{
    public PlayerAnimal()
    {
    } 
}
