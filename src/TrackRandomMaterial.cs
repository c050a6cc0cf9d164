/*
 * On Snow it shows the renderer with a material drawn at random from materials; on Air it hides
 * the renderer, and any other environment leaves the renderer as it is. TrackManager calls it each
 * time a block is placed.
 */
using UnityEngine;

public class TrackRandomMaterial : MonoBehaviour
{
	public MeshRenderer rendererRandom;
	public Material[] materials;
	
	public void SetMaterial ()
	{
		if(CoreConfig.Instance.gameEnvironment==GameEnvironment.Snow)
		{
			rendererRandom.enabled = true;
			rendererRandom.material = materials[Random.Range(0, materials.Length)];
		}else if(CoreConfig.Instance.gameEnvironment==GameEnvironment.Air){
			rendererRandom.enabled = false;
		}
	}
	
}
