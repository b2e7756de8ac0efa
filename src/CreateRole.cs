/*
 * Drives the character-creation screen: the player picks a job and a gender, gets or types a name,
 * and submits it to the game client. A job click plays a camera animation named from the previous
 * and new job ids. aniEnd, called with an animation type, reveals the gender, input and remaining
 * job buttons once the clip for the current job ends. cursel, presel and selgender are shared by
 * the click handler, aniEnd and OnPressStartBtn. Update counts down a fixed number of frames
 * before setting the loading flag, and turns the on-screen keyboard's result into a filtered,
 * truncated name.
 */
using UnityEngine;
using System.Collections.Generic;

public class CreateRole : UiBase
{
    public GameObject objectCamera;
    public GameObject grouptweener;
    public GameObject groupRole;
    public GameObject groupRoleBtns;
    public GameObject groupInput;

    public UILabel selgenderLabel;
    public UILabel jobDesc;
    public UILabel playerName;

    public UISprite m_boy;
    public UISprite m_girl;

    /// <summary>
    /// Job id of the current selection, taken from the leading digit of a job button's name; 2, 3
    /// and 4 are the ids that have descriptions.
    /// </summary>
    private int cursel;
    /// <summary>
    /// Job id whose camera pose is on screen; 0 means no job has been picked yet, so the first pick
    /// plays the single-job clip instead of a transition.
    /// </summary>
    private int presel;
    /// <summary>
    /// 0 selects the boy sprite and 1 the girl sprite; every job pick resets it to 0.
    /// </summary>
    private int selgender = 0;

    private bool bShowPro = true;
    /// <summary>
    /// Name limit in UTF-8 bytes, used both when truncating keyboard input and when validating
    /// before submit.
    /// </summary>
    private int mMaxLength = 18;

    private Dictionary<int, string> mJobDescDict = new Dictionary<int, string>();
    /// <summary>
    /// Frames left before the loading flag is set; -1 means the countdown is not running.
    /// </summary>
    private int nDestoryCounter = -1;
    /// <summary>
    /// Stops Update from reading a finished keyboard's text more than once; reset each time a new
    /// keyboard opens.
    /// </summary>
    private bool isClickDone = false;

    static Dictionary<string, int> bk;

    TouchScreenKeyboard keyboard = null;

    void Awake()
    {
        mFont = ObneTra.UIManager.Instance.MyFont;
        jobDesc.font = mFont;
        playerName.font = mFont;
        // Enables every job button under groupRoleBtns so the first job can be picked.
        MobUIClickButton[] ccs = groupRoleBtns.GetComponentsInChildren<MobUIClickButton>();
        foreach (MobUIClickButton cc in ccs)
        {
            cc.clickEnabled = true;
        }
    }

    // Use this for initialization
    void Start()
    {
		mJobDescDict[2] = "无金不破，金属性近程物理职业，任何战斗中无往而不利的杀器，拥有高攻击和不俗的闪避能力。";
		mJobDescDict[3] = "黑夜的代言人，冰属性远程物理职业，执迷于暗器之道，爆发力强，善于攻击敌人后方。";
		mJobDescDict[4] = "火神祝融的后人，火属性远程法系职业，擅长各种火系仙术，法术伤害能力令人惊叹。";

        // Keeps the name label's colour but sets its alpha to 0, hiding the text.
        playerName.color = new Color(playerName.color.r, playerName.color.g, playerName.color.b, 0);
        OnRandomName();

        // Update decrements this once per frame; starting at 40 it reaches -1 on the 41st Update,
        // which is when the loading flag is set.
        nDestoryCounter = 40;
    }

    /// <summary>
    /// 1 closes and destroys this window and unloads its bundle at "ui/" plus the object name plus
    /// ".unity3D". 0 is a general failure, 2 a duplicate name and 3 an illegal name. Any other
    /// value is ignored.
    /// </summary>
    public void OnCreateResult(int result)
    {
        switch (result)
        {
            case 1:            
                // Re-enables the UI camera before the window is torn down.
                ObneTra.UIManager.Instance.UICamera.enabled = true;
                ObneTra.UIManager.Instance.CloseUi(this.name);
                UnityEngine.GameObject.Destroy(this.gameObject);
                ObneTra.DownloadManager.Instance.UnloadRes("ui/" + this.name + ".unity3D");
                break;
            case 0:
                ObneTra.MessageBoxManager.Instance.MessageLabel("创建角色失败！");
                break;
            case 2:
                ObneTra.MessageBoxManager.Instance.MessageLabel("名字重复，创建角色失败！");
                break;
            case 3:
                ObneTra.MessageBoxManager.Instance.MessageLabel("名字非法，创建角色失败！");
                break;
        }
    }

    /************************************************************************/
    /* UI事件相应
    /************************************************************************/
    void OnGetChildrenMessage(GameObject obj)
    {
        bool bAni = false;
        int speed = 0;
        switch (obj.name)
        {
            case "2pojin":
            case "3anyu":
            case "4fantian":
                // Job button names start with the job id, so "3anyu" gives 3.
                cursel = int.Parse(obj.name.Substring(0, 1));
                bAni = true;

                selgender = 0;
                m_girl.gameObject.GetComponent<MobUIClickButton>().SetSelColor(false);
                m_boy.gameObject.GetComponent<MobUIClickButton>().SetSelColor(true);
                // A job pick always resets to boy and plays the gender animation backwards, even
                // if boy was already chosen.
                speed = -1;
                break;
            case "boy":
                // Only a real change of gender triggers the animation; picking the same gender
                // again just repaints the button colours.
                if (selgender != 0)
                {
                    selgender = 0;                    
                    speed = -1;
                }
                m_girl.gameObject.GetComponent<MobUIClickButton>().SetSelColor(false);
                m_boy.gameObject.GetComponent<MobUIClickButton>().SetSelColor(true);

                break;
            case "girl":
                if (selgender != 1)
                {
                    selgender = 1;
                    speed = 1;
                }

                m_girl.gameObject.GetComponent<MobUIClickButton>().SetSelColor(true);
                m_boy.gameObject.GetComponent<MobUIClickButton>().SetSelColor(false);
                break;
            case "login":
                OnPressStartBtn();
                break;
            case "random":
                OnRandomName();
                break;
            case "input":
                {
                    // Deactivates any keyboard still open before opening a new one, so Update
                    // reads only one keyboard result.
                    if (keyboard != null)
                        keyboard.active = false;
                    keyboard = TouchScreenKeyboard.Open("", TouchScreenKeyboardType.Default);
                    isClickDone = false;
                }
                break;
            default:
                break;
        }

        if (bAni)
        {
            // With a previous job, plays the transition clip named "ani" plus both ids (presel 2
            // and cursel 4 give "ani24"). It also retracts the detail group and the job buttons
            // and disables their clicks until aniEnd restores them.
            if (presel > 0)
            {
                string ani = "ani" + presel + cursel;
                objectCamera.animation.Play(ani);
                UITweener[] tweeners = grouptweener.GetComponentsInChildren<UITweener>();
                foreach (UITweener tweener in tweeners)
                {
                    tweener.Play(false);
                    MobUIClickButton button = tweener.gameObject.GetComponent<MobUIClickButton>();
                    if (button != null)
                    {
                        button.clickEnabledNoColorChange = false;
                    }
                }

                UITweener[] tweeners1 = groupRoleBtns.GetComponentsInChildren<UITweener>();
                foreach (UITweener tweener in tweeners1)
                {
                    tweener.Play(false);
                    MobUIClickButton button = tweener.gameObject.GetComponent<MobUIClickButton>();
                    if (button != null)
                    {
                        button.clickEnabledNoColorChange = false;
                    }
                }
            }
            else
            {
                // First pick: hides the gender label, plays "ani" plus the job id (e.g. "ani3") at
                // normal speed and records the job in presel at once, so the next pick uses a
                // two-id transition.
                selgenderLabel.enabled = false;
                string ani = "ani" + cursel;
                objectCamera.animation[ani].speed = 1;
                objectCamera.animation.Play(ani);
                presel = cursel;
                UITweener[] tweeners1 = groupRoleBtns.GetComponentsInChildren<UITweener>();
                foreach (UITweener tweener in tweeners1)
                {
                    tweener.Play(false);
                    MobUIClickButton button = tweener.gameObject.GetComponent<MobUIClickButton>();
                    if (button != null)
                    {
                        button.clickEnabledNoColorChange = false;
                    }
                }
            }
        }

        if (speed != 0)
        {
            // Speed -1 plays "anirole" from its end back to its start (boy); speed 1 plays it from
            // the start (girl).
            this.gameObject.animation["anirole"].speed = speed;
            if (speed < 0)
            {
                this.gameObject.animation["anirole"].normalizedTime = 1;
            }
            else
            {
                this.gameObject.animation["anirole"].normalizedTime = 0;
            }
            this.gameObject.animation.Play("anirole");

            // The selected gender's button gets false and the other gets true, the same rule
            // aniEnd applies.
            m_boy.gameObject.GetComponent<MobUIClickButton>().clickEnabledNoColorChange = (selgender == 0 ? false : true);
            m_girl.gameObject.GetComponent<MobUIClickButton>().clickEnabledNoColorChange = (selgender == 0 ? true : false);
        }
    }

    void OnPressStartBtn()
    {
        // The emptiness test runs on the raw label text, before line breaks are trimmed.
        if (playerName.text == string.Empty)
        {
            ObneTra.MessageBoxManager.Instance.MessageLabel("名字不能为空！");
        }
        else
        {
            string name = playerName.text;
            // Strips carriage returns and line feeds from both ends only.
            name = name.Trim("\r\n".ToCharArray());

            byte[] bytes = System.Text.Encoding.UTF8.GetBytes(name);
            // Counts UTF-8 bytes, not characters: six CJK characters at 3 bytes each make 18 and
            // pass, while seven make 21 and are rejected.
            if (bytes.Length > mMaxLength)
            {
                ObneTra.MessageBoxManager.Instance.MessageLabel("名字太长了！");
            }
            else
            {
                // cursel is cast straight to the job enum and the gender to a byte; the outcome
                // comes back through OnCreateResult.
                ObneTra.GameClient.Instance.StartCreateRole(name, (ObneTra.RoleJob)cursel, (byte)selgender);

                if (keyboard != null)
                    keyboard.text = "";
            }
        }
    }

    void OnAniGender(int gender)
    {
        // Gives depth 1 to the sprite for the given gender (0 is boy, any other value girl) so
        // that sprite draws above the other.
        if (gender == 0)
        {
            m_boy.depth = 1;
            m_girl.depth = 0;
        }
        else
        {
            m_boy.depth = 0;
            m_girl.depth = 1;
        }
    }

    void OnRandomName()
    {
        playerName.text = ObneTra.NameTable.Instance.randomName();
    }

    void DisplayJobDesc()
    {
        // Looks the description up by cursel, so cursel must be 2, 3 or 4, the only keys filled in
        // Start.
        jobDesc.text = mJobDescDict[cursel];
    }

    void Update()
    {
        if (nDestoryCounter >= 0)
        {
            --nDestoryCounter;
            if (nDestoryCounter < 0)
            {
                ObneTra.DownloadManager.Instance.m_bLoadingGameResOK = true;
                GameObject obj = GameObject.Find("MobStartGame");
                if (obj != null)
                    Destroy(obj);
            }
        }
        
        if (keyboard != null && keyboard.done && !isClickDone)
        {
            isClickDone = true;

            keyboard.active = false;
            string text = keyboard.text;
            string str = "";
            // Keeps only characters for which the font lookup returns a font, so characters the
            // font cannot draw are dropped.
            foreach (char c in text)
            {
                int nTablePos = 0;
                UIFont myFont = mFont.getUIFontByChar(c, out nTablePos);
                if ((bool)myFont)
                {
                    str += c;
                }
            }

            int length = 0, position = 0;
            // Truncates to mMaxLength estimated bytes, counting a character above 128 as three and
            // any other as one. For "ab" followed by six CJK characters the running totals are 1,
            // 2, 5, 8, 11, 14, 17, 20. At 20 the last character is backed out, leaving "ab" plus
            // five characters (17 units).
            foreach (char c in str)
            {
                if (c > 128)
                    length += 3;
                else
                    length++;

                position++;
                if (length > mMaxLength)
                {
                    position--;
                    break;
                }
                else if (length == mMaxLength)
                {
                    // An exact fit keeps the current character and stops.
                    break;
                }
            }

            str = str.Substring(0, position);

            playerName.text = str;
            // Dropping the reference stops Update from reading this keyboard again.
            keyboard = null;
        }
    }

    private void aniEnd(int type)
    {
        // A type equal to the negative of presel moves presel to cursel; a type equal to the
        // current job id reveals that job's details and buttons.
        if (type == -presel)
        {
            presel = cursel;
        }
        else if (type == cursel)
        {
            // Enables every click button under groupInput.
            MobUIClickButton[] ccs = groupInput.GetComponentsInChildren<MobUIClickButton>();
            foreach (MobUIClickButton cc in ccs)
            {
                cc.clickEnabled = true;
            }

            UITweener[] tweeners = grouptweener.GetComponentsInChildren<UITweener>();
            foreach (UITweener tweener in tweeners)
            {
                MobUIClickButton cc = tweener.gameObject.GetComponent<MobUIClickButton>();
                if (cc != null)
                {
                    cc.clickEnabledNoColorChange = true;
                }
                tweener.Play(true);
            }
            m_boy.gameObject.GetComponent<MobUIClickButton>().clickEnabledNoColorChange = (selgender == 0 ? false : true);
            m_girl.gameObject.GetComponent<MobUIClickButton>().clickEnabledNoColorChange = (selgender == 0 ? true : false);
            // Gender sprites are named job id plus gender digit, so job 3 uses "30" for boy and
            // "31" for girl.
            m_boy.spriteName = cursel + "0";
            m_boy.MakePixelPerfect();
            m_girl.spriteName = cursel + "1";
            m_girl.MakePixelPerfect();

            int index = 0;

            DisplayJobDesc();

            groupRoleBtns.transform.localScale = new Vector3(1.0f, 1.0f, 1.0f);
            playerName.enabled = true;

            // The current job's button is disabled and stays in place. Each other job button is
            // tweened in, given a "btn" sprite named from its leading digit, and placed in a
            // bottom corner.
            for (int i = 0; i < groupRoleBtns.transform.childCount; ++i)
            {
                Transform tran = groupRoleBtns.transform.GetChild(i);
                if (tran.name.StartsWith(cursel.ToString()))
                {
                    tran.gameObject.GetComponent<MobUIClickButton>().clickEnabledNoColorChange = false;
                }
                else
                {
                    tran.gameObject.GetComponent<MobUIClickButton>().clickEnabledNoColorChange = true;
                    tran.GetComponent<UITweener>().Play(true);

                    MobUIClickButton cc = tran.GetComponent<MobUIClickButton>();
                    if (cc != null)
                    {
                        cc.clickEnabledNoColorChange = true;
                    }

                    string strPicture = "btn" + tran.name.Substring(0, 1);
                    float fParentScale = tran.parent.localScale.x;

                    UISprite temp = tran.gameObject.GetComponent<UISprite>();
                    
                    // index counts only the buttons that are not selected, so the first goes
                    // bottom-left with sprite suffix "-1" and the second bottom-right with suffix
                    // "1".
                    if (index % 2 == 0)
                    {
                        strPicture += "-1";
                        temp.spriteName = strPicture;
                        temp.MakePixelPerfect();
                        // Insets the button by half its scaled size from the screen edge. With
                        // screenWidth 960, screenHeight 640, scale 100 and parent scale 1, x is
                        // -430 and y is -270; the right-hand branch gives x 430.
                        tran.localPosition = new Vector3((-ObneTra.Global.screenWidth + tran.localScale.x * fParentScale) / 2, (tran.localScale.y * fParentScale - ObneTra.Global.screenHeight) / 2, tran.localPosition.z);
                    }
                    else
                    {
                        strPicture += "1";
                        temp.spriteName = strPicture;
                        temp.MakePixelPerfect();
                        tran.localPosition = new Vector3((ObneTra.Global.screenWidth - tran.localScale.x * fParentScale) / 2, (tran.localScale.y * fParentScale - ObneTra.Global.screenHeight) / 2, tran.localPosition.z);
                    }
                    ++index;
                }
            }
        }
    }
}
