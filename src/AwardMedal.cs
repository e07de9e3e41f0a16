using UnityEngine;

public class AwardMedal : MonoBehaviour
{
	[SerializeField] private ParticleSystem _particleSystem;
	[SerializeField] private ParticleSystem _sparkleParticleSystem;
	[SerializeField] private MeshRenderer _meshRenderer;
	// set this texture in the inspector, material is already set to the proper texture.
	[SerializeField] private Texture2D _activeTexture;


	void Awake ()
	{
		if(_particleSystem != null)
		{
			// Hidden on start; StartParticles shows it and enables its emission.
			_particleSystem.gameObject.SetActive(false);
		}
	}

	public void StartParticles()
	{
		if(_particleSystem != null)
		{
			_particleSystem.gameObject.SetActive(true);
			ParticleSystem.EmissionModule em = _particleSystem.emission;
			em.enabled=true;
		}
    }

    public void StartSparkles()
    {
        if(_sparkleParticleSystem != null)
        {
            ParticleSystem.EmissionModule em = _sparkleParticleSystem.emission;
            em.enabled=true;
        }
    }

	public void EnableMedal()
	{
		if(_meshRenderer != null)
		{
			if(_activeTexture != null)
			{
				// Accessing .material makes a copy of the material for this renderer, so other
				// medals sharing the material keep their texture.
				_meshRenderer.material.mainTexture = _activeTexture;
			}
            // Sparkles start 1.8 s after the texture swap, and only if a renderer is assigned.
            Timer timer = gameObject.AddComponent<Timer>();
            timer.RegisterOnCompleteCallback(StartSparkles);
            timer.StartTimer(1.8f);
		}
	}
}
