using UnityEngine;

public class CameraTarget : MonoBehaviour
{
	[HideInInspector] public float fov;		// camera position and fov, cam is destroyed after script is initialized

	/// <summary>
	/// Scene cameras act as placement handles; only their transform and fov are kept, and the
	/// Camera is removed so it does not render.
	/// </summary>
	void Awake()			// convert camera position to normal transform, store cam fov in fov and destroy camera itself
	{
		Camera cam = GetComponent<Camera>();
		if( cam!=null )
		{
			fov = cam.fieldOfView;
			Destroy( cam );
		}
	}
}
