using UnityEngine;
using UnityEngine.EventSystems;

public class OnClickListner : MonoBehaviour, IPointerClickHandler
{
	public delegate void VoidDelegate();
	public  VoidDelegate onClick;

	public static OnClickListner get(GameObject gameObject)
	{
		return gameObject.AddComponent<OnClickListner>();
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
