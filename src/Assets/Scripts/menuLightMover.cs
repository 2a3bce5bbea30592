/*
 * Flickers a light and jitters its local x and z around zero using Perlin noise, with a
 * per-instance offset chosen in Start.
 */
using UnityEngine;

[System.Serializable]
public class menuLightMover : MonoBehaviour {
	private float baseRange = 1.0f;
	private float baseIntensity = 1.0f;
	private Light lightSource;
	private float randomPerlin;
	
	public virtual void Start () {
		lightSource = GetComponent<Light>();
		baseIntensity = lightSource.intensity;
		baseRange = lightSource.range;
		
		randomPerlin = Random.Range(0.0f, 100.0f);	
	}
	
	public virtual void Update () {
		float flickerPower = Mathf.PerlinNoise(Time.time * 1.0f, randomPerlin);
		
		// Intensity is 80% of its starting value plus a noise term of roughly 0 to 1.
		lightSource.intensity = baseIntensity*0.8f + flickerPower;

		// Dividing the noise by 20 and shifting it by 0.025 keeps the offset near -0.025 to 0.025;
		// x and z use the same sample, so they match.
		float randomX = -0.025f + Mathf.PerlinNoise(Time.time * 5.0f, randomPerlin)/20;
		transform.localPosition = new Vector3(randomX, transform.localPosition.y, transform.localPosition.z);
		float randomZ = -0.025f + Mathf.PerlinNoise(Time.time * 5.0f, randomPerlin)/20;
		transform.localPosition = new Vector3(transform.localPosition.x, transform.localPosition.y, randomZ);
	}
}
