using UnityEngine;

/// <summary>
/// script for a dirt item on the box floor that has to be cleaned
/// </summary>
public class BoxDirt : MonoBehaviour 
{
	public GameObject visibleObject; // if no projector is found, search for this object

	/// <summary>
	/// The first of projector, visibleObject renderer or own renderer that exists is the one that
	/// gets faded.
	/// </summary>
	private Projector projector; // projector to fade

	private Material matOrg; // the original settings

	// Use this for initialization
	void Start () {
		charge = 1f; // full dirt

		projector = GetComponent<Projector>();
		if(projector != null) {
			// The original material is kept so Restore can put back full dirt without the copies
			// made while fading.
			matOrg = projector.material;
		}
		else {
			if (visibleObject != null && visibleObject.renderer != null) {
				matOrg = visibleObject.renderer.material;
			}
			else {
				if(renderer != null) {
					matOrg = renderer.material;
				}
				else {
					Debug.LogError("Dirt has neither projector nor renderer");
				}
			}
		}

		enabled = false;
	}

	public float charge { // dirt level: 1 ... 0
		get;
		protected set;
	}

	/// <summary>
	/// called when the dirt is cleaned
	/// </summary>
	/// <param name='_value'>how much we have to clean</param>
	public bool OnClean(float _value) {
		bool finished = false;

		charge -= _value;
		// check finish
		if(charge <= 0.5f) {
			gameObject.SetActive(false);
			finished = true;
			charge = 1f;
		}

		// modes
		if (projector != null) {
			// A fresh copy each call avoids changing the shared original material.
			projector.material = new Material(matOrg);
			projector.material.color = new Color(matOrg.color.r, matOrg.color.g, matOrg.color.b, charge);
		}
		else {
			if(visibleObject != null && visibleObject.renderer != null) {
				visibleObject.renderer.material = new Material(matOrg);
				visibleObject.renderer.material.color = new Color(matOrg.color.r, matOrg.color.g, matOrg.color.b, charge);
			}
			else {
				if(renderer != null) {
					renderer.material = new Material(matOrg);
					renderer.material.color = new Color(matOrg.color.r, matOrg.color.g, matOrg.color.b, charge);
				}
			}
		}

		return finished;
	}

	/// <summary>
	/// restores the dirt state
	/// </summary>
	public void Restore() {
		// Sets full dirt again and reactivates the object.
		charge = 1f;
		gameObject.SetActive(true);

		// restore full dirt
		if (projector != null) {
			projector.material = matOrg;
		}
		else {
			if(visibleObject != null && visibleObject.renderer != null) {
				visibleObject.renderer.material = matOrg;
			}
			else {
				if(renderer != null) {
					renderer.material = matOrg;
				}
			}
		}
	}
}
