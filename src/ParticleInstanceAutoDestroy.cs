using UnityEngine;

/// <summary>
/// Destroys its own GameObject once the particle system is finished.
/// </summary>
public class ParticleInstanceAutoDestroy : MonoBehaviour {

	public bool strokeMode = false;

	void Update ()
	{
		ParticleSystem particleSys = (ParticleSystem) gameObject.GetComponent (typeof(ParticleSystem));
		if (!strokeMode)
		{
			// wait for particles to die down --> and then destroy!
			if ((particleSys == null || particleSys.IsAlive () == false)) {
				Destroy (gameObject);
			}
		}

		if (strokeMode)
		{
			// wait for particles to die down --> and then destroy!
			if ((particleSys == null || (particleSys.isPlaying == false && particleSys.particleCount == 0 ))) {
				Destroy (gameObject);
			}
		}
	}

}
