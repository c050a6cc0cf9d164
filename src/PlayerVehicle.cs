using UnityEngine;

public class PlayerVehicle : Player
{
    public PlayerVehicle()
    {
    }
}
