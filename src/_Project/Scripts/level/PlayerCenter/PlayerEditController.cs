using System;
using System.Collections;
using LitJson;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Profile edit page. It edits copies of the stored profile and sends them to the server on finish.
/// </summary>
public class PlayerEditController : BaseLevelBehaviour
{
    public Animator provinceShowAnimator;
    public Animator provinceExpandImgAnimator;
    public Animator editPageBack;

    public GameObject choosePhotoPanel;
    public GameObject ProvinceBtnHint;
    public GameObject ProvinceSelectArea;

    public Text ProvinceSelectName;
    public Text ProvinceSelectShortName;

    public Toggle manTog;

    public Toggle womanTog;

    public Text NameHintText;
    public Text RegionHintText;

    public InputField NameInputField;

    bool isFemale;

    bool isProvinceListShowing;

    private string SelectProvince;
    private string PlayerName;
    private string HeadUrl;
    private int gender;

    public RawImage HeadImage;

    public Image MaskImage;

    private Camera ScenceCamera;

    private bool setDialog = false;

    //判断是否修改过资料
    private bool ismakediff = false;

    private bool EnableNetWorkStatus = true;

    // Use this for initialization
    new void Start()
    {
        base.Start();
		
        ScenceCamera = GameObject.Find("Main Camera").GetComponent<Camera>();

        gender = Variables.UserInfo.gender;
        PlayerName = Variables.UserInfo.name;
        SelectProvince = Variables.UserInfo.region;

        NameHintText.text = PlayerName;
        RegionHintText.text = SelectProvince;
        if (Variables.UserInfo.headerURL != null)
        {
            MaskImage.gameObject.SetActive(false);
        }
        if (Variables.UserInfo.gender == PublicDataType.Man)
        {
            manTog.isOn = true;
            womanTog.isOn = false;
        }
        else
        {
            manTog.isOn = false;
            womanTog.isOn = true;
        }

        HeadUrl = Variables.UserInfo.headerURL;


        isProvinceListShowing = false;

        // An empty URL skips the download and leaves the avatar at its default scale.
        if (HeadUrl != string.Empty && HeadImage != null)
        {
            StartCoroutine(AsyncImageDownload.SetAsyncImageWithRawImage(HeadUrl, HeadImage));
            HeadImage.transform.parent.GetComponentInParent<RectTransform>().localScale = new Vector3(0.9f, 0.9f, 1);
        }
    }

    public override void onBackKeyDown()
    {

        // A value other than -1 means a dialog is showing. Back closes it first and does nothing
        // else.
        if (GlobalMessageBridge.dialogStatus != -1)
        {

            GlobalMessageBridge.dialogStatus = -1;
            return;
        }

        if (choosePhotoPanel.activeSelf)
        {
            choosePhotoPanel.SetActive(false);

        }
        else
        {

            exitDialogSetting();
        }

    }


    public void exitDialogSetting()
    {

        // A name change is tracked by ismakediff, set in NameEditEnd, rather than by comparing
        // names. Gender, avatar and province are compared with the stored profile.
        if (ismakediff || gender != Variables.UserInfo.gender || HeadUrl != Variables.UserInfo.headerURL ||
            SelectProvince != Variables.UserInfo.region)
        {
            // A second back press while the confirm dialog is up dismisses it instead of opening
            // another.
            if (setDialog)
            {
                Dialog.Create(this).Dismiss();
                setDialog = false;
            }
            else
            {
                Dialog.Create(this)
                    .setDialogActionType(true)                
                    .SetContent("修改的信息尚未保存，是否继续退出？")
                    .SetPositiveText("确定")
                    .SetNegativeText("取消")
                    .SetPositiveAction(onBack)
                    .SetNegativeAction(() => setDialog = false)
                    .Show();
                setDialog = true;
            }
        }
        else
        {
            onBack();
        }
    }

    /// <summary>
    /// Reloads the fields from the stored profile whenever the page is shown again, so unsaved
    /// edits from a previous visit are dropped.
    /// </summary>
    void OnEnable()
    {
        gender = Variables.UserInfo.gender;
        PlayerName = Variables.UserInfo.name;
        SelectProvince = Variables.UserInfo.region;
        HeadUrl = Variables.UserInfo.headerURL;

        NameHintText.text = PlayerName;
        RegionHintText.text = SelectProvince;
        if (Variables.UserInfo.gender == PublicDataType.Man)
        {
            manTog.isOn = true;
            womanTog.isOn = false;
        }
        else
        {
            manTog.isOn = false;
            womanTog.isOn = true;
        }
        
    }

    public void onBack()
    {
        AudioClickSound();
        base.onBackKeyDown();
    }
    

    public void onEditFinish()
    {
        AudioClickSound();

        // Null means an avatar upload is still running; LoadTexture clears HeadUrl until the
        // upload answers.
        if (HeadUrl == null)
        {
            Toast.Show("请等待头像上传结束");
            return;
        }

        if (gender == Variables.UserInfo.gender && PlayerName == Variables.UserInfo.name 
            && SelectProvince == Variables.UserInfo.region && HeadUrl == Variables.UserInfo.headerURL)
        {
            // Nothing changed, so there is no update request, only the empty connection, and the
            // page closes.
            StartCoroutine(ServiceProvider.EmptyShortConnection(PublicDataType.emptyDealFunc));
            Finish();
            return;
        }
        if (PlayerName == string.Empty)
        {
            PlayerName = Variables.UserInfo.name;
        }
        else if (Methods.GetBytesOfString(PlayerName) > 16 || PlayerName.Trim().Equals(string.Empty))
        {
            ShowWrongLengthError();
            return;
        }
        if (SelectProvince == string.Empty)
        {
            SelectProvince = Variables.UserInfo.region;
        }
        if (HeadUrl == string.Empty)
        {
            HeadUrl = Variables.UserInfo.headerURL;
        }
        //用于静态人员信息的改变
        StaticInfo.isChangedWithCenterEdit = true;
        // A province not in the table is sent with region id 63.
        int RegionId = PublicDataType.getProvinceId.ContainsKey(SelectProvince) ?
            PublicDataType.getProvinceId[SelectProvince] :
            63;
        StartCoroutine(ServiceProvider.UpdatePersonalCenterInfomation(PlayerName, gender, RegionId, SelectProvince, HeadUrl, onResponse));
    }

    //头像上传相机与相册获取过程
    public void ChoosePictureFromAlbum()
    {
        OnDialogDismiss();
        DeviceUtils.GetPhotoFormPicker(gameObject.name, "onPhotoChoosed");
    }

    public void ChoosePictureFromCamera()
    {
        OnDialogDismiss();
        DeviceUtils.GetPhotoFromCamera(gameObject.name, "onPhotoChoosed");
    }

    public void ChooseHeadImage()
    {
        AudioClickSound();
        AudioPageChange();

        choosePhotoPanel.SetActive(true);
    }

    public void OnDialogDismiss()
    {
        Debug.Log("press");
        choosePhotoPanel.SetActive(false);
    }

    void onPhotoChoosed(string fileName)
    {

        StartCoroutine(LoadTexture(fileName));

    }

    IEnumerator LoadTexture(string name)
    {
        byte[] headData = null;
        // Null blocks onEditFinish until the upload callback sets a URL.
        HeadUrl = null;
        string path = "file://" + Application.persistentDataPath + "/" + name;
        Debug.Log("tester load Text " + path);
        WWW www = new WWW(path);

        while (!www.isDone) { }

        yield return www;
        HeadImage.texture = www.texture;
        // The picked image is re-encoded as PNG for upload, whatever its original format.
        headData = www.texture.EncodeToPNG();
        MaskImage.gameObject.SetActive(false);

        StartCoroutine(AsyncImageDownload.UpLoadImage(name, headData, (jsonData) =>
        {
            int errorCode = int.Parse(jsonData["errorCode"].ToString());
            string errorMsg = jsonData["errorMsg"].ToString();
            //获取到图片数据
            if (errorCode == 0)
            {
                HeadUrl = jsonData["url"]["mainUrl"].ToString();
            }
            else
            {
                // On failure the stored URL is restored. Finishing is no longer blocked, and the
                // avatar does not count as changed.
                HeadUrl = Variables.UserInfo.headerURL;
                ShowErrorMessage("上传图像失败，请检查网络连接");
            }
        }));
    }

    private void ShowErrorMessage(string error)
    {
        AudioShowDialog();
        Dialog.Create(this).SetContent(error).SetPositiveAction(() =>
        {
            AudioClickSound();
        }).Show();
    }

    public void onResponse(JsonData jsonData)
    {
        int errorCode = int.Parse(jsonData["errorCode"].ToString());
        string errorMsg = jsonData["errorMsg"].ToString();

        if (errorCode == 0)
        {
            Toast.Show("更新成功");
            Finish();
        }
        else if (errorCode == -2)
        {
            ShowWrongWordError();
            return;
        }

    }

    //省份下拉表的动画控制
    public void onPrivinceSelect()
    {
        if (isProvinceListShowing)
        {
            CloseProvinceSpinner();
        }
        else
        {
            ShowProvinceSpinner();
        }
    }

    private void CloseProvinceSpinner()
    {
        provinceShowAnimator.SetBool("isOpen", false);
        provinceExpandImgAnimator.SetBool("isExpand", false);
        isProvinceListShowing = false;
    }

    private void ShowProvinceSpinner()
    {
        provinceShowAnimator.SetBool("isOpen", true);
        provinceExpandImgAnimator.SetBool("isExpand", true);
        isProvinceListShowing = true;
    }

    public void setPlayerProvince(string province)
    {
        // Expects "name|shortName". Without a '|', index 1 throws.
        string[] provinceValue = province.Split('|');

        SelectProvince = provinceValue[0];
        if (!ProvinceSelectArea.activeSelf)
        {
            ProvinceBtnHint.SetActive(false);
            ProvinceSelectArea.SetActive(true);
        }
        ProvinceSelectName.text = provinceValue[0];
        ProvinceSelectShortName.text = provinceValue[1];

        CloseProvinceSpinner();
    }

    public void setPlayerMen(bool isSelect)
    {
        if (isSelect)
        {
            AudioClickSound();
            gender = PublicDataType.Man;
        }
    }

    public void setPlayerWomen(bool isSelect)
    {
        if (isSelect)
        {
            AudioClickSound();
            gender = PublicDataType.Woman;
        }
    }

    public void NameEditEnd(string playerName)
    {
        // The limit is 16 by GetBytesOfString, not by character count. Blank names are rejected
        // too.
        if (Methods.GetBytesOfString(playerName) > 16 || playerName.Trim().Equals(string.Empty))
        {
            // Rejected input leaves PlayerName empty, which onEditFinish treats as "keep the
            // stored name".
            PlayerName = string.Empty;
            ShowWrongLengthError();
            NameInputField.text = string.Empty;
        }
        else if (Methods.isUnLeagalContent(playerName))
        {
            PlayerName = string.Empty;
            ShowWrongContent();
            NameInputField.text = string.Empty;
        }
        else
        {
            PlayerName = playerName;

            // Set on any accepted name, even one equal to the current name.
            ismakediff = true;
        }
    }

    public void ShowWrongWordError()
    {
        AudioShowDialog();
        Dialog.Create(this).SetContent("请勿输入敏感词汇")
             .SetPositiveText("确定")
             .SetPositiveAction(() =>
             {
                 AudioClickSound();
             })
             .Show();
    }

    public void ShowWrongLengthError()
    {
        AudioShowDialog();
        Dialog.Create(this).SetContent("用户名要求为1~16个字符，请重新输入")
             .SetPositiveText("确定")
             .SetPositiveAction(() =>
             {
                 AudioClickSound();
             })
             .Show();
    }

    public void ShowWrongContent()
    {
        AudioShowDialog();
        Dialog.Create(this).SetContent("用户名不允许包含表情")
             .SetPositiveText("确定")
             .SetPositiveAction(() =>
             {
                 AudioClickSound();
             })
             .Show();
    }
}
