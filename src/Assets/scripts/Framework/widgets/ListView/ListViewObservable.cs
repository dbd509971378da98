/*
 * Holds the data set observers: registering rejects null and duplicates, unregistering rejects
 * null and unknown observers, and notifyChanged calls onChange on each observer in registration
 * order. Adding and removing happen under a lock.
 */
using System.Collections;
using System;
using System.Collections.Generic;
using UnityEngine;

internal class ListViewObservable {
	private ArrayList mObservers = new ArrayList();

	private System.Object lockObject = new System.Object();

	public ListViewObservable ()
	{
	}

	public void  registerObserver (IDataSetObserver observer)
	{
		if (observer == null) {
			throw new ArgumentNullException("the observer is null");
		}

		// Duplicates throw instead of being ignored, so one change notification reaches each
		// observer once.
		lock(lockObject) {
			if (mObservers.Contains(observer)) {
				throw new Exception("observer is already registered"); 
			} else {
				mObservers.Add(observer);
			}
		}
	}
	
	public void  unregisterObserver (IDataSetObserver observer)
	{
		if (observer == null) {
			throw new ArgumentNullException("the observer is null");
		}
		
		lock(lockObject) {
			if (!mObservers.Contains(observer)) {
				throw new Exception("observer was not registered"); 
			} else {
				mObservers.Remove(observer);
			}
		}
	}
	
	public void  notifyChanged ()
	{
		for (var index = 0; index < mObservers.Count; index++) {
			((IDataSetObserver)mObservers [index]).onChange ();
		}
	}

}
