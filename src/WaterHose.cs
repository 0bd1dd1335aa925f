using UnityEngine;

/// <summary>
/// The box's water hose; BoxInteraction aims it while the player sprays the dirt.
/// </summary>
public class WaterHose : MonoBehaviour
{
	public ParticleSystem water;

	public void Show(bool _show, bool _spraying)
	{
		gameObject.SetActive(_show);
		if (water != null)
		{
			if (_show && _spraying)
				water.Play();
			else
				water.Stop();
		}
	}

	public bool IsVisible()
	{
		return gameObject.activeSelf;
	}
}
