/*
 * Logs a line whenever an OnUserClick message reaches this object.
 */
using UnityEngine;

public class ClickBehaviorZoomTo : MonoBehaviour
{
	public void OnUserClick()
	{
		print( "clicked on object with click behavior zoom to" );
	}
}
