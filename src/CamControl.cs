using UnityEngine;

/// <summary>
/// Singleton camera driver: free scrolling with inertia and pinch height, plus timed zooms between
/// saved per-state camera poses.
/// </summary>
public class CamControl : MonoBehaviour
{
	public float sensitivity = 1.8f;						// how strong do the touch-input effects the cam?
	public float border = 1.0f;						// area around the park where cam should stop moving
	public Camera cam;
	public static CamControl instance;
	public Rect moveRect;										// rect that defines the cams movement area (x,z == left,bottom; width,height)
	public Vector2 moveHeight;								// min and max height for cam
	public Vector2 speedMax = new Vector2( 50.0f, 50.0f );    			// maximum cam speed (to avoid overshooting)
	public Vector2 damping = new Vector2( 0.98f, 0.98f );				// how fast the drag movement fades away
	public float zoomFactor = 20.0f;							// distance to move during zoom
	public CameraTarget startPosition;
	

	int fingerIndex = -1;				// -1 if no finger is in use for scrolling. otherwise set to first finger index that clicks on free area
	Vector2 delta;						// actual cam-up-down-left-right-speed
	float deltaHeight;					// zoom-delta
	float deltaBaseTime;				// base time of delta-movement (needed for device independency)
				
	// zoom stuff
	bool zoomIn;						// state (zoom in or out)
	MovePosition zoomStartPos = new MovePosition();		// camera position+rotation+fov to move from (in world coordinates)
	MovePosition zoomTargetPos = new MovePosition();		// camera position+rotation+fov to lerp to  (in world coordinates)
	float zoomCounter;					// clock
	float zoomSpeed;					// zoom speed


	public static bool scrollingEnabled { get; protected set; }
	public static CamState state { get; protected set; }
	/// <summary>
	/// One saved pose per CamState, indexed by the enum value, so numStates must stay the last
	/// entry of CamState.
	/// </summary>
	MovePosition[] savedPositions = new MovePosition[ (int)CamState.numStates ];

	DragRecognizer dragRecognizer;
	TapRecognizer tapRecognizer;
	PinchRecognizer pinchRecognizer;
	Vector2 inputPos;			// position of last click or first touch (for object activations)
	bool inputDrag;				// true if this was a drag, false if it was a tap
	int inputFinger;			// finger index of the first touch

	// --------------------------------------------------
	void Awake()
	{
		scrollingEnabled = true;
		instance = this;
		state = CamState.free;
    
		for( int i=0; i<(int)CamState.numStates; ++i )
			savedPositions[i] = new MovePosition();
		
		// Runs in Awake so the first zoom toward startPosition is set up before any Update; it
		// needs cam assigned already.
		SetStartPosition();
	}
	
	void Start()
	{
	}
	
	void Update() 
	{
		// stroking, boxes and transporters...
		if( scrollingEnabled == false )
		{
			// While scrolling is off, the camera only follows the zoom lerp; zoomCounter is
			// clamped to 1 so the arrival callback fires once per zoom.
			if( zoomIn==true && zoomCounter<1.0f ) 	// zooming in progress
			{
				zoomCounter += zoomSpeed*Time.deltaTime;	// advance zoom
				if( zoomCounter>=1.0f )			// zoom finished?
				{
					zoomCounter = 1.0f;
					ParkManager.CamAtTarget( state );
					// Scrolling resumes only after the zoom back to the free state has finished,
					// not when SetState is called.
					if( state == CamState.free )
						scrollingEnabled = true;
					else if( state == CamState.transporter )
						FocusManager.ReleaseFocus( this.gameObject );	// zoom done, allow usage of handlers again					
				}
			}
			LerpZoom();
		}
		// freie Kamera:
		else
		{
			// move cam
			if( delta.magnitude < 0.005f && deltaHeight == 0.0f )
			{
				delta = Vector2.zero;
				// Damping is reset once the camera comes to rest.
				damping = new Vector2( 0.98f, 0.98f );
			}
			else
			{
				// x and z-Position without damping speed
		    
				Vector3 p = transform.position;
				// Scales the drag delta by the frame time it was measured in, e.g. measured at
				// 0.02s and applied at 0.04s gives 0.5. It is applied to x and z.
				float speedAdjust = deltaBaseTime / Time.deltaTime;		// compensate for different framerates
				// The per-frame step is clamped to speedMax*deltaTime, e.g. 50*0.02 = 1 unit per
				// frame, before the rect clamp.
				Vector3 oldPos = new Vector3(	transform.position.x + Mathf.Clamp( delta.x*speedAdjust, -speedMax.x*Time.deltaTime, speedMax.x*Time.deltaTime ),
									  			transform.position.y, 
									 			transform.position.z + Mathf.Clamp( delta.y*speedAdjust, -speedMax.y*Time.deltaTime, speedMax.y*Time.deltaTime ) );
		    
				if( oldPos.x < moveRect.x )
				{
					oldPos.x = moveRect.x;
					// Hitting an edge with no finger down reverses and shrinks the inertia to a
					// tenth. While a finger is down the camera just stops.
					if( fingerIndex < 0 )
						delta.x *= -0.1f; // bounce if no finger is active
				}
				else if( oldPos.x > moveRect.xMax )
				{
					oldPos.x = moveRect.xMax;
					if( fingerIndex < 0 )
						delta.x *= -0.1f;	// bounce if no finger is active
				}
		    
				if( oldPos.z < moveRect.y ) 
				{
					oldPos.z = moveRect.y;
					if( fingerIndex < 0 )
						delta.y *= -0.1f;	// bounce if no finger is active
				}
				else if( oldPos.z > moveRect.yMax )
				{
					oldPos.z = moveRect.yMax;
					if( fingerIndex < 0 )
						delta.y *= -0.1f;	// bounce
				}
		    
				// y-Position with zoom speed
				oldPos.y = Mathf.Clamp( (p.y - deltaHeight), moveHeight.x, moveHeight.y );
				// Pinch input is used up in one frame and does not carry inertia.
				deltaHeight = 0.0f;
		    
				// code with damping speed (removes shakiness)
				transform.position = new Vector3(	Mathf.Clamp( oldPos.x + delta.x, moveRect.xMin, moveRect.xMax ),
													oldPos.y,
													Mathf.Clamp( oldPos.z + delta.y, moveRect.yMin, moveRect.yMax ) );
			}	// deltaMag<0.005f
		}	// scrollingEnabled
	    
		// Frame-rate based decay, e.g. at 0.02s per frame the speed keeps 96%. This also runs
		// during zooms, so leftover speed fades while scrolling is off.
		delta *= 1.0f - (2*Time.deltaTime);	// damping effect: reduce speed with each frame
	}
	
	void OnEnable()
	{
		// add our event handlers to the gesture recognizers
		dragRecognizer = GetComponent<DragRecognizer>();
		dragRecognizer.OnGesture += OnDrag;
		
		tapRecognizer = GetComponent<TapRecognizer>();
		tapRecognizer.OnGesture += OnTap;
		
		pinchRecognizer = GetComponent<PinchRecognizer>();
		pinchRecognizer.OnGesture += OnPinch;
	}
	
	void OnDisable()
	{
		dragRecognizer.OnGesture -= OnDrag;
		tapRecognizer.OnGesture -= OnTap;
		pinchRecognizer.OnGesture -= OnPinch;
	}

	/// <summary>
	/// Pinch changes height in proportion to the gesture delta over the real screen diagonal, so
	/// zoom speed does not depend on screen size.
	/// </summary>
	public void OnPinch( PinchGesture _gesture )
	{
		// no pinch when clicked on box at the moment
		if( ParkManager.actAnimalBox!=null || HUD.IsPopupActive() || Game.state!=Game.GameState.ingame )
			return;
		
		deltaHeight = zoomFactor * _gesture.Delta/GuiScaling.realDiagonal;
	}
	
	public void OnPinch( float _delta )
	{
		// no pinch when clicked on box at the moment
		if( ParkManager.actAnimalBox!=null || HUD.IsPopupActive() || Game.state!=Game.GameState.ingame )
			return;
		
		deltaHeight = zoomFactor * _delta/GuiScaling.realDiagonal;
	}
	
	// send by the tap recognizer: one-time-tap
	public void OnTap( TapGesture _gesture )
	{		
		// no clicks when clicked on box at the moment
		if( ParkManager.actAnimalBox!=null || HUD.IsPopupActive() || Game.state!=Game.GameState.ingame )
			return;
		
		// A tap only stores its position; hit testing waits for OnGetFocus so higher-priority
		// focus holders can take the input.
		inputPos = _gesture.Position;
		inputDrag = false;
		FocusManager.RequestFocus( this.gameObject, FocusPriority.normal );
	}
	
	// send by the drag recognizer
	public void OnDrag( DragGesture _gesture )
	{
		// no drags when clicked on box at the moment
		if( scrollingEnabled==false || Game.state!=Game.GameState.ingame || HUD.IsPopupActive() )
			return;
		
		// starting
		if( _gesture.Phase == ContinuousGesturePhase.Started )
		{
			inputPos = _gesture.Position;
			inputDrag = true;
			inputFinger = _gesture.Fingers[0].Index;
			FocusManager.RequestFocus( this.gameObject, FocusPriority.normal );
		}
		// updating
		else if( _gesture.Phase == ContinuousGesturePhase.Updated )
		{
			// Only the finger that won the focus moves the camera. fingerIndex stays -1 until
			// OnGetFocus sets it.
			if( fingerIndex == _gesture.Fingers[0].Index )
			{
				if( _gesture.Fingers.Count == 1 )	// make sure we not oscillate between 1 and 2 fingers
				{
					delta.x = -_gesture.DeltaMove.x;
					delta.y = -_gesture.DeltaMove.y;
					// Replaces the raw screen delta set just above with the ground-plane delta.
					ComputeDelta( _gesture.Position - _gesture.DeltaMove, _gesture.Position );
				}
			}
		    
			if( Input.GetKey(KeyCode.LeftControl) )		// pinch simulation with control key
				OnPinch( _gesture.DeltaMove.magnitude );
		}
		// done
		else if( _gesture.Phase == ContinuousGesturePhase.Ended )
		{
			if( _gesture.Fingers[0].Index == fingerIndex )
			{			
				fingerIndex = -1;
				// Focus is released only when the scrolling finger ends, so other drags keep their
				// own focus.
				FocusManager.ReleaseFocus( null );	// update done, release focus so other scripts can grab it
			}
		}
	}
	
	// called by the focus manager when we actually get the focus we requested before
	public void OnGetFocus()
	{
		// do nothing if in wrong state
		if( state!=CamState.free )
		{
			// Focus granted outside the free state is given straight back so zooms are not
			// disturbed.
			FocusManager.ReleaseFocus( null );		// release focus immediately
			return;
		}
		
		// normal focus: we are allowed to do the scrolling and tapping now (so stuff is disallowed if other components use higher focus priorities!
		if( FocusManager.GetFocusPriority()==FocusPriority.normal )
		{
			// is this a tap onto a box or something?
			if( !inputDrag )
			{
				GameObject obj = ClickRayCast.GetObjectUnderPoint( (int)inputPos.x, (int)inputPos.y );
				if( obj!=null )
				{
					AnimalBox box = obj.GetComponent<AnimalBox>();
					if( box!=null )
					{
						if( Tutorial.IsAllowedAction(ActionType.enterBox) && Tutorial.IsBoxAllowed(box) )
							ParkManager.EnterBox( box );
					}
					else if( obj.GetComponent<AnimalDelivery>() != null )
						SetState( CamState.transporter, obj.GetComponent<AnimalDelivery>().camTarget );
				}
				
				// A tap holds focus only for this one hit test.
				FocusManager.ReleaseFocus( null );
			}
			// check if we got the drag focus: start scrolling if we can get it
			// (first, we start scrolling immediately, but we change states while scrolling...
			//  so we make sure with this focus stuff that we don't scoll in a wrong state!
			//  e.g. user is in wrong part and clicks... we then enter state "transitioning" and change position
			//  and finally come to the new position however user is still scrolling with mouse button down.
			else
			{
				fingerIndex = inputFinger;
				// The same start and target points give a zero delta, which stops any inertia and
				// stamps deltaBaseTime.
				ComputeDelta( inputPos, inputPos );
			}	
		}
	}
	
	/// <summary>
	/// Intersects both screen rays with the ground plane y=0 so the park point under the finger
	/// stays under it. A ray parallel to the ground divides by zero.
	/// </summary>
	void ComputeDelta( Vector2 _start, Vector2 _target )		// change to delta so park coordinates carry on at same position
	{
		Ray r = instance.cam.ScreenPointToRay( new Vector3( _start.x, _start.y, 0 ) );
		Vector3 p1 = r.origin - r.origin.y / r.direction.y * r.direction;
		r = instance.cam.ScreenPointToRay( new Vector3( _target.x, _target.y, 0 ) );
		Vector3 p2 = r.origin - r.origin.y / r.direction.y * r.direction;

		// Overwrites the inspector value on every call, so sensitivity has no effect on dragging.
		sensitivity = 1.0f;
		delta.x = (p1.x-p2.x) * sensitivity;		// compute delta like a trackball
		delta.y = (p1.z-p2.z) * sensitivity;
	
		deltaBaseTime = Time.deltaTime;				// device independency
	}

	public static void SetStartPosition()
	{
		SetState( CamState.free, instance.startPosition );
	}
	
	public static Vector3 GetPosition()
	{
		return instance.transform.position;
	}
	
	public static Transform GetTransform()
	{
		return instance.transform;
	}
	
	public static void EnableScrolling( bool _enable )
	{
		scrollingEnabled = _enable;
		if( !scrollingEnabled )
			instance.delta = Vector2.zero;
	}
	
	public static void ZoomIn( CameraTarget _target, float _time )
	{
		instance.zoomIn = true;
		instance.zoomSpeed = 1.0f / _time;
		
		instance.zoomStartPos.Set( instance.transform.position, instance.transform.rotation, instance.cam.fieldOfView );
		instance.zoomTargetPos.Set( _target );
		instance.zoomCounter = 0.0f;
		scrollingEnabled = false;
	}
	
	public static void ZoomIn( MovePosition _target, float _time )
	{
		instance.zoomIn = true;
		instance.zoomSpeed = 1.0f / _time;
		
		instance.zoomStartPos.Set( instance.transform.position, instance.transform.rotation, instance.cam.fieldOfView );
		instance.zoomTargetPos.Set( _target );
		instance.zoomCounter = 0.0f;
		scrollingEnabled = false;		
	}
	
	public static bool IsZooming()
	{
		// zoomIn is only ever set to true here, so the second clause never holds in practice.
		return (instance.zoomIn && instance.zoomCounter<1.0f) || (!instance.zoomIn && instance.zoomCounter>0.0f);
	}
	
	public static void SetState( CamState _state, CameraTarget _target )
	{		
    	// The notification gets the old state first, before state is overwritten at the end.
    	ParkManager.CamStarts( state, _state );
		if( _state != CamState.box )
			Inventory.Show( false );
		
		// save camera transform for state we left
		instance.savedPositions[ (int)state ].Set( instance.transform.position, instance.transform.rotation, instance.cam.fieldOfView );
    
		// zoom in on target of new state if a target exists. otherwise use saved position as target for new state
		if( _target != null )
			ZoomIn( _target, 1.00f );
		else
			ZoomIn( instance.savedPositions[ (int) _state ], 1.0f );
		
		// internal state var
		Debug.Log("CamState: "+_state.ToString());
		state = _state;
	}
	void LerpZoom()
	{
		transform.position = Vector3.Lerp( zoomStartPos.pos, zoomTargetPos.pos, zoomCounter );
		transform.rotation = Quaternion.Lerp( zoomStartPos.rot, zoomTargetPos.rot, zoomCounter );
		cam.fieldOfView = Mathf.Lerp( zoomStartPos.fov, zoomTargetPos.fov, zoomCounter );
	}
	
	/// <summary>
	/// Replaces the pose a later SetState without a target will zoom back to.
	/// </summary>
	public static void OverwriteSavedState( CamState _state, CameraTarget _target )
	{
		instance.savedPositions[ (int) _state ].Set( _target );
	}

} // class CamControl
