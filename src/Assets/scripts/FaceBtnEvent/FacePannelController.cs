/*
 * Spawns short-lived face images that fly in on the left or right side of this panel, and sends
 * the player's own pick to the opponent. SelectSpriteToShow plays a sound, sends the face over the
 * long connection and spawns it on the left. SelectSpriteToShowGuider does the same without
 * sending. SelectSpriteToShowFromRight spawns on the right with no sound and no send. Each of them
 * maps index 0 to 9 to one sprite field and one analytics event name, then hands both to
 * CreatImage, which builds, tweens and destroys the image.
 */
using UnityEngine;
using UnityEngine.UI;

public class FacePannelController : MonoBehaviour
{
    public Sprite face0;
    public Sprite face1;
    public Sprite face2;
    public Sprite face3;
    public Sprite face4;
    public Sprite face5;
    public Sprite face6;
    public Sprite face7;
    public Sprite face8;
    public Sprite face9;
    public AnimationCurve fadeCurve;
    /// <summary>
    /// Singleton obtained in Awake and used only by SendFaceToOpponent.
    /// </summary>
    private LongConnectionManager ConnectManager;
    /// <summary>
    /// Looked up on this object or its parents in Start. Both select methods that play the send
    /// sound rely on it being found.
    /// </summary>
    private AudioController mAudioController;
    // Use this for initialization

    void Awake()
    {
        ConnectManager = LongConnectionManager.GetInstance();
    }

    void Start()
    {
        mAudioController = GetComponentInParent<AudioController>();
    }

    void SendFaceToOpponent(int btnIndex)
    {
        // In robot mode nothing is sent; the caller still shows the face locally.
        if (ArenaRecord.IsRobotMode)
        {
            return;
        }

        // Without a network the send is skipped; nothing is queued or retried.
        if (DeviceUtils.IsNetworkAvailable())
        {
            // The message carries the face index and the opponent's cid, both read at send time.
            string message = LongConnectionParamsUtils.BuildEmojiParam(btnIndex, ArenaRecord.OpponentInfo.cid);
            ConnectManager.Send(message);
        }
    }

    public void SelectSpriteToShow(int i)
    {
        mAudioController.AudioSendEmotion();
        // The send happens before the local image is created, so an index outside 0 to 9 is still
        // sent even though no image appears.
        SendFaceToOpponent(i);
        switch (i)
        {
            case 0:
                CreatImage(face0, true, "smileFaceTapped");
                break;
            case 1:
                CreatImage(face1, true, "angryFaceTapped");
                break;
            case 2:
                CreatImage(face2, true, "crowFaceTapped");
                break;
            case 3:
                CreatImage(face3, true, "sadFaceTapped");
                break;
            case 4:
                CreatImage(face4, true, "coolFaceTapped");
                break;
            case 5:
                CreatImage(face5, true, "admireFaceTapped");
                break;
            case 6:
                CreatImage(face6, true, "sweatFaceTapped");
                break;
            case 7:
                CreatImage(face7, true, "loveFaceTapped");
                break;
            case 8:
                CreatImage(face8, true, "sleepFaceTapped");
                break;
            case 9:
                CreatImage(face9, true, "fearFaceTapped");
                break;
        }
    }

    public void SelectSpriteToShowGuider(int i)
    {
        mAudioController.AudioSendEmotion();

        switch (i)
        {
            case 0:
                CreatImage(face0, true, "smileFaceTapped");
                break;
            case 1:
                CreatImage(face1, true, "angryFaceTapped");
                break;
            case 2:
                CreatImage(face2, true, "crowFaceTapped");
                break;
            case 3:
                CreatImage(face3, true, "sadFaceTapped");
                break;
            case 4:
                CreatImage(face4, true, "coolFaceTapped");
                break;
            case 5:
                CreatImage(face5, true, "admireFaceTapped");
                break;
            case 6:
                CreatImage(face6, true, "sweatFaceTapped");
                break;
            case 7:
                CreatImage(face7, true, "loveFaceTapped");
                break;
            case 8:
                CreatImage(face8, true, "sleepFaceTapped");
                break;
            case 9:
                CreatImage(face9, true, "fearFaceTapped");
                break;
        }
    }

    //向右飞
    public void SelectSpriteToShowFromRight(int i)
    {
        // No sound and no network send here. Passing isLeft as false makes the image start at an x
        // of 0 to 39 and use the +180 x target.
        switch (i)
        {
            case 0:
                CreatImage(face0, false, "smileFaceTapped");
                break;
            case 1:
                CreatImage(face1, false, "angryFaceTapped");
                break;
            case 2:
                CreatImage(face2, false, "crowFaceTapped");
                break;
            case 3:
                CreatImage(face3, false, "sadFaceTapped");
                break;
            case 4:
                CreatImage(face4, false, "coolFaceTapped");
                break;
            case 5:
                CreatImage(face5, false, "admireFaceTapped");
                break;
            case 6:
                CreatImage(face6, false, "sweatFaceTapped");
                break;
            case 7:
                CreatImage(face7, false, "loveFaceTapped");
                break;
            case 8:
                CreatImage(face8, false, "sleepFaceTapped");
                break;
            case 9:
                CreatImage(face9, false, "fearFaceTapped");
                break;
        }
    }

    public void SelectGuideSpriteToShowFromRight()
    {
        // Always shows face 0 on the right, whatever was pressed.
        CreatImage(face0, false, "smileFaceTapped");
    }

    /// <summary>
    /// Texture and RawImage variant of CreatImage. It starts at half alpha, fades to 0.1 over 0.8
    /// s, grows towards 1.3 and records no analytics event.
    /// </summary>
    void CreatImage2(Texture sprite, bool isLeft)
    {

        GameObject spriteOb = new GameObject(sprite.name);
        spriteOb.layer = LayerMask.NameToLayer("UI");

        // Destroyed 0.8 s after creation, so the 2 s tweens below never finish.
        Destroy(spriteOb, 0.8f);
        spriteOb.transform.parent = this.transform;
        int startX = 0;

        if (isLeft)
        {
            startX = Random.Range(-40, 0);
        }
        else
        {
            startX = Random.Range(0, 40);
        }

        int startY = Random.Range(-80, 80);

        Vector3 pos = new Vector3(startX, startY, 0);
        spriteOb.transform.localPosition = pos;
        spriteOb.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        RawImage spriteImage = spriteOb.AddComponent<RawImage>();
        spriteImage.texture = sprite;
        Color endCol = new Color(1, 1, 1, 1);
        endCol.a = 0.5f;
        spriteImage.color = endCol;
        spriteImage.SetNativeSize();

        int moveY = Random.Range(-80, 80);
        int moveX = 0;
        if (isLeft)
        {
            moveX = -180;
        }
        else
        {
            moveX = 180;
        }
        Vector3 moveTo = new Vector3(moveX, moveY, 0);
        iTween.MoveFrom(spriteOb, moveTo, 2.0f);
        iTween.FadeTo(spriteOb, 0.1f, 0.8f);
        Vector3 scaleTo = new Vector3(1.3f, 1.3f, 0);
        iTween.ScaleTo(spriteOb, scaleTo, 2.0f);
        spriteOb.transform.localPosition = moveTo;
    }

    void CreatImage(Sprite sprite, bool isLeft, string toGA)
    {

        GameObject spriteOb = new GameObject(sprite.name);
        spriteOb.layer = LayerMask.NameToLayer("UI");

        // The image lives only 0.8 s, which cuts off the 2 s move and the 1 s scale tween part way
        // through.
        Destroy(spriteOb, 0.8f);
        // Parenting under this panel makes the random start position local to it.
        spriteOb.transform.parent = this.transform;
        int startX = 0;

        if (isLeft)
        {
            // Random.Range with ints excludes the upper bound. Left images start at an x of -40 to
            // -1 and right ones at 0 to 39; y is -80 to 79 on both sides.
            startX = Random.Range(-40, 0);
        }
        else
        {
            startX = Random.Range(0, 40);
        }

        int startY = Random.Range(-80, 80);

        Vector3 pos = new Vector3(startX, startY, 0);
        spriteOb.transform.localPosition = pos;
        spriteOb.transform.localScale = new Vector3(0.5f, 0.5f, 0.5f);
        Image spriteImage = spriteOb.AddComponent<Image>();
        spriteImage.sprite = sprite;
        // The RectTransform takes the sprite's native pixel size, shown at the 0.5 local scale set
        // above.
        spriteImage.SetNativeSize();
        Color endCol = new Color(1, 1, 1, 1);
        spriteImage.color = endCol;

        int moveY = Random.Range(-80, 80);
        int moveX = 0;
        if (isLeft)
        {
            moveX = -180;
        }
        else
        {
            moveX = 180;
        }
        // moveTo sits at an x of -180 for the left side or 180 for the right, with a fresh random
        // y. Both the MoveFrom tween and the final localPosition use this point.
        Vector3 moveTo = new Vector3(moveX, moveY, 0);
        iTween.MoveFrom(spriteOb, moveTo, 2.0f);
        Vector3 scaleTo = new Vector3(0.6f, 0.6f, 0);
        // Scales x and y from 0.5 up to 0.6 over 1 s; z goes to 0.
        iTween.ScaleTo(spriteOb, scaleTo, 1.0f);
        spriteOb.transform.localPosition = moveTo;
        // Records an analytics event named by toGA each time an image is spawned, e.g.
        // "smileFaceTapped" for face 0.
        Umeng.Analytics.Event(toGA);
    }

    void Update()
    {
    }
}
