/*
 * Registers its transform as a named drop area, then is destroyed if zones are hidden.
 */
using UnityEngine;

public class DropZone : MonoBehaviour {
	public string id;

	void Start () {
		DropZoneManager.AddDropZone(id, transform);
		if(DropZoneManager.hideZones == true)
			Destroy(this.gameObject);
	}
}
