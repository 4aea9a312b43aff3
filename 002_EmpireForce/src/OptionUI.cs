/*
 * Settings screen: a lazily created singleton that mirrors ConfigData into checkboxes and writes
 * each toggle back. Start shows the normal panel, copies the saved values into the checkboxes, and
 * calls the music, sound, snow and rain handlers once so their labels and effects match the saved
 * data. Each toggle handler updates its configData field and label, then saves at once. Quality
 * and language changes go through a dialogUI prompt whose callback does the follow-up work.
 * Closing destroys the object, so the next access to instance creates a fresh one.
 */
using UnityEngine;

public class OptionUI : CocUIBase
{
    #region 属性
    private static OptionUI _instance = null;
    /// <summary>
    /// Returns null while TutWidgetReference.sInstance is missing, otherwise creates the UI through
    /// CocUIUtility.CreateUI on first access. A destroyed instance compares equal to null under
    /// Unity's equality, so it is recreated after closing.
    /// </summary>
    public static OptionUI instance
    {
        get
        {
            if (null == _instance)
            {
                if (null == TutWidgetReference.sInstance) return null;
                if (_instance == null)
                {
                    _instance = CocUIUtility.CreateUI<OptionUI>("Option");
                }
            }
            return _instance;
        }
    }
    #endregion

    public GameObject normalPanel;                      // Normal设定用面板
    public GameObject languagePanel;                    // 语言设定用面板
    public GameObject btnBack;

    public UILabel lblTitle;
    public UILabel lblMusicChecked;
    public UILabel lblSoundChecked;
    public UILabel lblTimeChecked;
    public UILabel lblQualityChecked;
    public UILabel lblSnowChecked;
    public UILabel lblRainChecked;
    public UILabel lblASTChecked;       //autoShowTaskUpdate
    public UILabel lblLNBuildChecked;	//localNotificationBuild
    public UILabel lblLNTrainChecked;	//localNotificationTrain
	public UILabel lblASNSoldier;		//autoSelectNextSoldier
	public UILabel lblHideEE;

    public UICheckbox chkMusic;
    public UICheckbox chkSE;
    public UICheckbox chkTime;
    public UICheckbox chkQuality;
    public UICheckbox chkSnow;
    public UICheckbox chkRain;
    public UICheckbox chkAST;
    public UICheckbox chkLNBuild;	//localNotificationBuild
    public UICheckbox chkLNTrain;	//localNotificationTrain
	public UICheckbox chkASNSoldier;//autoSelectNextSoldier
	public UICheckbox chkHideEE;

    public UISlicedSprite languageIcon;

    /// <summary>
    /// Indexed by (int)configData.language in Start, so it needs an entry for every language value
    /// that can be saved.
    /// </summary>
    public string[] spriteName;
    public UILabel lblUserID;

    public GameObject FeedBackNumObject;
    public UILabel FeedBackNum;

	public UILabel serverName;

    /// <summary>
    /// Language applied by the last confirmed selection.
    /// </summary>
    private ConfigData.Language mLanguage;

    public GameObject userIDGrid;

    public GiftCodeUI mGiftCodeUI;

    #region METHOD

    #region EARLY
    private void Start()
    {
        //只在指定平台上显示用户ID(以前这个ID是作为客服的联系号码)
        userIDGrid.SetActive(Config.Site != SiteId.XiaoMi);

        normalPanel.SetActive(true);
        languagePanel.SetActive(false);
        btnBack.SetActive(false);
        lblTitle.text = COCLocalization.L.OM_OPTIONS;

        ConfigData configData = XCSaveDataManager.instance.configData;

        // Music counts as on only when the saved volume is exactly 0.8, the value OnClickMusic
        // writes. OnClickMusic then sets the label, saves and applies the volume.
        chkMusic.isChecked = configData.musicVolume == 0.8f;
        OnClickMusic();

        chkSE.isChecked = configData.seVolume == 0.8f;
        OnClickSound();

        chkTime.isChecked = configData.timeFlag != 0;

        chkSnow.isChecked = configData.snowFlag != 0;
        OnClickSnow();

        chkRain.isChecked = configData.rainFlag != 0;
        OnClickRain();

        // The quality label is set directly instead of calling OnClickQuality, which would also
        // save and open the reset dialog.
        bool qf = configData.qualityFlag != 0;
        chkQuality.isChecked = qf;
        lblQualityChecked.text = qf ? COCLocalization.L.OM_QualityAuto : COCLocalization.L.OM_QualityLow;

        chkAST.isChecked = configData.taskAutoShowUpdate;

        // These settings are stored as disable flags, so the checkboxes show the inverse.
        chkLNBuild.isChecked = !configData.disableLocalNotificationBuild;
        chkLNTrain.isChecked = !configData.disableLocalNotificationTrain;
		chkASNSoldier.isChecked = configData.autoSelectNextSoldier;
		chkHideEE.isChecked = configData.hideItemEnchanceEffect;

        languageIcon.spriteName = spriteName[(int)configData.language];

        MePlayerData mepd = XCPlayerManager.instance.Player;
        // User ID and server name come from the current player's data.
        lblUserID.text = mepd.DT_ID;

		serverName.text =mepd.SERVER_NAME;

    }


    public void OnClickFeedback()
    {
        if (EFGlobal.instance.feedBack != null)
        {
            EFGlobal.instance.feedBack.SetActive(true);
        }
    }

    /// <summary>
    /// Refreshes the unread-feedback badge each time the screen is enabled. Zero hides the badge;
    /// 3, for example, shows "3".
    /// </summary>
    public void OnEnable()
    {
        //是否显示未读反馈数量的提示
        int unreadnum = EFGlobal.instance.GetUnreadReportNum();
        if (unreadnum == 0)
        {
            FeedBackNumObject.SetActive(false);
        }
        else
        {
            FeedBackNumObject.SetActive(true);
            FeedBackNum.text = unreadnum.ToString();
        }
    }

    //打开界面
    public void Display()
    {
        this.Open();
    }

    /// <summary>
    /// Destroying the object here is what makes instance build a new screen the next time.
    /// </summary>
    protected override void OnClose()
    {
        base.OnClose();
        Destroy(this.gameObject);
    }


    #endregion

    #region CLICK

    /// <summary>
    /// Swaps to the language panel and shows the back button. OnClickBack reverses the same four
    /// steps.
    /// </summary>
    private void OnClickLanguage()
    {
        normalPanel.SetActive(false);
        languagePanel.SetActive(true);
        btnBack.SetActive(true);
        lblTitle.text = COCLocalization.L.OM_CHOOSELANGUAGE;
    }

    private void OnClickBack()
    {
        normalPanel.SetActive(true);
        languagePanel.SetActive(false);
        btnBack.SetActive(false);
        lblTitle.text = COCLocalization.L.OM_OPTIONS;
    }

    private void OnClickClose()
    {
        Close();
    }

    private void OnClickHelp()
    {
    }

    private void OnClickAnnounce()
    {
        AnnounceLog.instance.Display();
    }

    /// <summary>
    /// Passing false makes this do nothing.
    /// </summary>
    public static void GameQuit(bool isQuit = true)
    {
        if (isQuit) Application.Quit();
    }

    private void OnClickModifyInfo()
    {
        switch (Config.Site)
        {
            case SiteId.ND91: break;
            case SiteId.QH360: break;
            default: break;
        }
    }

    /// <summary>
    /// Each toggle handler reads its checkbox state, writes the matching ConfigData field and saves
    /// at once.
    /// </summary>
    private void OnClickTime()
    {
        if (chkTime.isChecked)
        {
            lblTimeChecked.text = COCLocalization.L.OM_ON;
            XCSaveDataManager.instance.configData.timeFlag = 1;
        }
        else
        {
            lblTimeChecked.text = COCLocalization.L.OM_OFF;
            XCSaveDataManager.instance.configData.timeFlag = 0;
        }
        XCSaveDataManager.instance.SaveConfigData();
    }

    /// <summary>
    /// On writes 0.8 and off writes 0, the two values Start maps back to the checkbox state. The
    /// saved value is then passed to the music manager.
    /// </summary>
    private void OnClickSound()
    {
        if (chkSE.isChecked)
        {
            lblSoundChecked.text = COCLocalization.L.OM_ON;
            XCSaveDataManager.instance.configData.seVolume = 0.8f;
        }
        else
        {
            lblSoundChecked.text = COCLocalization.L.OM_OFF;
            XCSaveDataManager.instance.configData.seVolume = 0;
        }
        XCSaveDataManager.instance.SaveConfigData();
        XCMusicManager.instance.SetSEValume(XCSaveDataManager.instance.configData.seVolume);
    }

    private void OnClickMusic()
    {
        if (chkMusic.isChecked)
        {
            lblMusicChecked.text = COCLocalization.L.OM_ON;
            XCSaveDataManager.instance.configData.musicVolume = 0.8f;
        }
        else
        {
            lblMusicChecked.text = COCLocalization.L.OM_OFF;
            XCSaveDataManager.instance.configData.musicVolume = 0;
        }
        XCSaveDataManager.instance.SaveConfigData();
        XCMusicManager.instance.SetMusicValume(XCSaveDataManager.instance.configData.musicVolume);
    }

    /// <summary>
    /// The new flag is saved whatever the dialog answer is. Only a positive answer runs the reset
    /// in OnClickQualityHandle.
    /// </summary>
    private void OnClickQuality()
    {
        if (chkQuality.isChecked)
        {
            lblQualityChecked.text = COCLocalization.L.OM_QualityAuto;
            XCSaveDataManager.instance.configData.qualityFlag = 1;
        }
        else
        {
            lblQualityChecked.text = COCLocalization.L.OM_QualityLow;
            XCSaveDataManager.instance.configData.qualityFlag = 0;
        }
        XCSaveDataManager.instance.SaveConfigData();

        EFGlobal.instance.dialogUI.InitComplex(OnClickQualityHandle, COCLocalization.L.OM_Quality_MSG
            , COCLocalization.L.SBM_WARNING, COCLocalization.L.OM_Reset, COCLocalization.L.OM_Delay);
    }

    /// <summary>
    /// On confirmation: reloads avatar textures, resets the game, sends an EvtCmdCall when
    /// setData(false) succeeds, and creates an EvtEmpireTaskUpdate when EmpireTaskExtraData reports
    /// a needed sync.
    /// </summary>
    private void OnClickQualityHandle(bool ret)
    {
        if (ret)
        {
            ResourceManager.instance.LoadAvaterTexture();
            EFGlobal.ResetGame(true);

            EvtCmdCall cmd = new EvtCmdCall();
            if (cmd.setData(false)) WorseAgent.SendMessage(cmd);

            if (EmpireTaskExtraData.IsNeedSync)
            {
                new EmpireForce.EvtEmpireTaskUpdate();
            }
        }
    }

    private void OnClickChina()
    {
        this.SelectLanguage(ConfigData.Language.LANGUAGE_CHINA);
    }
    private void OnClickEnglish()
    {
        this.SelectLanguage(ConfigData.Language.LANGUAGE_ENGLISH);
    }
    private void OnClickHK()
    {
        this.SelectLanguage(ConfigData.Language.LANGUAGE_HONGKONG);
    }
    /// <summary>
    /// Holds the pending choice between SelectLanguage and the dialog callback. A second selection
    /// made before answering overwrites it.
    /// </summary>
    ConfigData.Language tmpLanguage;
    private void SelectLanguage(ConfigData.Language language)
    {
        // Ignore when same as current language
        if (language != XCSaveDataManager.instance.configData.language)
        {
            tmpLanguage = language;
            EFGlobal.instance.dialogUI.InitComplex(OnClickSelectLanguage,
                COCLocalization.L.WM_SELECTLANGUAE, COCLocalization.L.WM_CHANGELANGUAE);
        }
    }

    /// <summary>
    /// Switches localization before saving, then rewrites the title so it shows in the new
    /// language.
    /// </summary>
    void OnClickSelectLanguage(bool ret)
    {
        if (ret)
        {
            mLanguage = tmpLanguage;
            // LanguageName is indexed by the enum's integer value, like spriteName.
            COCLocalization.L.SetLanguage(ConfigData.LanguageName[(int)mLanguage]);
            XCSaveDataManager.instance.configData.language = mLanguage;
            XCSaveDataManager.instance.SaveConfigData();
            lblTitle.text = COCLocalization.L.OM_CHOOSELANGUAGE;
        }
    }

    //点击切换账号按钮
    private void OnClickLogOut()
    {
        SDKProxy.Exit();
    }

    /// <summary>
    /// Shared tail of the toggle handlers: sets the ON/OFF text, then saves configData immediately.
    /// </summary>
    private static void _SetLabelAndSave(UILabel label, bool on)
    {
        label.text = on ? COCLocalization.L.OM_ON : COCLocalization.L.OM_OFF;
        XCSaveDataManager.instance.SaveConfigData();
    }

    /// <summary>
    /// The weather effect is applied at once as well as saved.
    /// </summary>
    private void OnClickSnow()
    {
        var on = chkSnow.isChecked;
        XCSaveDataManager.instance.configData.snowFlag = on ? 1 : 0;
        XCGameManager.instance.SetSnowEffect(on);
        _SetLabelAndSave(lblSnowChecked, on);
    }

    private void OnClickRain()
    {
        var on = chkRain.isChecked;
        XCSaveDataManager.instance.configData.rainFlag = on ? 1 : 0;
        XCGameManager.instance.SetRainEffect(on);
        _SetLabelAndSave(lblRainChecked, on);
    }
    private void OnChangeAST(bool check)
    {
        XCSaveDataManager.instance.configData.taskAutoShowUpdate = check;
        _SetLabelAndSave(lblASTChecked, check);
    }

    private void OnClickLNBuild(bool check)
    {
        XCSaveDataManager.instance.configData.disableLocalNotificationBuild = !check;
        _SetLabelAndSave(lblLNBuildChecked, check);
    }

    private void OnClickLNTrain(bool check)
    {
        XCSaveDataManager.instance.configData.disableLocalNotificationTrain = !check;
        _SetLabelAndSave(lblLNTrainChecked, check);
    }

	private void OnClickASNS(bool check)
	{
		XCSaveDataManager.instance.configData.autoSelectNextSoldier = check;
		_SetLabelAndSave(lblASNSoldier, check);
	}

	/// <summary>
	/// After saving, in the build scene only, the hero of each rally point updates its equipment so
	/// the setting shows at once. In other scenes only the stored flag changes.
	/// </summary>
	private void OnClickHEE(bool check)
	{
		XCSaveDataManager.instance.configData.hideItemEnchanceEffect = check;
		_SetLabelAndSave(lblHideEE, check);
        XCBuildSceneManager bldSceneMng = EFCamera.instance.activeSceneManager as XCBuildSceneManager;
        if (bldSceneMng)
        {
            var lstRP = bldSceneMng.GetBuilding(EFObjectID.BID_RallyPoint);
            foreach (RallyPoint rp in lstRP)
            {
                Hero hero = rp.hero;
                // Rally points without a hero are skipped.
                if (hero)
                {
                    hero.UpdateEquipment();
                }
            }
        }
	}
    #endregion 
    #endregion
}
