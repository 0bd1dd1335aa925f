using UnityEngine;

/// <summary>
/// Marks a spot an animal can be sent to, optionally with a placement particle effect. Start
/// registers the spot with the nearest AnimalBox up the hierarchy and then disables the component,
/// so Update runs only after OnPlaced starts the particles, until they stop.
/// </summary>
public class BoxPosition : MonoBehaviour {

	public Transform target;
	public int randWeight = 1;
	public float durationMin = -1.0f;
	public float durationMax = -1.0f;
	public AnimalActionType action;
	public ParticleSystem particlesOnPlacing;

	private AnimalBox box;	

	private void Start() {
		if (target == null) {
			target = transform;
		}
		// The first AnimalBox found on this object or a parent gets the position, and the search
		// stops there.
		for (Transform f = transform; f != null; f = f.parent) {
			box = f.GetComponent<AnimalBox>();
			if (box != null) {
				box.AddPosition(this);
				break;
			}
		}
		enabled = false;
	}

	private void Update() {
		// Once the particles have finished, their object is destroyed and per-frame polling stops.
		if (particlesOnPlacing != null && !particlesOnPlacing.isPlaying) {
			Destroy(particlesOnPlacing.gameObject);
			enabled = false;
		}
	}

	public void OnPlaced() {
		if (particlesOnPlacing != null) {
			particlesOnPlacing.enableEmission = true;
			particlesOnPlacing.Play();
			enabled = true;
		} else {
			enabled = false;
		}
	}
}
