/*
 * Base for list data sources: subclasses override getCount and getView, and notifyDataSetChanged
 * tells every registered observer, such as a ListView, to rebuild from the current count. getView
 * receives a reused item object or null and returns the object to display.
 */
using UnityEngine;


public class BaseAdapter {
	
	protected MonoBehaviour behaviour;
	public BaseAdapter ()
	{
	}
	
	public BaseAdapter(MonoBehaviour behaviour){
		this.behaviour = behaviour;
	}
	
	private ListViewObservable mObservable = new ListViewObservable ();
	
	public void  registerDataSetObserver (IDataSetObserver observer)
	{
		mObservable.registerObserver (observer);
	}
	
	
	public void  unregisterDataSetObserver (IDataSetObserver observer)
	{
		mObservable.unregisterObserver (observer);
	}
	
	public void  notifyDataSetChanged ()
	{
		mObservable.notifyChanged ();
	}
	
	public virtual FentevanGameObject  getView (int index, FentevanGameObject itemObject)
	{
		return null;
	}
	
	public virtual int  getCount ()
	{
		return 0;
	}


	
}
