/*
 * Keeps a persistent list of rotated rectangular drop areas and returns random points inside them.
 * Points come either from an area picked at random with weight by size, or from an area found by
 * id.
 */
using UnityEngine;
using System.Collections.Generic;

public class DropZoneInfo { 
	public string id;
	public Vector3 position;
	public Vector3 size;
	public float rotation;
	public float weight;

	public DropZoneInfo(string _id, Transform _transform) {
		id = _id;
		position = _transform.position;
		// Size is ten times the local scale and weight is its floor area; e.g. scale (2,1,3) gives
		// 20x30 and weight 600.
		size = 10*_transform.localScale;
		rotation = _transform.eulerAngles.y;
		weight = size.x * size.z;
	}
}

public class DropZoneManager : MonoBehaviour {
	public bool showZonesInEditor;

	private static DropZoneManager	instance;
	private float randMax;
	private List<DropZoneInfo> dropzones = new List<DropZoneInfo>();

	public static bool hideZones { get; protected set; }

	void Awake () {
		// hideZones is set true unconditionally, so each DropZone destroys its object after
		// registering.
		hideZones = true;
		// Only the first manager survives scene loads; a duplicate comes with a newly loaded scene,
		// so it drops the old scene's zones before its zones register in their Start, then destroys itself.
		if(instance == null) {
			instance = this;
			DontDestroyOnLoad(gameObject);
		}
		else {
			instance.dropzones.Clear();
			instance.randMax = 0;
			Destroy(gameObject);
		}
	}
	
	public static Vector3 GetDropPosition() {
		if(instance == null) {
			Debug.LogError("GetDropPosition: DropZoneManager not initialized!");
			return Vector3.zero;
		}

		// Weighted pick: e.g. weights 600 and 200 with a roll of 700 leave 100 after the first
		// area and -100 after the second, so the second area is picked.
		var random = UnityEngine.Random.Range(0.0f, instance.randMax);
		foreach(DropZoneInfo info in instance.dropzones) {
			random -= info.weight;
			if(random < 0.00001f) {
				return GetDropPosition(info);
			}
		}

		Debug.LogError("GetDropPosition: no DropZone found!");
		return Vector3.zero;
	}


	public static Vector3 GetDropPosition(string _id) {
		if(instance == null) {
			Debug.LogError("GetDropPosition: DropZoneManager not initialized!");
			return Vector3.zero;
		}
		foreach(DropZoneInfo info in instance.dropzones) {
			if( _id.CompareTo(info.id) == 0) {
				return GetDropPosition(info);
			}
		}

		Debug.LogError("GetDropPosition: DropZone \"" + _id + "\" not found!");
		return Vector3.zero;
	}

	private static Vector3 GetDropPosition(DropZoneInfo _info) {
		// A random local point within half the size on each axis is rotated by the area's y angle
		// and moved to its center; y is the center's height.
		Vector3 pos = new Vector3(0.5f*UnityEngine.Random.Range(-_info.size.x, _info.size.x), _info.position.y, 0.5f*UnityEngine.Random.Range(-_info.size.z, _info.size.z));
		float sinus = -Mathf.Sin(Mathf.Deg2Rad * _info.rotation);
		float cosinus = Mathf.Cos(Mathf.Deg2Rad * _info.rotation);
		float localX = pos.x;
		pos.x = localX*cosinus - pos.z*sinus + _info.position.x;
		pos.z = pos.z*cosinus + localX*sinus + _info.position.z;
		return pos;
	}

	public static void AddDropZone(string _id, Transform _transform) {
		DropZoneInfo info = new DropZoneInfo(_id, _transform);
		// Needs the manager's Awake to have run first; randMax stays the sum of all weights.
		instance.randMax += info.weight;
		instance.dropzones.Add(info);
	}
}
