/*
 * Concrete Player with no members of its own; all behaviour is inherited.
 */
using UnityEngine;

public class PlayerVehicle : Player
{
}
