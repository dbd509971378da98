/*
 * Wraps one instantiated list row so an adapter can keep an arbitrary tag object, such as a cached
 * view holder, and optionally its RectTransform, together with the GameObject.
 */
using UnityEngine;

public class FentevanGameObject
{
	private GameObject mGameObject;
	private object mTag;
	private RectTransform mRectTransform;


	public FentevanGameObject ()
	{
	}

	public void setGameObject(GameObject gameObject)
	{
		mGameObject = gameObject;
	}

	public GameObject getGameObject()
	{
		return mGameObject;
	}

	public void setTag(object tag)
	{
		mTag = tag;
	}

	public object getTag()
	{
		return mTag;
	}

	public void setRectTransform(RectTransform transform)
	{
		mRectTransform = transform;
	}

	public RectTransform getRectTransform()
	{
		return mRectTransform;
	}
}
