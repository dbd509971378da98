/*
 * Lets any GameObject raise a simple no-argument callback when the event system reports a pointer
 * click on it, with one listener component per object.
 */
using UnityEngine;
using UnityEngine.EventSystems;

public class OnClickListner : MonoBehaviour, IPointerClickHandler
{
	public delegate void VoidDelegate();
	public  VoidDelegate onClick;

	public static OnClickListner get(GameObject gameObject)
	{
		OnClickListner listener = gameObject.GetComponent<OnClickListner>();
		// Reusing an existing component means a second get on the same object returns the first
		// listener, so assigning onClick replaces the earlier handler instead of adding one.
		if (listener == null) listener = gameObject.AddComponent<OnClickListner>();
		return listener;
	}

	#region IPointerClickHandler implementation

	public void OnPointerClick (PointerEventData data)
	{
		if (onClick != null)
		{
			onClick();
		}
	}

	#endregion
}
