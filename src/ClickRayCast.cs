/*
 * Casts rays from the main camera to find the object under a screen point, and sends OnUserClick
 * when press and release land on the same object. The press object and the last raycast result are
 * static, shared by every caller.
 */
using UnityEngine;   

public class ClickRayCast : MonoBehaviour 
{
	/// <summary>
	/// Set at press and compared at release, so releasing over a different object activates
	/// nothing.
	/// </summary>
	static GameObject downObject;
	static RaycastHit hitInfo;

	// Use this for initialization
	void Awake()
	{
		DontDestroyOnLoad( this );
	}
    
	// Update is called once per frame
	public void Update ()
	{
	}
	
	void HandleMouseInput()
	{		
		if( Input.GetMouseButtonDown(0) )
			downObject = GetObjectUnderPoint( (int)Input.mousePosition.x, (int)Input.mousePosition.y );
		else if( Input.GetMouseButtonUp( 0 ) )
		{
			GameObject o = GetObjectUnderPoint( (int)Input.mousePosition.x, (int)Input.mousePosition.y );
			if( o==downObject )
				OnObjectActivated( o );
		}
	}
	
	void HandleTouchInput()
	{
		if( Input.touches.Length == 0 )
			return;

		// Only the first touch counts; other fingers are ignored.
		Touch t = Input.touches[0];
		if( t.phase == TouchPhase.Began )
	        downObject = GetObjectUnderPoint( (int)t.position.x, (int)t.position.y );
	    else if( t.phase == TouchPhase.Ended )
		{
	        GameObject o = GetObjectUnderPoint( (int)t.position.x, (int)t.position.y );
	        if( o == downObject )
	            OnObjectActivated( o );
		}
	}

    void OnObjectActivated( GameObject _obj )
	{
		if( _obj==null ) return;
		
		// Objects without an OnUserClick handler are skipped without error.
		_obj.SendMessage( "OnUserClick", SendMessageOptions.DontRequireReceiver );
    }
	
	public static GameObject GetObjectUnderPoint( int _x, int _y, int _layerMask )
	{
		Ray ray = Camera.main.ScreenPointToRay( new Vector3( _x, _y, 0 ) );
		// Colliders farther than 100 units from the camera are not hit.
		float maxDistance = 100.0f;

		// Overwrites the static hitInfo on every call, so GetHitInfo returns the latest cast from
		// either overload.
		bool isHit = Physics.Raycast( ray, out hitInfo, maxDistance, _layerMask );

	    if( isHit )
	      return hitInfo.collider.gameObject;
		
	    return null;
	}
	
	public static GameObject GetObjectUnderPoint( int _x, int _y )
	{
		return GetObjectUnderPoint( _x, _y, 1<<8 );	// 1<<8 = bit 8, 2^8 = layer 8
	}
	
	public static GameObject GetDownObject()
	{
		return downObject;
	}
	
	public static RaycastHit GetHitInfo()
	{
		return hitInfo;
	}
}
