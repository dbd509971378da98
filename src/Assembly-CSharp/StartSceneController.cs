/*
 * Drives the quiz game's home screen. Each time the screen is enabled it resets global game flags
 * and starts server coroutines for item counts, the user profile, the exam red point and sign-in
 * status, then fills the status area: gold, level, rank, radar chart and physical power. The
 * profile response (onResponse) replaces Variables.UserInfo and persists the login type and level.
 * When the level rose, it rolls gold and level back and replays each step through upgrade-award
 * animations, queued on animationStack. The radar button scrolls the content to the top through
 * setScrollRefresh, then a light point walks the six radar axes with iTween and the axis objects
 * pulse through a timed scale curve. OnDisable cancels every Invoke-driven loop, and the back key
 * closes the topmost open panel before offering to exit.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

public class StartSceneController : BaseLevelBehaviour, IAdViewEventHandler {


    public const string HOME_SCREENCAP_IMAGE_NAME = "home_screencap.png";

    /// <summary>
    /// Shows and hides the sign panel and its day-gift panels; onResponse, onBackKeyDown and
    /// RecoverSignPlane all route through it.
    /// </summary>
    public SignPageController spController;

    /// <summary>
    /// Sign-in panels checked by onBackKeyDown in a fixed order, the gift panels before the main
    /// sign panel, so the first active one is the one closed.
    /// </summary>
    public GameObject signPlane;
    public GameObject ensureSignPlane;
    public GameObject sign3DaysPlane;
    public GameObject sign7DaysPlane;
    public GameObject sign15DaysPlane;
    public GameObject sign28DaysPlane;
    /// <summary>
    /// Parent panel into which RadarController.createRadarChartInsidePanel builds the chart;
    /// OnEnable destroys and rebuilds the chart here on every return to the screen.
    /// </summary>
    public GameObject oRadarPanel;
    /// <summary>
    /// "More" menu; Start lays its children out in fifth-width slots, and showing or hiding it
    /// moves the top of the content scroll area by the menu height.
    /// </summary>
    public GameObject oMenuMorePanel;
    public Transform trPromotionInfoWin;
    public GameObject oPnlPhysicalNotEnough;
    /// <summary>
    /// Content scroll view whose offsetMax is shifted by the menu height; its ScrollRect is cached
    /// in mContentScrollRect during Start.
    /// </summary>
    public RectTransform ContentScrollTransform;
    public GameObject exitPnl;

    /// <summary>
    /// Turned on when GetQuestionPassEx answers res == 1 and turned off on any other res value and
    /// in OnDisable.
    /// </summary>
    public GameObject RedPoint;
    /// <summary>
    /// Shown when the profile's "finished" field is greater than zero.
    /// </summary>
    public GameObject ExamRedPoint;

    private RectTransform MenuPanelTransform;
    private int PressHomeStatus;
    /// <summary>
    /// Upgrade animations for the second and later level steps of one level-up; setAnimatorActive
    /// pops them one at a time.
    /// </summary>
    public Stack<UpgradeAwardAnimationController> animationStack;
    private ScrollRect mContentScrollRect;
    public GameObject oTeamAttention;
    public Animator anPhysicalCountdown;
    public Text txtPhysicalCounterClock;
    public Text txtPhysicalCount;
    private int iCurrentPhysicalCount;
    private int countDownSecond;
    /// <summary>
    /// Seconds left on the power countdown, taken from the server's end time on the first profile
    /// response; -1 until then.
    /// </summary>
    private int iCountDownSeconds = -1;

    private RadarController radarController;
    private ImageRadarController imageRadarController;

    /// <summary>
    /// Tracks whether the more menu is open; every caller that shows or hides the menu sets this
    /// flag next to the call so the toggle and the swipe test in MobileInput stay in step.
    /// </summary>
    private bool bMoreMenuPanelShown = false;
    private bool bPromotionInfoWinShown = false;

    /// <summary>
    /// Minutes to regain one power point; timers restart at 10 * 60 - 1 = 599 seconds when no
    /// server end time is usable.
    /// </summary>
    public const int iMinutesOnePhysicalPower = 10;

    private PromotionTopicInfo[] promotionTopicArray;

    public Image levelIcon;
    public Image segementIcon;
    /// <summary>
    /// Indexed directly by user.level in fillUserStatus and by the incremented level in the upgrade
    /// callback, so it needs an entry for every level index reached.
    /// </summary>
    public Sprite[] SpriteLevel;
    /// <summary>
    /// Indexed by segment code minus one, so segment codes are treated as 1-based.
    /// </summary>
    public Sprite[] SegementLevel;

    public RawImage header;
    public Image headerMaskImage;

    /// <summary>
    /// Set when the banner reports state "1"; OnEnable then no longer calls ShowBanner.
    /// </summary>
    public bool isBannerClosed = false;

    /// <summary>
    /// Last seen network state; GetNetWorkStatusByTimeSpan shows the offline notice only when this
    /// was true and the network is now gone, so one outage gives one notice.
    /// </summary>
    private bool EnableNetWorkStatus = true;
    /// <summary>
    /// True until the first successful profile response; only that response starts the power timer
    /// from the server's countdown fields, later ones only push the power value.
    /// </summary>
    private bool isGettingPowerInfo = true;

    private string errorMsg;

    public AdvertController mAdvertController;
    private PushController mPushController;
    private SsoController mSsoController;
    public static bool isAliasSet = false;
    public static bool isTokenSend = false;

    public Animator handAnimator;


    //for slide to refresh
    private float currentPosition = 1f;
    /// <summary>
    /// Touch-down position kept by MobileInput so the touch-up can be compared against it for an
    /// upward swipe.
    /// </summary>
    public Vector2 m_screenpos;

    /// <summary>
    /// One parsed entry of the user's topicInfo JSON array; only topicGrade feeds the radar scores.
    /// </summary>
    private class PromotionTopicInfo
    {
        public string topicName;
        public int topicId;
        public int topicGrade;
    }

    //for background color
    public Image backgroundImage;

    //for Radar Animation
    public GameObject ladarAnimationObject;
    /// <summary>
    /// Per-tick scroll step, set to (1 - current position) / 25 so the content reaches the top in
    /// about 25 ticks; from 0.5 the step is 0.02.
    /// </summary>
    private float positionAddDuringSetTop;
    /// <summary>
    /// Double-tap state for setRectToTop: whether a first tap is pending, when it happened and the
    /// gap measured in milliseconds.
    /// </summary>
    public bool isDoubleClicked = false;
    private DateTime exitTime;
    private int mRestTime = -1;
    /// <summary>
    /// Share text built in onResponse from the level description and the strongest radar topic.
    /// </summary>
    public static string homeShareText;

    /// <summary>
    /// One label per radar score; curScores is copied in by index, so this array must be at least
    /// as long as curScores.
    /// </summary>
    public Text[] tempText;
    /// <summary>
    /// The six radar axis objects; the pulse loops index 0 to 5, so six entries are required.
    /// </summary>
    public GameObject[] RadarAnimationObject;
    public Image lightRadarPoint;
    public Button RadarAnimationButton;
    /// <summary>
    /// Step counter for the light-point walk: 0 to 5 are axes still to visit, 6 means the walk is
    /// finished and the pulse starts.
    /// </summary>
    public int subjectToDisplay;
    /// <summary>
    /// Seconds per iTween move of the light point between two axis positions.
    /// </summary>
    public float LightPointSpan = 0.2f;
    /// <summary>
    /// Distance that axis objects near the centre are pushed outward along their own axis.
    /// </summary>
    public float expandValue = 10;
    /// <summary>
    /// Radar button y recorded in Start; setladarAnimationPosition subtracts the current y from it
    /// to undo later scrolling.
    /// </summary>
    public float defaultRadarY;
    public GameObject TopBar;
    public bool isClickedRadar = false;
    /// <summary>
    /// Chart centre used to measure how far each axis point lies from the middle.
    /// </summary>
    public Vector2 radarCenter = new Vector2(0, -23);
    public Vector2[] expandCoordinate;
    public float[] MaxExpandDistance;
    public Vector3[] lightPointPositionArray;


    public float AlphaToText = 1f;

    public GameObject radarAnimationPlane;

    /// <summary>
    /// InvokeRepeating interval of the pulse loops, also the base time step each tick adds to
    /// currentRadarAnimationTime.
    /// </summary>
    public float RadarAnimationTimeSpan = 0.001f;

    /// <summary>
    /// Tick multipliers: each pulse tick advances the animation clock by RadarAnimationTimeSpan
    /// times this value, so 0.001 * 4 = 0.004 s for the double pulse.
    /// </summary>
    public int speedAngle = 4;
    public int speedSingleAngle = 1;
    /// <summary>
    /// Simulated clock of the pulse, reset to 0.001 after a finished run and to 0 in OnDisable.
    /// </summary>
    public float currentRadarAnimationTime = 0f;
    /// <summary>
    /// True from Awake until the first OnDisable, so OnEnable and onResponse can tell the first
    /// showing from later returns.
    /// </summary>
    public bool isStartEnable = true;

    //for more menu plane button
    public Button morePlaneButton;
    public Button itemBagPage;
    public RankAttentionController rankAttention;
    /// <summary>
    /// Gold awarded by the rank notice; it is subtracted from displayed gold and from the next
    /// profile money until escBtnClicked clears it.
    /// </summary>
    public int goldNeedLess = 0;

    /// <summary>
    /// Bag and sign button animators; when their flags are off, OnEnable and onSignPageCloseClick
    /// zero the rotation of the matching RectTransforms so no wiggle pose remains.
    /// </summary>
    public Animator ani_BagButton;
    public Animator ani_SignButton;
    public RectTransform rect_BagButton;
    public RectTransform rect_SignButton;


    /// <summary>
    /// Opens the item bag page, then clears the shop-purchase flag and stops the bag button
    /// animation so OnEnable resets it to a still pose on return.
    /// </summary>
    public void entryIntoBagePage()
    {
        LevelIntent itemBageIntent = new LevelIntent();
        itemBageIntent.NewPageName = "ItemBagPage";
        StartPage(itemBageIntent);

        Variables.isShopBuyTools = false;
        ani_BagButton.enabled = false;
    }

    public bool isNeedDisplayRank = false;
    public bool isNeedGoneSignPage = false;

    /// <summary>
    /// Solves s = v0*t + a*t^2/2 for the acceleration a; with start speed 0, distance 0.2 and time
    /// 0.2 it gives 2 * 0.2 / 0.04 = 10.
    /// </summary>
    public float setAccerlateSpeed(float startSpeed, float lastValue, float LastingTime)
    {
        return ((2 * (lastValue - (startSpeed * LastingTime))) / (LastingTime * LastingTime));
    }
    

    public float startSingleSpeed = 10f;
    public float LastingSingleTime = 0.2f;
    public float accerlateSingleSpeed;
    /// <summary>
    /// Displacement at the current animation time under start speed and acceleration; with 10 and
    /// the -150 set up in calculateCoordinate it peaks near 0.33 at about 0.067 s and returns to -1
    /// at 0.2 s, so scale goes from 1 up to about 1.33 and down to 0.
    /// </summary>
    public float currentSingleScale() {
        return startSingleSpeed * currentRadarAnimationTime + (currentRadarAnimationTime * currentRadarAnimationTime * accerlateSingleSpeed) / 2;
    }

    public float MaxScale = 1.2f;
    public float LastingTimeFirstStep = 0.2f;
    public float accerlateDoubleSpeedFirst;
    /// <summary>
    /// First pulse phase from rest; with MaxScale 1.2 over 0.2 s the acceleration is 10, reaching
    /// 0.2 so the scale ends at 1.2.
    /// </summary>
    public float currentDouleScale() {
        return (currentRadarAnimationTime * currentRadarAnimationTime * accerlateDoubleSpeedFirst) / 2;
    }

    public float LastingTimeSecondStep = 0.2f;
    public float accerlateDoubleSpeedSencod;
    /// <summary>
    /// Second pulse phase, timed from the end of the first; with target -1.2 over 0.2 s the
    /// acceleration is -60, so at the end it subtracts 1.2 and the scale reaches 0.
    /// </summary>
    public float currentDouleScale_second()
    {
        return ((currentRadarAnimationTime - LastingTimeFirstStep) * (currentRadarAnimationTime - LastingTimeFirstStep) * accerlateDoubleSpeedSencod) / 2;
    }

    /// <summary>
    /// Turns a distance along one of six axes spaced 60 degrees clockwise from straight up into an
    /// x/y offset; index 1 at distance 10 gives (8.66, 5). Any other index returns (0, 0).
    /// </summary>
    public Vector2 calculateCoordinateByIndex(int index, float distance) {
        Vector2 coor = new Vector2(0, 0);
        
        switch(index) {
            case 0:coor.y = distance;break;
            case 1:coor.x = (float)(distance * (Math.Sin(Math.PI / 3)));
                   coor.y = (float)(distance * (Math.Cos(Math.PI / 3)));break;
            case 2:coor.x = (float)(distance * (Math.Sin(Math.PI / 3)));
                   coor.y = (float)(-1 * distance * (Math.Cos(Math.PI / 3)));break;
            case 3:coor.y = -1 * distance;break;
            case 4:coor.x = (float)(-1 * distance * (Math.Sin(Math.PI / 3)));
                   coor.y = (float)(-1 * distance * (Math.Cos(Math.PI / 3)));break;
            case 5:coor.x = (float)(-1 * distance * (Math.Sin(Math.PI / 3)));
                   coor.y = (float)(+1 * distance * (Math.Cos(Math.PI / 3)));break;
            default:break;
        }
        return coor;
    }

    /// <summary>
    /// Precomputes the pulse accelerations, per-axis distance limits and outward offsets; Start
    /// calls it before any radar animation can use these arrays.
    /// </summary>
    public void calculateCoordinate() {

        // Target -1 makes the single pulse end at scale 1 + (-1) = 0.
        accerlateSingleSpeed = setAccerlateSpeed(startSingleSpeed, (-1 * 1), LastingSingleTime);

        accerlateDoubleSpeedFirst = setAccerlateSpeed(0, MaxScale - 1, LastingTimeFirstStep);
        accerlateDoubleSpeedSencod = setAccerlateSpeed(0, (-1 * MaxScale), LastingTimeSecondStep);

        MaxExpandDistance = new float[6];

        // Every axis gets the same 75-unit limit for the distance bands used in
        // setladarAnimationPosition.
        MaxExpandDistance[0] = 75f;
        MaxExpandDistance[1] = 75f;
        MaxExpandDistance[2] = 75f;
        MaxExpandDistance[3] = 75f;
        MaxExpandDistance[4] = 75f;
        MaxExpandDistance[5] = 75f;

        expandCoordinate = new Vector2[6];
        // The vertical axes get an outward offset 2 units shorter than expandValue.
        expandCoordinate[0] = new Vector2(0, expandValue - 2f);
        expandCoordinate[1] = new Vector2((float)(expandValue * (Math.Sin(Math.PI / 3))), (float)(expandValue * (Math.Cos(Math.PI / 3))));
        expandCoordinate[2] = new Vector2((float)(expandValue * (Math.Sin(Math.PI / 3))), (float)(expandValue * -1 * (Math.Cos(Math.PI / 3))));
        expandCoordinate[3] = new Vector2(0, -1 * expandValue + 2f);
        expandCoordinate[4] = new Vector2((float)(expandValue * -1 * (Math.Sin(Math.PI / 3))), (float)(expandValue * -1 * (Math.Cos(Math.PI / 3))));
        expandCoordinate[5] = new Vector2((float)(expandValue * -1 * (Math.Sin(Math.PI / 3))), (float)(expandValue * (Math.Cos(Math.PI / 3))));
        // Light-point targets start empty and are filled per axis by setladarAnimationPosition.
        lightPointPositionArray = new Vector3[6];
    }

    /// <summary>
    /// Stores the light-point target for one axis and places that axis object according to its
    /// distance from radarCenter. offsetY is how far the button moved since Start. With limit 75
    /// and expandValue 10: under 65 the object is pushed outward by expandCoordinate, from 65 to 75
    /// it sits on the point, and at 90 it is pulled back 15 units along its axis. Axis 0 also parks
    /// the light point at its position, where the walk starts.
    /// </summary>
    public void setladarAnimationPosition(RadarParagme radarParagme) {
        float offsetY = defaultRadarY - RadarAnimationButton.gameObject.transform.position.y;
        lightPointPositionArray[radarParagme.index] = new Vector3(radarParagme.coordinate.x, radarParagme.coordinate.y + offsetY, TopBar.transform.position.z);
        float distance;
        if (!bMoreMenuPanelShown) {
            distance = (float)Math.Sqrt((radarCenter.x - radarParagme.coordinate.x) * (radarCenter.x - radarParagme.coordinate.x) + (radarCenter.y - offsetY - radarParagme.coordinate.y) * (radarCenter.y - offsetY - radarParagme.coordinate.y));
        } else {
            distance = (float)Math.Sqrt((radarCenter.x - radarParagme.coordinate.x)*(radarCenter.x - radarParagme.coordinate.x) + (radarCenter.y - offsetY - radarParagme.coordinate.y) * (radarCenter.y - offsetY - radarParagme.coordinate.y));
        }
        if (distance < MaxExpandDistance[radarParagme.index] - expandValue) {
            RadarAnimationObject[radarParagme.index].transform.position = new Vector3(radarParagme.coordinate.x + expandCoordinate[radarParagme.index].x, radarParagme.coordinate.y + offsetY + expandCoordinate[radarParagme.index].y, TopBar.transform.position.z);
            if (radarParagme.index == 0) { lightRadarPoint.gameObject.transform.position = new Vector3(radarParagme.coordinate.x, radarParagme.coordinate.y + offsetY, TopBar.transform.position.z); }
        } else if (distance < MaxExpandDistance[radarParagme.index]) {
            RadarAnimationObject[radarParagme.index].transform.position = new Vector3(radarParagme.coordinate.x, radarParagme.coordinate.y + offsetY, TopBar.transform.position.z);
            if (radarParagme.index == 0) { lightRadarPoint.gameObject.transform.position = new Vector3(radarParagme.coordinate.x, radarParagme.coordinate.y + offsetY, TopBar.transform.position.z); }
        } else {
            Vector2 coordinate = calculateCoordinateByIndex(radarParagme.index, distance - MaxExpandDistance[radarParagme.index]);
            RadarAnimationObject[radarParagme.index].transform.position = new Vector3(radarParagme.coordinate.x - coordinate.x, radarParagme.coordinate.y + offsetY - coordinate.y, TopBar.transform.position.z);
            if (radarParagme.index == 0) { lightRadarPoint.gameObject.transform.position = new Vector3(radarParagme.coordinate.x, radarParagme.coordinate.y + offsetY, TopBar.transform.position.z);}
        }
    }

    //for Radar Animation Start
    public void setRadarButtonActive() {
        RadarAnimationButton.interactable = true;
    }

    /// <summary>
    /// Closes the more menu first so the content offset is restored, locks both buttons and starts
    /// scrolling to the top; isClickedRadar makes setScrollRefresh start the light-point walk once
    /// the top is reached.
    /// </summary>
    public void startRadarAnimation() {
        if (bMoreMenuPanelShown == true)
        {
            hideMoreMenuPanel();
            bMoreMenuPanelShown = false;
        }
        AlphaToText = 1f;
        isClickedRadar = true;
        RadarAnimationButton.interactable = false;
        currentPosition = mContentScrollRect.verticalNormalizedPosition;
        positionAddDuringSetTop = (1 - mContentScrollRect.verticalNormalizedPosition) / 25;
        morePlaneButton.interactable = false;
        InvokeRepeating("setScrollRefresh", 0f, 0.01f);

    }

    /// <summary>
    /// Self-chaining step of the light-point walk: iTween's oncomplete calls this again after each
    /// move. Calls with 0 to 4 show that axis and move to the next one; 5 shows axis 5, moves back
    /// to axis 0 and sets the counter to 6; the call with 6 hides the point and starts the double
    /// pulse.
    /// </summary>
    private void RadarAnimationStartSimulator()
    {
        lightRadarPoint.gameObject.SetActive(true);
        if (subjectToDisplay <= 5){
            RadarAnimationObject[subjectToDisplay].gameObject.SetActive(true);
        }
        Hashtable args = new Hashtable();
        args.Add("time", LightPointSpan);
        args.Add("loopType", "none");

        if (subjectToDisplay < 5)
        {
            // Pre-increment advances the counter before indexing, so the move goes to the next
            // axis and the following call shows that axis.
            args.Add("position",lightPointPositionArray[++subjectToDisplay]);
            args.Add("oncomplete", "RadarAnimationStartSimulator");
            args.Add("oncompletetarget", gameObject);
            iTween.MoveTo(lightRadarPoint.gameObject, args);
        }
        else if (subjectToDisplay == 5) {
            args.Add("position",lightPointPositionArray[0]);
            args.Add("oncomplete", "RadarAnimationStartSimulator");
            args.Add("oncompletetarget", gameObject);
            iTween.MoveTo(lightRadarPoint.gameObject, args);
            subjectToDisplay++;
        } else
        {
            lightRadarPoint.gameObject.SetActive(false);
            InvokeRepeating("RadarAnimationStop_Double", 0f, RadarAnimationTimeSpan);
        }
    }

    /// <summary>
    /// Runs every RadarAnimationTimeSpan seconds. At 0.004 s per tick each 0.2 s phase takes 50
    /// ticks: first every axis grows from 1 to MaxScale, then shrinks from MaxScale to 0. After
    /// both phases it hides everything, restores scale and scrolling, unlocks the buttons and
    /// cancels itself.
    /// </summary>
    private void RadarAnimationStop_Double() {
        if (currentRadarAnimationTime < LastingTimeFirstStep)
        {
            for (int i = 0; i < 6; i++)
            {
                RadarAnimationObject[i].transform.localScale = new Vector3(1 + currentDouleScale(), 1 + currentDouleScale(), 1);
            }
            currentRadarAnimationTime += (RadarAnimationTimeSpan * speedAngle);
        }
        else if (currentRadarAnimationTime < (LastingTimeFirstStep + LastingTimeSecondStep)) {
            for (int i = 0; i < 6; i++)
            {
                RadarAnimationObject[i].transform.localScale = new Vector3(MaxScale + currentDouleScale_second(), MaxScale + currentDouleScale_second(), 1);
            }
            currentRadarAnimationTime += (RadarAnimationTimeSpan * speedAngle);
        } else {
            lightRadarPoint.gameObject.SetActive(false);
            for (int i = 0; i < RadarAnimationObject.Length; i++)
            {
                RadarAnimationObject[i].SetActive(false);
            }
            for (int i = 0; i < 6; i++)
            {
                RadarAnimationObject[i].transform.localScale = new Vector3(1, 1, 1);
            }
            AlphaToText = 1;
            // Restarts the clock at 0.001 rather than 0 for the next run.
            currentRadarAnimationTime = 0.001f;
            subjectToDisplay = 0;
            mContentScrollRect.vertical = true;
            RadarAnimationButton.interactable = true;
            morePlaneButton.interactable = true;
            CancelInvoke("RadarAnimationStop_Double");
        }
    }
    /// <summary>
    /// One-phase variant: scale bounces above 1 and falls to 0 over LastingSingleTime, then the
    /// same reset as the double pulse runs and the loop cancels itself.
    /// </summary>
    private void RadarAnimationStop_Single()
    {
        if (currentRadarAnimationTime < LastingSingleTime)
        {
            for (int i = 0; i < 6; i++)
            {
                RadarAnimationObject[i].transform.localScale = new Vector3(1f + currentSingleScale(), 1f + currentSingleScale(), 1f);
            }
            currentRadarAnimationTime += (RadarAnimationTimeSpan * speedSingleAngle);
        }
        else
        {
            lightRadarPoint.gameObject.SetActive(false);
            for (int i = 0; i < RadarAnimationObject.Length; i++)
            {
                RadarAnimationObject[i].SetActive(false);
            }
            for (int i = 0; i < 6; i++)
            {
                RadarAnimationObject[i].transform.localScale = new Vector3(1, 1, 1);
            }
            AlphaToText = 1;
            currentRadarAnimationTime = 0.001f;
            subjectToDisplay = 0;
            mContentScrollRect.vertical = true;
            RadarAnimationButton.interactable = true;
            morePlaneButton.interactable = true;
            CancelInvoke("RadarAnimationStop_Single");
        }
    }

    /// <summary>
    /// Ends the walk at once without any scaling: hides all radar objects and re-enables scrolling
    /// and the radar button.
    /// </summary>
    private void RadarAnimationStop()
    {
        lightRadarPoint.gameObject.SetActive(false);
        for (int i = 0; i < RadarAnimationObject.Length; i++)
        {
            RadarAnimationObject[i].SetActive(false);
        }
        subjectToDisplay = 0;
        mContentScrollRect.vertical = true;
        RadarAnimationButton.interactable = true;
    }
    //for Radar Animation End

    public void setRectToTop()
    {
        if(!isDoubleClicked) {
            isDoubleClicked = true;
            exitTime = DateTime.Now;

        } else if(isDoubleClicked){
            mRestTime = (int)((DateTime.Now - exitTime).TotalMilliseconds);
            if (mRestTime < 500)
            {
                if (mContentScrollRect != null && isClickedRadar == false)
                {
                    currentPosition = mContentScrollRect.verticalNormalizedPosition;
                    positionAddDuringSetTop = (1 - mContentScrollRect.verticalNormalizedPosition) / 25;
                    InvokeRepeating("setScrollRefresh", 0f, 0.01f);
                }
                isDoubleClicked = false;
            }
            else
            {
                exitTime = DateTime.Now;
            }
        }
    }
    
    /// <summary>
    /// Ticks every 0.01 s. Once the position reaches 1 it cancels itself, pins the content to the
    /// top and zeroes the step; a pending radar request then locks vertical scrolling and starts
    /// the light-point walk. The add below still runs on that last tick but adds 0.
    /// </summary>
    private void setScrollRefresh()
    {
        if (mContentScrollRect.verticalNormalizedPosition >= 1) {
            CancelInvoke("setScrollRefresh");
            mContentScrollRect.verticalNormalizedPosition = 1f;
            currentPosition = 1f;
            positionAddDuringSetTop = 0;
            if (isClickedRadar == true) {
                isClickedRadar = false;
                mContentScrollRect.vertical = false;
                Invoke("RadarAnimationStartSimulator", 0f);
            }
        }
        mContentScrollRect.verticalNormalizedPosition = mContentScrollRect.verticalNormalizedPosition + positionAddDuringSetTop;
    }


    /// <summary>
    /// Enables the hand animator as soon as one activity id in the array is not saved locally; it
    /// is disabled only when every id is saved or the array is empty. Each element must parse as an
    /// int.
    /// </summary>
    public void setAnimator(JsonData data)
    {
        for (int i = 0; i < data.Count; i++)
        {
            if (LightDataRefrence.isActivityIdSaved(int.Parse(data[i].ToString())) == false)
            {
                handAnimator.enabled = true;
                return;
            }
        }
        handAnimator.enabled = false;
    }   

    /// <summary>
    /// Closes the rank notice, shows the full UserInfo.money again and clears goldNeedLess so later
    /// profile responses no longer subtract it.
    /// </summary>
    public void escBtnClicked() {
        rankAttention.gameObject.SetActive(false);
        Text txtGold = base.transform.Find("ContentScrollView/Content/InfoBody/UserInfo/Status/Gold/txtGoldCount").GetComponent<Text>();
        if (Variables.UserInfo != null) {
            txtGold.text = Methods.FormatMoneyTextToShort(Variables.UserInfo.money);
        }
        goldNeedLess = 0;

    }

    public void escCancelBtnClicked() {
        rankAttention.gameObject.SetActive(false);
    }

    /// <summary>
    /// Logs the device in before Start and marks the next OnEnable as the first showing.
    /// </summary>
    void Awake() {
        DeviceUtils.Login();
        isStartEnable = true;
    }

    /// <summary>
    /// Lays out the menu children at fifth-width steps from the left edge: with width 500, child i
    /// spans from i*100 - 250 to that plus its own width, so child 2 starts at -50.
    /// </summary>
    void Start() {
        base.Start();
        List<GameObject> childGameObject = Methods.getChildGameObject(oMenuMorePanel);
        int countChild = childGameObject.Count;
        float menuWidth = oMenuMorePanel.GetComponent<RectTransform>().rect.width;
        for (int i = 0; i < childGameObject.Count; i++){
            RectTransform childTransform = childGameObject[i].GetComponent<RectTransform>();
            childTransform.offsetMax = new Vector2(childTransform.rect.width + i * menuWidth / 5f - menuWidth/2, childTransform.offsetMax.y);
            childTransform.offsetMin = new Vector2(  i * menuWidth / 5f - menuWidth / 2, childTransform.offsetMin.y);
        }
        // Captured before any scrolling so the radar offset calculation has a fixed reference.
        defaultRadarY = RadarAnimationButton.gameObject.transform.position.y;
        calculateCoordinate();
        GlobalMessageBridge.isStartToHandle = true;
        mAdvertController = GetComponentInParent<AdvertController>();
        mPushController = GetComponentInParent<PushController>();
        mSsoController = GetComponentInParent<SsoController>();

        mContentScrollRect = ContentScrollTransform.GetComponent<ScrollRect>();

        // Power changes and countdown text from the power controller are routed into updatePower
        // and UpdateTimer.
        mPowerController.SetPowerAndTimerDelegate(updatePower,UpdateTimer);
        // Stores the server time conversion only when errorCode is 0; on other codes the previous
        // value stays.
        StartCoroutine(ServiceProvider.GetTimeSpan((jsonData) => {
            int errorCode = int.Parse(jsonData["errorCode"].ToString());
            if (errorCode == 0)
            {
                long timeServer = long.Parse(jsonData["timeServer"].ToString());
                Variables.TimeDiffServiceToLocate = Methods.FormatTimeToDateTime(timeServer);
            }
        }));
        
        // The banner is shown on every Start; the interstitial only once per app launch, because
        // the launch flag is cleared the first time.
        if (mAdvertController != null) {
            mAdvertController.SetBannerListener(gameObject.name, "onBannerStateChanged");
            mAdvertController.ShowBanner();

            mAdvertController.SetInstlListener(gameObject.name, "onInstlStateChanged");
            if (Variables.IsStartApplicatio)
            {
                Variables.IsStartApplicatio = false;
                mAdvertController.ShowInstl();
            }
        }


        errorMsg = string.Empty;
        MenuPanelTransform = oMenuMorePanel.GetComponent<RectTransform>();
        // Looked up by path, which replaces whatever references were set on these fields.
        txtPhysicalCount = base.transform.Find("ContentScrollView/Content/InfoBody/UserInfo/Status/Physical/txtPhysicalCount").GetComponent<Text>();
        txtPhysicalCounterClock = base.transform.Find("ContentScrollView/Content/InfoBody/UserInfo/Status/Physical/txtCounterClock").GetComponent<Text>();

        radarController = RadarController.createRadarChartInsidePanel(oRadarPanel, true, base.transform);
        // At speed 1/600 a clip of L seconds takes 600*L seconds, so a one-second clip spans the
        // ten minutes of one power point.
        anPhysicalCountdown.speed = 1.0f / 600;
        anPhysicalCountdown.SetBool("bStartAnimate", true);
    }

    /// <summary>
    /// Parses the power string, shows it in short form and writes it into UserInfo; a non-numeric
    /// string throws.
    /// </summary>
    public void updatePower(string Power)
    {
        txtPhysicalCount.text = "X " + Methods.getPhysicPowerShort(int.Parse(Power));
        Variables.UserInfo.physical = int.Parse(Power);
    }

    public void UpdateTimer(string Timer)
    {
        txtPhysicalCounterClock.text = Timer;
    }

    /// <summary>
    /// Runs on every showing of the home screen. Mode flags are reset and the bag button stays
    /// disabled until the package list arrives. On returns, the bag and sign buttons resume their
    /// animation if their flags are set, otherwise their rotation is reset.
    /// </summary>
    void OnEnable() {
        Variables.IsPlayingGame = false;
        Variables.IsFatherUser = false;
        GlobalMessageBridge.isInQuiz = false;
        Variables.isInChanllengeMode = false;
        morePlaneButton.interactable = true;
        itemBagPage.interactable = false;
        if (!isStartEnable) {
            if (Variables.isShopBuyTools) {
                if (!ani_BagButton.enabled) {
                    ani_BagButton.enabled = true;
                }
                ani_BagButton.SetBool("isStart", true);
            } else {
                rect_BagButton.localRotation = new Quaternion(0, 0, 0, 1);
            }

            if (Variables.isExitWithSign)
            {
                if (!ani_SignButton.enabled) {
                    ani_SignButton.enabled = true;
                }
                ani_SignButton.SetBool("isStart", true);
            }
            else {
                rect_SignButton.localRotation = new Quaternion(0, 0, 0, 1);
            }
        }
        // Returns the content to the top on every showing.
        if (mContentScrollRect != null) {mContentScrollRect.verticalNormalizedPosition = 1f;}
        // Rebuilds the radar chart on each return, then unloads unused assets and runs a
        // collection to release what the old chart held.
        if (null != radarController) {
            Destroy(radarController.gameObject);
            radarController = null;
            radarController = RadarController.createRadarChartInsidePanel(oRadarPanel, true, base.transform);
            Resources.UnloadUnusedAssets();
            System.GC.Collect();
        }

        // Item table and counts are cleared before the request, so they stay empty if the request
        // fails.
        Variables.userItemTable.Clear();
        //judge the count of tools!
        Variables.chooseCardCount = 0;
        Variables.PassCardCount = 0;
        Variables.RemoveTwoWrongAnswerCount = 0;
        Variables.SelectRightAnswerCount = 0;
        // Merges each package entry by product_id, replacing duplicates, and copies the four known
        // tool counts into Variables; the bag button becomes usable only after a successful list.
        StartCoroutine(ServiceProvider.getUserPackgeInfo((data) => {
            int errorCode = int.Parse(data["errorCode"].ToString());
            //获取道具列表
            if (errorCode == 0 && data.Keys.Contains("packageList") && (data["packageList"] != null)) {
                JsonData packageList = data["packageList"];
                int itemCount = packageList.Count;
                for (int i = 0; i < itemCount; i++) {
                    UseItemInfo toolItem = new UseItemInfo(packageList[i]);
                    if (Variables.userItemTable != null && Variables.userItemTable.ContainsKey(toolItem.product_id)) {
                        Variables.userItemTable[toolItem.product_id] = toolItem;
                    } else {
                        Variables.userItemTable.Add(toolItem.product_id,toolItem);
                    }
                    if (toolItem.product_id == PublicDataType.chooseTopicId)
                    {
                        Variables.chooseCardCount = toolItem.count;
                    }
                    else if (toolItem.product_id == PublicDataType.PassId)
                    {
                        Variables.PassCardCount = toolItem.count;
                    }
                    else if (toolItem.product_id == PublicDataType.RemoveTwoWrongAnswerId)
                    {
                        Variables.RemoveTwoWrongAnswerCount = toolItem.count;
                    }
                    else if (toolItem.product_id == PublicDataType.SelectRightAnswerId)
                    {
                        Variables.SelectRightAnswerCount = toolItem.count;
                    }
                }
                itemBagPage.interactable = true;
            }
        }));

        StartCoroutine(ServiceProvider.GetUserInfomation(onResponse));
        // Only res == 1 lights the red point; other values on errorCode 0 clear it.
        StartCoroutine(ServiceProvider.GetQuestionPassEx((jsonData) => {
            int errorCode = int.Parse(jsonData["errorCode"].ToString());
            if (errorCode == 0)
            {
                int isExamPaserInQuiz = int.Parse(jsonData["res"].ToString());
                if (isExamPaserInQuiz==1) {
                    RedPoint.SetActive(true);
                } else {
                    RedPoint.SetActive(false);
                }
            }
        }));

        // Listeners are registered again on each showing, and the banner is shown again unless it
        // was closed.
        if (mAdvertController != null)
        {
            mAdvertController.SetBannerListener(gameObject.name, "onBannerStateChanged");
            mAdvertController.SetInstlListener(gameObject.name, "onInstlStateChanged");
            if (!isBannerClosed)
            {
                mAdvertController.ShowBanner();
            }
        }

        // When offline at enable time the notice shows once and no polling starts; when online, a
        // one-second poll starts if it is not already running.
        if (!DeviceUtils.IsNetworkAvailable())
        {
            NetWorkAttention.Create().Show();
        }
        else {
            if (!IsInvoking("GetNetWorkStatusByTimeSpan"))
            {
                InvokeRepeating("GetNetWorkStatusByTimeSpan", 1f, 1f);
            }
        }

        // Shows the cached scores at once, before the fresh profile response replaces them.
        if (Variables.UserInfo != null && Variables.UserInfo.curScores != null)
        {
            for (int i = 0; i < Variables.UserInfo.curScores.Length; i++)
            {
                tempText[i].text = Variables.UserInfo.curScores[i].ToString();
            }
        }

        StartCoroutine(ServiceProvider.getSignInfo(signResponse));
    }

    /// <summary>
    /// Shows the offline notice only on a change from online to offline, then records the current
    /// state.
    /// </summary>
    private void GetNetWorkStatusByTimeSpan()
    {
        if (!DeviceUtils.IsNetworkAvailable() && EnableNetWorkStatus)
        {
            NetWorkAttention.Create().Show();
        }
        EnableNetWorkStatus = DeviceUtils.IsNetworkAvailable();
    }

    /// <summary>
    /// Ad callbacks forward their state strings to the listener methods below.
    /// </summary>
    public void adViewDidGotNotifyEvent(string str)
    {
        Debug.Log("start scene controller: banner did got notify event :" + str);
        onBannerStateChanged(str);
    }

    public void adsViewInstlDidGotNotifyEvent(string str)
    {
        Debug.Log("start scene controller: instl did got notify event :" + str);
        onInstlStateChanged(str);
    }

    public void adViewSpreadScreenDidGotNotifyEvent(string str)
    {

    }

    /// <summary>
    /// Ad state codes delivered as numeric strings; onInstlStateChanged parses its string into this
    /// enum for its log line.
    /// </summary>
    public enum AdViewEventType : int
    {
        AdViewEventType_None = 0,
        AdViewEventType_StartLoadAd = 1,
        AdViewEventType_DidLoadAd = 2,
        AdViewEventType_FailLoadAd = 3,
        AdViewEventType_WillPresentAd = 4, // 、、当要弹出时调用
        AdViewEventType_DidDismissAd = 5, // 、、当要弹出的内容已经关闭的时调用
        AdViewEventType_WillPresentModal = 6, // 、、弹出的内容已经可以正常交互了
        AdViewEventType_DidDismissModal = 7, //、当弹出的内容已经页面结束播放了准备关闭

        InstlEventType_DidShowAd = 8,	// 、当插播广告是已经成功show了
        InstlEventType_DidClickAd = 9	// 、、当插播被用户点击了

    };


    /// <summary>
    /// Only state "1" has an effect: the banner counts as closed and OnEnable stops re-showing it.
    /// </summary>
    public void onBannerStateChanged(string state)
    {
        Debug.Log("banner did got notify event :" + state);
        switch (state)
        {
            case "0":
                break;
            case "1":
                isBannerClosed = true;
                break;
            case "2":
                break;
        }
    }

    /// <summary>
    /// The parse runs before the switch, so a non-numeric state throws; every listed case does
    /// nothing further.
    /// </summary>
    public void onInstlStateChanged(string state)
    {
        AdViewEventType type = ((AdViewEventType)int.Parse(state));
        Debug.Log("instl did got notify event :" + type);
        switch (state)
        {
            case "0":
                break;
            case "1":
                break;
            case "2":
                break;
            case "3":
                break;
            case "4":
                break;
            default:
                break;
        }
    }

    /// <summary>
    /// Marks later showings as returns, hides ads, saves the power count, and returns radar objects
    /// to hidden and unit scale. Every repeating invoke is cancelled so none fires while the screen
    /// is off.
    /// </summary>
    void OnDisable() {
        isStartEnable = false;
        if (this.RedPoint.gameObject != null) {
            this.RedPoint.SetActive(false);
        }
        if (mAdvertController != null) {
            mAdvertController.HideBanner();
            mAdvertController.HideInstl();
        }
        if (Variables.UserInfo != null) {
            LightDataRefrence.SavePowerCount(Variables.UserInfo.physical);
        }
        for (int i = 0; i < RadarAnimationObject.Length; i++)
        {
            RadarAnimationObject[i].gameObject.SetActive(false);
            RadarAnimationObject[i].transform.localScale = new Vector3(1, 1, 1);
        }
        currentRadarAnimationTime = 0;
        RadarAnimationButton.interactable = false;
        lightRadarPoint.gameObject.SetActive(false);
        subjectToDisplay = 0;
        mContentScrollRect.vertical = true;
        if (IsInvoking("RadarAnimationStop_Single")) { CancelInvoke("RadarAnimationStop_Single"); }
        if (IsInvoking("RadarAnimationStop_Double")) { CancelInvoke("RadarAnimationStop_Double"); }
        if (IsInvoking("GetNetWorkStatusByTimeSpan")) { CancelInvoke("GetNetWorkStatusByTimeSpan"); }
        if (IsInvoking("setScrollRefresh")) { CancelInvoke("setScrollRefresh"); }
        if (IsInvoking("RadarAnimationStartSimulator")) { CancelInvoke("RadarAnimationStartSimulator"); }
    }

    /// <summary>
    /// Pops and plays the next queued upgrade animation. When the stack is missing or empty it
    /// restores the sign panel hidden for the upgrade sequence instead.
    /// </summary>
    public void setAnimatorActive() {
        if (animationStack == null || animationStack.Count <= 0 || gameObject == null)
        {
            Debug.Log("do it error:");
            RecoverSignPlane();
            return;
        }

        UpgradeAwardAnimationController animationController = animationStack.Pop();
        animationController.setObjectActive();
    }

    //获取指定雷达图索引的主题名称
    private string getTopicNameByRadarIndex(int index)
    {
        switch (index)
        {
            case 0:
                return "科学";
            case 1:
                return "娱乐";
            case 2:
                return "历史";
            case 3:
                return "地理";
            case 4:
                return "艺术";
            case 5:
                return "运动";
            default:
                return string.Empty;
        }
    }

    /// <summary>
    /// Handles the profile response. An empty string only redraws from the cached UserInfo, if any;
    /// a nonzero errorCode opens the account exit panel. On success it updates the sign button,
    /// hand animator, share text, stored user, login type, level, ads, radar, power timer, red
    /// point and push setup.
    /// </summary>
    public void onResponse(string stringData) {
        if (!string.IsNullOrEmpty(stringData)) {
            JsonData data = JsonMapper.ToObject(stringData);
            int errorCode = int.Parse(data["errorCode"].ToString());
            string errorMsg = data["errorMsg"].ToString();
            if (errorCode == 0) {
                if (data.Keys.Contains("signShow")) {
                    bool show = bool.Parse(data["signShow"].ToString());
                    if (show) {
                        ani_SignButton.enabled = true;
                        ani_SignButton.SetBool("isStart",true);
                        spController.showSignPnl();
                        Variables.isExitWithSign = true;
                    }
                }
                // Read before SaveCurrentLevel overwrites it, so the level-up size can be measured
                // below.
                int curLevel = LightDataRefrence.GetCurrentLevel();
                if (data.Keys.Contains("result"))
                {
                    setAnimator(data["result"]);
                }

                // Deserialises the same string into InitInfo and takes its user, while the
                // JsonData above is used for fields read by key.
                UserBean userBean = JsonMapper.ToObject<InitInfo>(stringData).user;
                userBean.rightCurrentScores = GetRightOrderScore(userBean.topicInfo);


                //計算雷達圖上最大的成分
                int indexMax = 0;
                for (int i = 1;i < userBean.rightCurrentScores.Length; i++) {
                    if(userBean.rightCurrentScores[i] > userBean.rightCurrentScores[indexMax]) {
                        indexMax = i;
                    }
                }

                //获取分享数据
                String topicName = getTopicNameByRadarIndex(indexMax);
                homeShareText = String.Format("我的智商在《么么答2》里相当于{0}，我最擅长的科目是{1}，快来看看你的水平吧！", userBean.levelDescription, topicName);

                // Carried over from the previous UserInfo because the new bean replaces it as a
                // whole.
                bool isWinLastTime = false;
                if (Variables.UserInfo!=null) {
                    isWinLastTime = Variables.UserInfo.isWinLastTime;
                }

                Variables.UserInfo = userBean;
                Variables.UserInfo.isWinLastTime = isWinLastTime;

                // Pending rank gold is subtracted only when the money exceeds it, so 150 money
                // with 200 pending stays 150.
                if (userBean.money > goldNeedLess && goldNeedLess != 0) {
                    userBean.money = userBean.money - goldNeedLess;
                }

                // The login type is saved only when it differs from the stored one; type 3 also
                // saves the password and platform_id when the response contains them, and unknown
                // types save 0.
                if (Variables.UserInfo.user_type != LightDataRefrence.GetLoginType())
                {
                    switch (Variables.UserInfo.user_type)
                    {
                        case 0:
                            LightDataRefrence.SaveLoginType(0);
                            break;
                        case 1:
                            LightDataRefrence.SaveLoginType(1);
                            break;
                        case 2:
                            LightDataRefrence.SaveLoginType(2);
                            break;
                        case 3:
                            LightDataRefrence.SaveLoginType(3);
                            if (data["user"].Keys.Contains("password"))
                            {
                                LightDataRefrence.SavePassword(data["user"]["password"].ToString());
                            }
                            if (data["user"].Keys.Contains("platform_id"))
                            {
                                LightDataRefrence.SavePhoneNumber(data["user"]["platform_id"].ToString());
                            }
                            break;
                        default:
                            LightDataRefrence.SaveLoginType(0);
                            break;
                    }
                }

                int level = userBean.level;
                LightDataRefrence.SaveCurrentLevel(level);

                // A stored level of -1 means no earlier value, so a first run never animates. The
                // postponed interstitial flag is set for the next response.
                if (curLevel != -1 && level > curLevel){
                    Variables.isLadderAdDelay = true;

                    // The sign panel is hidden during the upgrade sequence and flagged so
                    // RecoverSignPlane shows it again afterwards.
                    if (signPlane.activeSelf) {
                        spController.hideSignPnl();
                        isNeedGoneSignPage = true;
                    }

                    animationStack = new Stack<UpgradeAwardAnimationController>();
                    int upgradeTimes = level - curLevel;
                    // Each animation's callback adds the award for level + 1 to money, refreshes
                    // the gold text and advances the level icon, undoing one rollback step.
                    UpgradeAwardAnimationController.setRoot(gameObject, SpriteLevel, () => {
                        Text txtGold = base.transform.Find("ContentScrollView/Content/InfoBody/UserInfo/Status/Gold/txtGoldCount").GetComponent<Text>();
                        txtGold.text = Methods.FormatMoneyTextToShort(userBean.money += Methods.getAwardForUpgrade(userBean.level + 1));
                        levelIcon.sprite = SpriteLevel[++userBean.level];
                    });
                    // Rolls money and level back by every step: from level 3 to 5 it subtracts the
                    // awards for 4 and 5 and sets the level back to 3, so the animations can add
                    // them again.
                    for (int i = 1; i <= upgradeTimes; i++){
                        userBean.money -= Methods.getAwardForUpgrade(curLevel + i);
                        userBean.level--;
                    }
                    Text txtGold1 = base.transform.Find("ContentScrollView/Content/InfoBody/UserInfo/Status/Gold/txtGoldCount").GetComponent<Text>();
                    txtGold1.text = Methods.FormatMoneyTextToShort(userBean.money);
                    // Pushes steps from the highest down to curLevel + 2, so pops come out in
                    // rising order; the curLevel + 1 step is created right away and plays first.
                    for (int i = upgradeTimes; i > 1; i--)
                    {
                        UpgradeAwardAnimationController controller = new UpgradeAwardAnimationController(curLevel + i, false);
                        animationStack.Push(controller);
                    }
                    new UpgradeAwardAnimationController(curLevel + 1, true);
                }
                else if (Variables.isLadderAdDelay && mAdvertController != null)
                {
                    Variables.isLadderAdDelay = false;
                    mAdvertController.ShowInstl();
                }
                else if(Variables.LadderCount % 3 == 1 && !Variables.isLadderAdShowed && mAdvertController != null)
                {
                    Variables.isLadderAdShowed = true;
                    mAdvertController.ShowInstl();
                }

                if (radarController == null) { radarController = RadarController.createRadarChartInsidePanel(oRadarPanel, true, base.transform); }
                fillUserStatus(userBean);
                for (int i = 0; i < userBean.curScores.Length; i++) { tempText[i].text = userBean.curScores[i].ToString();}
                // Only the first response sets up the power timer. With both countdown fields and
                // power below the maximum, a positive end time gives the remaining time and power;
                // an end time of 0, or missing fields or full power, start a full 599-second
                // period.
                if (isGettingPowerInfo)
                {
                    isGettingPowerInfo = false;
                    if (data["user"]["countDownTime"] != null && data["user"]["endTime"] != null && Variables.UserInfo.physical < PublicDataType.iTotalPhysicalCount)
                    {
                        if (long.Parse(data["user"]["endTime"].ToString()) > 0) {
                            Methods.PowerAreaInfo reswtTimeInfo = Methods.getPowerAreaInfo(long.Parse(data["user"]["endTime"].ToString()), int.Parse(data["user"]["countDownTime"].ToString()), Variables.UserInfo.physical);
                            txtPhysicalCounterClock.text = reswtTimeInfo.TimeAreaShow;
                            txtPhysicalCount.text = "X " + Methods.getPhysicPowerShort(reswtTimeInfo.LastPower);
                            iCountDownSeconds = reswtTimeInfo.reswtTime;
                            Variables.UserInfo.physical = reswtTimeInfo.LastPower;

                            mPowerController.StartTimer(Variables.UserInfo.physical, reswtTimeInfo.reswtTime);
                        } else {
                            txtPhysicalCounterClock.text = "00:00";
                            mPowerController.StartTimer(Variables.UserInfo.physical, iMinutesOnePhysicalPower * 60 - 1);
                        }
                    }
                    else
                    {
                        if (radarController == null)
                        {
                            radarController = RadarController.createRadarChartInsidePanel(oRadarPanel, true, base.transform);
                        }
                        txtPhysicalCounterClock.text = "00:00";
                        mPowerController.StartTimer(Variables.UserInfo.physical, iMinutesOnePhysicalPower * 60 - 1);
                    }
                }
                else
                {
                    if (mPowerController != null) { 
                        mPowerController.SetPower(Variables.UserInfo.physical); 
                    }
                }
                StaticInfo.isFisrtLogin = true;

                if (int.Parse(data["user"]["finished"].ToString()) > 0) {
                    ExamRedPoint.SetActive(true);
                } else {
                    ExamRedPoint.SetActive(false);
                }

                // Push services start on every successful response; the SSO heartbeat starts only
                // when that controller is present.
                mPushController.InitUmengPush();
                mPushController.InitFentevanPush();
                if (mSsoController != null) {
                    mSsoController.StartHeart();
                }


                // Only the first showing asks for the rank notice; Update picks up this flag on
                // the next frame.
                if (isStartEnable) {
                    isNeedDisplayRank = true;
                }

            }
            else {
                if(errorCode == -2)
                {
                    mainController.setAccountExitPanel();
                }
                else
                {
                    mainController.setAccountExitPanel();
                }
            }
        } else {
            if (Variables.UserInfo != null)
            {
                if (radarController == null) { radarController = RadarController.createRadarChartInsidePanel(oRadarPanel, true, base.transform); }
                fillUserStatus(Variables.UserInfo);
            }
        }
    }

    /// <summary>
    /// Shows the sign panel again only if the upgrade sequence hid it, and clears the flag so it
    /// happens once.
    /// </summary>
    public void RecoverSignPlane()
    {
        if (isNeedGoneSignPage){
            isNeedGoneSignPage = false;
            spController.showSignPnl();
        }
    }

    /// <summary>
    /// Returns the topic grades in the JSON array's order with no sorting, so radar axis i is the
    /// i-th topic of the server list.
    /// </summary>
    private int[] GetRightOrderScore(string topicInfo){
        ArrayList topicInfoList = parseTopicInfo(topicInfo);
        int[] scores = new int[topicInfoList.Count];
        for (int i = 0; i < topicInfoList.Count; i++)
        {
            PromotionTopicInfo topic = (PromotionTopicInfo)topicInfoList[i];
            scores[i] = topic.topicGrade;
        }
        return scores;
    }

    /// <summary>
    /// Every element needs topic_name, topic_id and topic_grade; a non-numeric id or grade throws.
    /// </summary>
    private ArrayList parseTopicInfo(string topicInfo){
        ArrayList arrayList = new ArrayList();
        
        JsonData jsonArray = JsonMapper.ToObject(topicInfo);
        for (int i = 0; i < jsonArray.Count; i++)
        {
            PromotionTopicInfo topic = new PromotionTopicInfo();
            topic.topicName = jsonArray[i]["topic_name"].ToString();
            topic.topicId = int.Parse(jsonArray[i]["topic_id"].ToString());
            topic.topicGrade = int.Parse(jsonArray[i]["topic_grade"].ToString());
            arrayList.Add(topic);
        }
        return arrayList;
    }

    /// <summary>
    /// Fills the top bar and status panel from the bean; a null bean only logs. radarController
    /// must exist, which every caller ensures first.
    /// </summary>
    private void fillUserStatus(UserBean user) {
        if (user == null) {
            Debug.LogError("User bean not loaded");
            return;
        }
        Text txtUserName = base.transform.Find("TopBar/UserName").GetComponent<Text>();
        Text txtGold = base.transform.Find("ContentScrollView/Content/InfoBody/UserInfo/Status/Gold/txtGoldCount").GetComponent<Text>();
        Text txtLevelName = base.transform.Find("ContentScrollView/Content/InfoBody/UserInfo/pnlLevelRank/pnlLevel/levelDescribe/txtLevelName").GetComponent<Text>();
        Slider levelProgress = base.transform.Find("ContentScrollView/Content/InfoBody/UserInfo/pnlLevelRank/pnlLevel/levelDescribe/levelProgress").GetComponent<Slider>();
        Text txtRankNum = base.transform.Find("ContentScrollView/Content/InfoBody/UserInfo/pnlLevelRank/pnlRank/rankDescribe/txtRankNum").GetComponent<Text>();
        Text txtRankDescrip = base.transform.Find("ContentScrollView/Content/InfoBody/UserInfo/pnlLevelRank/pnlRank/rankDescribe/txtRankDescrip").GetComponent<Text>();
        txtUserName.text = user.name;
        txtGold.text = Methods.FormatMoneyTextToShort(user.money);
        LightDataRefrence.SavePowerCount(user.physical);
        txtLevelName.text = user.levelDescription;
        levelIcon.sprite = SpriteLevel[user.level];
        // Unknown rank ids fall back to RANK_D; the sprite index is the 1-based code minus one.
        int segementCode = PublicDataType.getSegementCodeById.ContainsKey(user.rank) ? PublicDataType.getSegementCodeById[user.rank] : PublicDataType.RANK_D;
        segementIcon.sprite = SegementLevel[segementCode - 1];
        if (user.upperEXP == 0) {
            user.upperEXP = 1000;
        }
        int freshEXP = 0;
        int fullEXP = 0;
        // Progress is EXP / upEXP only while EXP is below upEXP: 300 of 1200 gives 0.25. At or
        // above it fullEXP stays 0 and the bar shows full.
        if (user.EXP < user.upEXP){
            freshEXP += (int)(user.EXP);
            fullEXP += (int)(user.upEXP);
        }
        if (fullEXP == 0){ levelProgress.value = 1;
        }else             {levelProgress.value = (freshEXP*1.0f) / fullEXP;}
        // rankNum is zero-based, so 0 displays as 1.
        txtRankNum.text = string.Empty + (user.rankNum + 1);
        txtRankDescrip.text = user.rankDescription;

        radarController.drawRaderChart(Methods.ConvertArrayIntToFloat(user.rightCurrentScores));
        StartCoroutine(AsyncImageDownload.SetAsyncImageWithPlaceHoldImage(user.headerURL, header, "heart.png"));
        header.transform.parent.GetComponentInParent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
        // Reports the level to analytics as level + 1.
        Umeng.GA.SetUserLevel(Variables.UserInfo.level + 1);
    }

    //bean测试代码
    private void testUserBeanToJson() {
        UserBean user = new UserBean();
        user.userId = 12345678;
        user.name = "test.user";
        user.EXP = 10000000;
        user.gender = 0;
        string jsonString = JsonMapper.ToJson(user);
        Debug.Log(jsonString);
    }

    /// <summary>
    /// Test helper: parses a fixed JSON sample into a UserBean.
    /// </summary>
    private void testJsonToUserBean() {
        string jsonString = @"
            {
                ""name""     : ""test.user"",
                ""gender""      : 0,
                ""userId""      : 12345678,
                ""EXP""      : 1000001
            }";
        UserBean user = JsonMapper.ToObject<UserBean>(jsonString);
    }

    /// <summary>
    /// Parses a profile string, stores the user and fills the status panel without any of
    /// onResponse's extra steps.
    /// </summary>
    void RequestDone(string str) {
        UserBean user = JsonMapper.ToObject<InitInfo>(str).user;
        Variables.UserInfo = user;
        if (radarController == null) { radarController = RadarController.createRadarChartInsidePanel(oRadarPanel, true, base.transform); }
        fillUserStatus(user);
    }

    #region 移动端输入处理
    /// <summary>
    /// Handles only single-touch input. A release more than 10 pixels above its touch-down point
    /// closes the more menu if it is open.
    /// </summary>
    void MobileInput() {
        if (Input.touchCount > 0) {
            if (Input.touchCount == 1) {
                // 按下
                if (Input.touches[0].phase == TouchPhase.Began) {
                    m_screenpos = Input.touches[0].position;
                }

                // 弹起
                if (Input.touches[0].phase == TouchPhase.Ended && Input.touches[0].phase != TouchPhase.Canceled) {
                    Vector2 m_currentpos = Input.touches[0].position;
                    if (m_screenpos.y < m_currentpos.y && m_currentpos.y - m_screenpos.y > 10f && bMoreMenuPanelShown == true){
                        bMoreMenuPanelShown = false;
                        hideMoreMenuPanel();
                    }
                }
            }
        }
    }
    #endregion

    /// <summary>
    /// Runs the base update and touch handling, then sends one rank-display request per raised
    /// flag, and only during the first showing.
    /// </summary>
    void Update() {
        base.Update();
        MobileInput();
        if (isNeedDisplayRank && isStartEnable){
            isNeedDisplayRank = false;
            StartCoroutine(ServiceProvider.askRankDispaly((data) =>
            {
                int resultCode = int.Parse(data["errorCode"].ToString());
                if (resultCode == 0)
                {
                    // "NotTheFirst" means nothing to show; "theFirstOpen" fills the notice, with
                    // each missing field left at 0.
                    if (data.Keys.Contains("NotTheFirst")) {
                        return;
                    }
                    if (data.Keys.Contains("theFirstOpen")) {
                        JsonData resultDat = data["theFirstOpen"];
                        int cur_rank_id_local = 0, last_rank_id_local = 0, gold_local = 0, last_rank_local = 0;
                        if (resultDat.Keys.Contains("cur_rank_id") && resultDat["cur_rank_id"] != null)
                        {
                            cur_rank_id_local = int.Parse(resultDat["cur_rank_id"].ToString());
                        }
                        if (resultDat.Keys.Contains("last_rank") && resultDat["last_rank"] != null)
                        {
                            last_rank_local = int.Parse(resultDat["last_rank"].ToString());
                        }
                        if (resultDat.Keys.Contains("last_rank_id") && resultDat["last_rank_id"] != null)
                        {
                            last_rank_id_local = int.Parse(resultDat["last_rank_id"].ToString());
                        }
                        if (resultDat.Keys.Contains("gold") && resultDat["gold"] != null)
                        {
                            gold_local = int.Parse(resultDat["gold"].ToString());
                            // The notice's gold is held back from the display until dismissed: 500
                            // money and 200 gold show 300, floored at 0.
                            goldNeedLess = gold_local;

                            Text txtGold = base.transform.Find("ContentScrollView/Content/InfoBody/UserInfo/Status/Gold/txtGoldCount").GetComponent<Text>();
                            txtGold.text = Methods.FormatMoneyTextToShort(Variables.UserInfo.money - goldNeedLess > 0 ? Variables.UserInfo.money - goldNeedLess : 0);

                        }
                        rankAttention.filltheRankAttention(cur_rank_id_local, last_rank_id_local, last_rank_local, gold_local);
                        rankAttention.gameObject.SetActive(true);
                    }
                }
            }));
        }
    }

    /// <summary>
    /// Shows the menu and lowers the content top by the menu height minus 1; hideMoreMenuPanel adds
    /// the same amount back, so each show needs exactly one hide to return the content to its
    /// original top.
    /// </summary>
    public void showMoreMenuPanel() {
        oMenuMorePanel.SetActive(true);
        ContentScrollTransform.offsetMax = new Vector3(ContentScrollTransform.offsetMax.x, ContentScrollTransform.offsetMax.y - MenuPanelTransform.rect.height + 1, 1);
    }

    public void hideMoreMenuPanel() {
        oMenuMorePanel.SetActive(false);
        ContentScrollTransform.offsetMax = new Vector3(ContentScrollTransform.offsetMax.x, ContentScrollTransform.offsetMax.y + MenuPanelTransform.rect.height - 1, 1);
    }

    /// <summary>
    /// Opens the promotion window and passes the current UserInfo to its fillPromotionInfoWin
    /// through SendMessage.
    /// </summary>
    public void showPromotionWin() {
        trPromotionInfoWin.gameObject.SetActive(true);
        trPromotionInfoWin.GetComponent<PromotionInfoWinController>().SendMessage("fillPromotionInfoWin", Variables.UserInfo);
    }

    public void hidePromotionWin() {
        trPromotionInfoWin.gameObject.SetActive(false);
    }

    public void showPnlPhysicalNotEnough() {
        oPnlPhysicalNotEnough.SetActive(true);
    }

    public void hidePnlPhysicalNotEnough() {
        oPnlPhysicalNotEnough.SetActive(false);
    }

    /// <summary>
    /// Casts a ray up to 100 units from the mouse through the main camera; with no hit the default
    /// RaycastHit gives a zero point.
    /// </summary>
    private Vector3 MousePoint() {
        Ray ray      = GameObject.FindWithTag("MainCamera").camera.ScreenPointToRay(Input.mousePosition);
        RaycastHit m = new RaycastHit();
        Physics.Raycast(ray, out m, 100);
        return m.point;
    }

    /// <summary>
    /// Opens the personal centre for the current user, passing the user's own id and name and
    /// marking it as not a robot.
    /// </summary>
    public void LoadPlayerCenter()
    {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        LevelIntent privateInfoIntent = new LevelIntent();
        privateInfoIntent.NewPageName = "PersonalCenterPage";
        privateInfoIntent.AddParams("user_id_show", Variables.UserInfo.userId);
        privateInfoIntent.AddParams("is_Robot_Mod", false);
        privateInfoIntent.AddParams("user_Name_show", Variables.UserInfo.name);
        StartPage(privateInfoIntent);
        Umeng.Analytics.Event("headIconButtonTapped");
    }

    public void LoadGameCampaionPage()
    {
        LevelIntent gameCampaion = new LevelIntent();
        gameCampaion.NewPageName = "gameCampaionPage";
        StartPage(gameCampaion);
    }

    /// <summary>
    /// True when physical power is below 1, that is 0 or negative.
    /// </summary>
    public bool isCurrentPhysicalNotEnough() {
        return !(Variables.UserInfo.physical >= 1);
    }

    /// <summary>
    /// Asks the server for the new-player state of mode 1; onEmptyShortConnectionPKResponse chooses
    /// the next page.
    /// </summary>
    public void OnStartPkClicked()
    {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        StartCoroutine(ServiceProvider.newPlayerAsk(1, onEmptyShortConnectionPKResponse));
        Umeng.Analytics.Event("startGameButtonTapped");
    }

    /// <summary>
    /// On errorCode 0: when isNaviceGuide is true it needs at least 1 power and opens the ladder
    /// match with opponent -1; otherwise it opens the match guide. Other codes do nothing.
    /// </summary>
    public void onEmptyShortConnectionPKResponse(JsonData resultData)
    {
        int resultCode = int.Parse(resultData["errorCode"].ToString());
        if (resultCode == 0)
        {
            bool isNaviceGuide = bool.Parse(resultData["isNaviceGuide"].ToString());
            if (isNaviceGuide)
            {
                if (isCurrentPhysicalNotEnough())
                {
                    showPnlPhysicalNotEnough();
                }
                else
                {
                    Variables.isNormalToLabberResult = true;
                    LevelIntent highLadderMatchIntent = new LevelIntent();
                    highLadderMatchIntent.NewPageName = "HighLadderMatchPage";
                    highLadderMatchIntent.AddParams("opponent_id", -1L);
                    StartPage(highLadderMatchIntent);
                }
            }
            else
            {
                LevelIntent matchguilder = new LevelIntent();
                matchguilder.NewPageName = "MatchGuider";
                StartPage(matchguilder);
            }
        }
    }

    /// <summary>
    /// Sends an empty request to the server, then toggles the more menu and its flag together.
    /// </summary>
    public void OnMoreButtonClick(){
        AudioClickSound();//音乐响
        StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));
        if (bMoreMenuPanelShown == true)
        {
            hideMoreMenuPanel();
            bMoreMenuPanelShown = false;
        }
        else
        {
            showMoreMenuPanel();
            bMoreMenuPanelShown = true;
            Umeng.Analytics.Event("moreButtonTapped");
        }
    }

    /// <summary>
    /// The promotion window toggles only after the empty request answers with errorCode 0.
    /// </summary>
    public void onShowPromotionWin() {
        AudioClickSound();//音乐响
        StartCoroutine(ServiceProvider.EmptyShortConnection(onEmptyShortConnectionShowPromotionResponse));
        
    }

    /// <summary>
    /// 這是隻為了查看活動，使長連接保持的情况，並且用來資料上報
    /// </summary>
    /// <param name="resultData"></param>
    public void onEmptyShortConnectionShowPromotionResponse(JsonData resultData) {
        int resultCode = int.Parse(resultData["errorCode"].ToString());
        if(resultCode == 0) {
            if (!bPromotionInfoWinShown)
            {
                AudioShowDialog();
                showPromotionWin();
                bPromotionInfoWinShown = true;
                Umeng.Analytics.Event("levelIconTapped");
            }
            else
            {
                hidePromotionWin();
                bPromotionInfoWinShown = false;
            }
        }
    }

    public void onShowRankList() {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        LevelIntent rankMainIntent = new LevelIntent();
        rankMainIntent.NewPageName = "RankMainPage";
        StartPage(rankMainIntent);
        Umeng.Analytics.Event("ranklistIconTapped");
    }

    /// <summary>
    /// Opens the friend page and closes the more menu, since the button lives in that menu.
    /// </summary>
    public void onShowFriend()
    {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        LevelIntent friendMainIntent = new LevelIntent();
        friendMainIntent.NewPageName = "FriendMainPage";
        StartPage(friendMainIntent);

        hideMoreMenuPanel();
        bMoreMenuPanelShown = false;
        Umeng.Analytics.Event("friendButtonTapped");
    }

    public void onShowContributePage() {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        LevelIntent ContributeIntent = new LevelIntent();
        ContributeIntent.NewPageName = "ContributePagePrefab";
        StartPage(ContributeIntent);
        
        hideMoreMenuPanel();
        bMoreMenuPanelShown = false;
        Umeng.Analytics.Event("contributeButtonTapped");
    }

    /// <summary>
    /// Sends an empty request, opens the settings page and closes the more menu.
    /// </summary>
    public void onShowSettingPage() {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));
        LevelIntent settingMainIntent = new LevelIntent();
        settingMainIntent.NewPageName = "SettingMainPage";
        StartPage(settingMainIntent);

        hideMoreMenuPanel();
        bMoreMenuPanelShown = false;
        Umeng.Analytics.Event("settingeButtonTapped");
    }

    /// <summary>
    /// Opens the tool shop with type 2 and closes the more menu.
    /// </summary>
    public void onShowShopPage() {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        LevelIntent ToolShopIntent = new LevelIntent();
        ToolShopIntent.NewPageName = "ToolShopPage";
        ToolShopIntent.AddParams("type", 2);
        StartPage(ToolShopIntent);
        hideMoreMenuPanel();
        bMoreMenuPanelShown = false;
    }
    
    public void onerrorBtnTrapped() {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        LevelIntent errorIntent = new LevelIntent();
        errorIntent.NewPageName = "ErrorNotePage";
        StartPage(errorIntent);
        hideMoreMenuPanel();
        bMoreMenuPanelShown = false;
    }


    public void onCancelButtonClick() {
        AudioClickSound();//音乐响
        hidePnlPhysicalNotEnough();
    }

    /// <summary>
    /// Closes the not-enough-power panel and opens the power shop with type 0, the same target as
    /// the power plus button.
    /// </summary>
    public void onBuyButtonClick()
    {
        AudioClickSound();//音乐响
        hidePnlPhysicalNotEnough();
        LevelIntent powerShopIntent = new LevelIntent();
        powerShopIntent.NewPageName = "PowerShopPage";
        powerShopIntent.AddParams("type", 0);
        StartPage(powerShopIntent);
    }

    public void onBuyStrengthClick() {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        LevelIntent powerShopIntent = new LevelIntent();
        powerShopIntent.NewPageName = "PowerShopPage";
        powerShopIntent.AddParams("type", 0);
        StartPage(powerShopIntent);
        Umeng.Analytics.Event("strengthPlusButtonTapped");
    }

    /// <summary>
    /// Opens the gold shop with type 1.
    /// </summary>
    public void onBuyGoldClick() {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        LevelIntent goldShopIntent = new LevelIntent();
        goldShopIntent.NewPageName = "GoldShopPage";
        goldShopIntent.AddParams("type",1);
        StartPage(goldShopIntent);
        Umeng.Analytics.Event("goldPlusButtonTapped");
    }

    public void onExportChallengeClicked()
    {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        StartCoroutine(ServiceProvider.newPlayerAsk(2, onEmptyShortConnectionExportChallengeResponse));
        Umeng.Analytics.Event("exportChallengeButtonTapped");
    }

    /// <summary>
    /// On errorCode 0, isNaviceGuide true opens the export challenge page and false opens the team
    /// battle guide; other codes do nothing.
    /// </summary>
    public void onEmptyShortConnectionExportChallengeResponse(JsonData resultData)
    {
        int resultCode = int.Parse(resultData["errorCode"].ToString());
        if (resultCode == 0)
        {
            bool isNaviceGuide = bool.Parse(resultData["isNaviceGuide"].ToString());
            if (isNaviceGuide)
            {
                LevelIntent onEmptyShortConnectionExportChallengeIntent = new LevelIntent();
                onEmptyShortConnectionExportChallengeIntent.NewPageName = "TeamBattleExportChallengePage";
                StartPage(onEmptyShortConnectionExportChallengeIntent);
            }
            else
            {
                LevelIntent teamBattleGuideIntent = new LevelIntent();
                teamBattleGuideIntent.NewPageName = "TeamBattleGuide";
                StartPage(teamBattleGuideIntent);
            }
        }
    }

    public void onFriendsChallegeClicked() {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        LevelIntent teamBattleFriendsChallengeIntent = new LevelIntent();
        teamBattleFriendsChallengeIntent.NewPageName = "TeamBattleInviteFriendsPage";
        StartPage(teamBattleFriendsChallengeIntent);
        
        Umeng.Analytics.Event("friendsChallengeButtonTapped");
    }

    public void ShowTeamBattleRunning() {
        AudioClickSound();//音乐响
        AudioPageChange();//滑动效果
        LevelIntent TeamBattleRunningIntent = new LevelIntent();
        TeamBattleRunningIntent.NewPageName = "TeamBattleRunningPage";
        StartPage(TeamBattleRunningIntent);
        
        Umeng.Analytics.Event("ShowTeamBattleRunning");

    }

    public void ShowTeamBattleFinished() {
        LevelIntent TeamBattleFinishIntent = new LevelIntent();
        TeamBattleFinishIntent.NewPageName = "TeamBattleFinishPage";
        StartPage(TeamBattleFinishIntent);
        
        Umeng.Analytics.Event("ShowTeamBattleFinished");

    }

    public void showExitPnl() {
        AudioShowDialog();//音乐响
        exitPnl.SetActive(true);
    }

    public void hideExitPnl() {
        AudioClickSound();//音乐响
        exitPnl.SetActive(false);
    }

    /// <summary>
    /// Confirms exit: hides the panel, then quits the application.
    /// </summary>
    public void onEnsueToExitClick()
    {
        AudioClickSound();//音乐响
        hideExitPnl();
        Application.Quit();
    }

    public void onCancelExitClick()
    {
        AudioClickSound();//音乐响
        hideExitPnl();
    }

    /// <summary>
    /// If a dialog status is set, the key only resets it to -1. Otherwise it closes the first open
    /// item among the sign gift panels, sign panel, rank notice, promotion window and exit panel;
    /// with none open it shows the exit panel.
    /// </summary>
    public override void onBackKeyDown()
    {
        AudioClickSound();
        if (GlobalMessageBridge.dialogStatus != -1)
        {
            GlobalMessageBridge.dialogStatus = -1;
        } else {
            if (ensureSignPlane != null && ensureSignPlane.activeSelf) {
                spController.hideEnsureToSignPnl();
            }
            else if (sign3DaysPlane != null && sign3DaysPlane.activeSelf)
            {
                spController.hideThreeDayGiftPnl();
            }
            else if (sign7DaysPlane != null && sign7DaysPlane.activeSelf)
            {
                spController.hideSevenDayGiftPnl();
            }
            else if (sign15DaysPlane != null && sign15DaysPlane.activeSelf)
            {
                spController.hideFifteenDayGiftPnl();
            }
            else if (sign28DaysPlane != null && sign28DaysPlane.activeSelf)
            {
                spController.hideTwentyEightDayGiftPnl();
            }
            else if(signPlane != null && signPlane.activeSelf)
            {
                spController.hideSignPnl();
            }
            else if (rankAttention.gameObject != null && rankAttention.gameObject.activeSelf)
            {
                escBtnClicked();
            }
            else if (bPromotionInfoWinShown)
            {
                hidePromotionWin();
                bPromotionInfoWinShown = false;
            }
            else if (exitPnl.active)
            {
                hideExitPnl();
            }
            else {
                showExitPnl();
            }
        }
    }

    /// <summary>
    /// At the top the team notice shows with the lighter background; at the bottom it hides with
    /// the darker one; in between it shows and the colour stays as it was.
    /// </summary>
    public void onScroll(Vector2 position)
    {
        if (position.y >= 1)
        {
            oTeamAttention.SetActive(true);
            backgroundImage.color = new Color(50f / 255, 47f / 255, 54f / 255, 1f);
        }
        else if (position.y <= 0)
        {
            oTeamAttention.SetActive(false);
            backgroundImage.color = new Color(35f / 255, 41f / 255, 60f / 255, 1f);
        }
        else
        {
            oTeamAttention.SetActive(true);
        }
    }

    //for sign page
    public void onSignPageCloseClick() {
        spController.hideSignPnl();
        rect_SignButton.localRotation = new Quaternion(0f, 0f, 0f, 1f);
        StartCoroutine(ServiceProvider.getUserPackgeInfo((data) => {
            int errorCode = int.Parse(data["errorCode"].ToString());
            //获取道具列表
            if (errorCode == 0 && data.Keys.Contains("packageList") && (data["packageList"] != null)) {
                JsonData packageList = data["packageList"];
                int itemCount = packageList.Count;
                for (int i = 0; i < itemCount; i++) {
                    UseItemInfo toolItem = new UseItemInfo(packageList[i]);
                    if (Variables.userItemTable != null && Variables.userItemTable.ContainsKey(toolItem.product_id)) {
                        Variables.userItemTable[toolItem.product_id] = toolItem;
                    } else {
                        Variables.userItemTable.Add(toolItem.product_id, toolItem);
                    }
                    if (toolItem.product_id == PublicDataType.chooseTopicId)
                    {
                        Variables.chooseCardCount = toolItem.count;
                    }
                    else if (toolItem.product_id == PublicDataType.PassId)
                    {
                        Variables.PassCardCount = toolItem.count;
                    }
                    else if (toolItem.product_id == PublicDataType.RemoveTwoWrongAnswerId)
                    {
                        Variables.RemoveTwoWrongAnswerCount = toolItem.count;
                    }
                    else if (toolItem.product_id == PublicDataType.SelectRightAnswerId)
                    {
                        Variables.SelectRightAnswerCount = toolItem.count;
                    }
                }
                itemBagPage.interactable = true;
            }
        }));
        
    }

    /// <summary>
    /// signin_date is a day bitmask: the loop shifts it right once per day until today, then tests
    /// the lowest bit. For day 3 and mask 5 (binary 101), two shifts leave 1, so today counts as
    /// signed and the sign animation stops; a 0 bit restarts it and sets isExitWithSign.
    /// </summary>
    public void signResponse(JsonData jsonData) {
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        if (errorCode == 0)
        {
            long serverTime = long.Parse(jsonData["now"].ToString());
            JsonData usersignin = jsonData["usersignin"];
            int signDay = int.Parse(usersignin["signin_date"].ToString());
            string time = Methods.FormatTimeByMillisecond(serverTime);
            DateTime datetime = DateTime.Parse(time);
            int day = datetime.Day;
            for (int i = 1; i <= 31; i++) {
                if (i == day) {
                    if (signDay % 2 == 1) {
                        ani_SignButton.enabled = false;
                        ani_SignButton.SetBool("isStart", false);
                        Variables.isExitWithSign = false;
                    } else {
                        ani_SignButton.enabled = true;
                        ani_SignButton.SetBool("isStart", true);
                        Variables.isExitWithSign = true;
                    }
                    break;
                }
                signDay = signDay / 2;
            }
        }
    }
}
