/*
 * Makes this object follow the dog each frame, taking its position from transformDogBack and its
 * rotation from transformDog.
 */
using UnityEngine;

public class ShadowMover : MonoBehaviour
{
	public Transform transformDog;
	public Transform transformDogBack;
	
	// Use this for initialization
	void Start ()
	{
		GameObject go = GameObject.Find("projector");
		
		if(go != null)
		{
			Projector projector = (Projector)go.GetComponent(typeof(Projector));
			
			if(projector != null)
				projector.ignoreLayers = projector.ignoreLayers ^ (1 << 10);
		}
	}
	
	// Update is called once per frame
	void Update ()
	{
		// Only transformDog is checked, so transformDogBack must also be set.
		if(transformDog != null)
		{
			transform.position = transformDogBack.position;
			transform.rotation = transformDog.rotation;
		}
	}
}
