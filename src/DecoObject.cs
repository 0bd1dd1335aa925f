/*
 * Registers with DecoShop on Start and stays active only if its decoID is bought.
 */
using UnityEngine;

public class DecoObject : MonoBehaviour {

	public string	decoID;
	public Season	season;

	void Start() {
		gameObject.SetActive(DecoShop.AddObject(this));
	}
}
