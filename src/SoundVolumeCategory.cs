/*
 * Holds two public volume values, vehicle and animal, plus two private references.
 */
using UnityEngine;

[ExecuteInEditMode()]
public class SoundVolumeCategory : MonoBehaviour
{
	public float volumeVehicle;
	public float volumeAnimal;
	private CoreConfig coreConfig;
	private AudioSource audio;
}
