using UnityEngine;

public class HeadTracker : MonoBehaviour 
{
	public GameObject lookat;
	private Transform lookatTrans;
	private static HeadTracker instance;

	public Vector2 scalingStd = new Vector2( 1, 1 );	// x/y horizontal and vertical scaling factor for tracking positions along x/y-axis in standard view
	public Vector2 scalingGarden = new Vector2( 1, 1 );	// same for garden view
	public bool emulateInEditor=true;
	Vector2 trackingEmulation = new Vector2( 0, 0 );
	
	void Start()
	{
		instance = this;
		// With no head tracking the component disables itself, yet instance is still set, so
		// GetLookatPosition keeps working.
		if( !HeadTrackingReceiver.isAvailable )
			this.enabled = false;
		lookatTrans = lookat.transform;
	}
	
	// Update is called once per frame
	void Update () 
	{
		if( HeadTrackingReceiver.isAvailable && HeadTrackingReceiver.lastEvent!=null && HeadTrackingReceiver.lastEvent.isTracking )
			SetPosition( HeadTrackingReceiver.lastEvent.x, HeadTrackingReceiver.lastEvent.y );
	}
	
	/// <summary>
	/// The look-at point moves opposite to the camera at a tenth of the offset, which gives a
	/// parallax effect. scalingGarden is never applied.
	/// </summary>
	void SetPosition( float _x, float _y )
	{
		// move tracking transformer
		lookatTrans.localPosition = new Vector3( -0.1f * _x, -0.1f * _y, lookatTrans.localPosition.z );
		
		// move camera
		transform.localPosition = new Vector3( _x * scalingStd.x, _y * scalingStd.y, 0 );
		
		// Transform tells the camera, where to look at
		transform.LookAt( lookatTrans );
	}
	
	public static Vector3 GetLookatPosition()
	{
		return instance.lookatTrans.position;		
	}
}
