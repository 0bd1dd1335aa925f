using UnityEngine;

// only used as marker at the moment

[RequireComponent( typeof(CameraTarget) )]
public class FixedCamera : MonoBehaviour
{
	/// <summary>
	/// Empty on purpose; the component only marks objects that carry a CameraTarget.
	/// </summary>
	public void Activate( bool _fade )
	{
	}
	
	public void Deactivate( bool _fade )
	{
		
	}
}
