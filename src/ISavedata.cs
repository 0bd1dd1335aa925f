/*
 * Base for components whose state Savegame stores as a string and restores with a version char.
 */
using UnityEngine;

public abstract class ISavedata : MonoBehaviour {
	public int	saveId;

	public abstract string GetSaveData ();
	public abstract void SetSaveData (char _version, string _in);
}
