/*
 * Routes face-button input to other objects by name. Button tags hold numbers offset by 1000, and
 * the remaining index picks which face to enlarge, show or send. Each handler plays the click
 * sound first.
 */
using UnityEngine;

public class FaceBtnEventHandle : BaseLevelBehaviour {
	public GameObject BigFaceShowAndHide;
	public GameObject FacePannel;
    public selectGuide selectPannel;

	public FaceBtnEventHandle(){
	}

	public void OnLongPress(GameObject gameObject, bool isPressing) {
        AudioClickSound();
		// A tag of "1004" yields index 4. A non-numeric tag makes int.Parse throw a
		// FormatException.
		int btnIndex = int.Parse(gameObject.tag) - 1000;

		string methodStr = string.Format(isPressing ? "showBigFace{0}" : "hideBigFace{0}", btnIndex);
		// Calls showBigFace{n} or hideBigFace{n} on BigFaceShowAndHide's components.
		BigFaceShowAndHide.SendMessage(methodStr);
	}
	
	public void OnClick(GameObject gameObject) {
        AudioClickSound();
		int btnIndex = int.Parse(gameObject.tag) - 1000;
        FacePannel.SendMessage("SelectSpriteToShow", btnIndex);
	}

    public void OnClickGuild(GameObject gameObject)
    {
        AudioClickSound();
		int btnIndex = int.Parse(gameObject.tag) - 1000;
        // Uses the guide variant, which shows the face without sending it to an opponent.
        FacePannel.SendMessage("SelectSpriteToShowGuider", btnIndex);
    }

    public void OnClickGuildDark(GameObject gameObject)
    {
        AudioClickSound();
		int btnIndex = int.Parse(gameObject.tag) - 1000;
        FacePannel.SendMessage("SelectSpriteToShowGuider", btnIndex);
        selectPannel.SendMessage("disableMask_2");
    }

    /// <summary>
    /// Empty override, so the back key has no effect through this handler.
    /// </summary>
    public override void onBackKeyDown() { }

}
