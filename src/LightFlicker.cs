/*
 * Varies the attached Light's intensity every frame between minIntensity and maxIntensity along
 * Perlin noise, with a random per-instance seed row so that several lights flicker out of step.
 */
using UnityEngine;

[RequireComponent (typeof(Light))]
public class LightFlicker : MonoBehaviour 
{
	public float minIntensity = 0.25f;
	public float maxIntensity = 0.5f;

	private float random;
	
	void Start() 
	{
		random = Random.Range(0.0f, 65535.0f);
	}
	
	void Update() 
	{
		float noise = Mathf.PerlinNoise(random, Time.time * 2);
		GetComponent<Light>().intensity = Mathf.Lerp (minIntensity, maxIntensity, noise);
	}
}
