using UnityEngine;

/// <summary>
/// A camera pose in world space: position, rotation and field of view.
/// </summary>
public class MovePosition
{
	public Vector3 pos;
	public Quaternion rot = Quaternion.identity;
	public float fov;

	public void Set(Vector3 _pos, Quaternion _rot, float _fov)
	{
		pos = _pos;
		rot = _rot;
		fov = _fov;
	}

	public void Set(CameraTarget _target)
	{
		Set(_target.transform.position, _target.transform.rotation, _target.fov);
	}

	public void Set(MovePosition _position)
	{
		Set(_position.pos, _position.rot, _position.fov);
	}
}
