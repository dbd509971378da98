/*
 * A single shared modal dialog built with chained setters: Create loads the prefab once and
 * reparents it to the calling level behaviour, the Set methods store text and callbacks, and Show
 * picks the one-button or two-button layout, binds the click handlers and activates the object. A
 * button press, Esc or a dismiss call hides it, restores the default labels, clears both callbacks
 * and resets the two-button flag, so each new chain starts from defaults. The parent behaviour's
 * dialog flag is set on Create and cleared on each dismiss path.
 */
using UnityEngine;
using UnityEngine.UI;
using System;

public class Dialog{
	
	private static Dialog mDialog;
	
	private static GameObject DialogObject;
	
	private static BaseLevelBehaviour parentBehaviour;
	
	private GameObject DialogMessageObject;
	
	private Text DialogMessageText;
	
	private GameObject DialogDoubleSureObject;
	
	private Text DialogDoubleSureText;
	
	private GameObject DialogDoubleCancelObject;
	
	private Text DialogDoubleCancelText;
	
	private GameObject DialogSingleSureObject;
	
	private Text DialogSingleSureText;
	
	private RectTransform DialogTransform;
	
	public string DialogMessage;
	
	public string DialogPositiveText = "确定";
	
	public Action PositiveAction;
	
	public string DialogNegativeText = "取消";
	
	public Action NegativeAction;
	
	public bool isDoubleAction = false;
	
	/// <summary>
	/// Order matters here: the transform and parent are set before SetDialogPosition, and the child
	/// controls are looked up once and reused by every later Show.
	/// </summary>
	private Dialog(BaseLevelBehaviour behaviour)
	{
		DialogObject = AssetsManager.LoadControlPrefab("Dialog");
		DialogTransform = DialogObject.GetComponent<RectTransform>();
		DialogObject.transform.SetParent(behaviour.gameObject.transform);
		parentBehaviour = behaviour;
		parentBehaviour.sethaveDialog(true);
		SetDialogPosition();
		GetDialogControls();
		DialogObject.SetActive(false);
	}
	
	private void setDialogParent(BaseLevelBehaviour behaviour)
	{
		DialogObject.transform.SetParent(behaviour.gameObject.transform);
		SetDialogPosition();
		parentBehaviour = behaviour;
		parentBehaviour.sethaveDialog(true);
		DialogObject.SetActive(false);
	}
	
	/// <summary>
	/// Clears the parent's dialog flag at once, even while the dialog stays visible, and sets
	/// Variables.isAccountExit.
	/// </summary>
	public Dialog setParentDialogEscFalse()
	{
		parentBehaviour.sethaveDialog(false);
		Variables.isAccountExit = true;
		return this;
	}
	
	/// <summary>
	/// Resets layout after each reparenting: zero offsets put the rect's edges on its anchors,
	/// scale is forced to 1 and local z to -30.
	/// </summary>
	private void SetDialogPosition()
	{
		DialogTransform.transform.localPosition = new Vector3(0,0,-30);
		DialogTransform.localScale = new Vector3(1, 1,1);
		DialogTransform.offsetMax = Vector3.zero;
		DialogTransform.offsetMin = Vector3.zero;
	}
	
	private void GetDialogControls()
	{
		DialogMessageObject = DialogObject.transform.FindChild("DialogShowArea/DialogContent").gameObject;
		DialogMessageText = DialogMessageObject.transform.GetComponent<Text>();
		
		DialogDoubleSureObject = DialogObject.transform.FindChild("DialogShowArea/SureDoubleBtn").gameObject;
		DialogDoubleSureText = DialogDoubleSureObject.transform.FindChild("Text").GetComponent<Text>();
		
		DialogDoubleCancelObject = DialogObject.transform.FindChild("DialogShowArea/CancelDoubleBtn").gameObject;
		DialogDoubleCancelText = DialogDoubleCancelObject.transform.FindChild("Text").GetComponent<Text>();
		
		DialogSingleSureObject = DialogObject.transform.FindChild("DialogShowArea/SureSingleBtn").gameObject;
		DialogSingleSureText = DialogSingleSureObject.transform.FindChild("Text").GetComponent<Text>();
	}
    
    /// <summary>
    /// Reuses the one instance unless the prefab object was destroyed, which Unity's overloaded
    /// null check reports as null, for example when the previous parent was destroyed along with
    /// its child dialog.
    /// </summary>
    public static Dialog Create(BaseLevelBehaviour behaviour)       {
        if (mDialog == null || DialogObject == null) {
            mDialog = new Dialog(behaviour);
        } else {
            mDialog.setDialogParent(behaviour);
        }
		return mDialog;
	}
	
	/// <summary>
	/// Unlike the button labels, which are only applied in Show, the message text is written to the
	/// UI immediately.
	/// </summary>
	public Dialog SetContent(string content)
	{
		DialogMessage = content;
		DialogMessageText.text = DialogMessage;
		return this;
	}
	
	public Dialog SetPositiveText(string text)
	{
		DialogPositiveText = text;
		return this;
	}

	public Dialog SetPositiveAction(Action action)
	{
		PositiveAction = action;
		return this;
	}
	
	public Dialog SetNegativeText(string text)
	{
		DialogNegativeText = text;
		return this;
	}
	
	public Dialog SetNegativeAction(Action action)
	{
		NegativeAction = action;
		return this;
	}
	
	public Dialog setDialogActionType(bool isDoubleAction)
	{
		this.isDoubleAction = isDoubleAction;
		return this;
	}
	
	/// <summary>
	/// Listeners are removed before adding so repeated Show calls do not stack handlers. Each
	/// handler copies its callback before Dismiss, because Dismiss sets both callbacks to null; the
	/// callback then runs after the dialog is hidden, so it can open the dialog again without being
	/// reset.
	/// </summary>
	public void Show(){
		
		if (isDoubleAction){
			
			DialogDoubleCancelObject.SetActive(true);
			DialogDoubleSureObject.SetActive(true);
			DialogSingleSureObject.SetActive(false);
			
			DialogDoubleCancelText.text = DialogNegativeText;
			DialogDoubleCancelObject.GetComponent<Button>().onClick.RemoveAllListeners();
			DialogDoubleCancelObject.GetComponent<Button>().onClick.AddListener(() =>
			{
				Action action = NegativeAction;
				Dismiss();
				if(action !=null)       {
					action();         }
			});

			
			DialogDoubleSureText.text = DialogPositiveText;
			DialogDoubleSureObject.GetComponent<Button>().onClick.RemoveAllListeners();
			DialogDoubleSureObject.GetComponent<Button>().onClick.AddListener(() =>
			{
				Action action = PositiveAction;
				Dismiss();
				if(action !=null)      {
					action();         }
				
			});
			
			
		}else{
			DialogDoubleCancelObject.SetActive(false);
			DialogDoubleSureObject.SetActive(false);
			DialogSingleSureObject.SetActive(true);
			
			DialogSingleSureText.text = DialogPositiveText;
			DialogSingleSureObject.GetComponent<Button>().onClick.RemoveAllListeners();
			DialogSingleSureObject.GetComponent<Button>().onClick.AddListener(() =>
			{
				Action action = PositiveAction;
				Dismiss();
				if(action !=null)        {
					action();           }
			});
			
		}
		DialogObject.SetActive (true);
	}
	
	
	public static void disMissItself(){
        if (mDialog != null) {
            mDialog.Dismiss();
        }
	}
	
	/// <summary>
	/// Esc maps to the negative action in two-button mode and to the positive action otherwise, and
	/// runs it after hiding, just like a button press.
	/// </summary>
	public void doActionWhenPressEsc(){
		Action action = isDoubleAction ? NegativeAction : PositiveAction;
		Dismiss ();
		if (action != null) action ();
	}
	
	/// <summary>
	/// Restores defaults so the next Create chain does not inherit this dialog's labels, callbacks
	/// or layout.
	/// </summary>
	public void Dismiss()
	{
		parentBehaviour.sethaveDialog(false);
		DialogPositiveText = "确定";
		PositiveAction = null;
		DialogNegativeText = "取消";
		NegativeAction = null;
		
		if (DialogObject != null) {
			DialogObject.SetActive (false);
		}
		isDoubleAction = false;
	}
	
	public static void staticDismiss()
	{
		parentBehaviour.sethaveDialog(false);
		mDialog.DialogPositiveText = "确定";
		mDialog.PositiveAction = null;
		mDialog.DialogNegativeText = "取消";
		mDialog.NegativeAction = null;
		
		if (DialogObject != null) {
			DialogObject.SetActive (false);
		}
		mDialog.isDoubleAction = false;
	}
}
