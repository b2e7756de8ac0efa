/*
 * Runs the character creation screen. The player picks a job and gender through child buttons,
 * types or rolls a name in an immediate-mode text field, and submits it to GameClient. Child
 * buttons report to OnGetChildrenMessage, which updates the selected job, gender or name and then
 * redraws every button sprite through UpdateSprite. The server's answer arrives in OnCreateResult,
 * which either closes the screen or shows a message box that Update hides after two seconds.
 */
using System;
using System.Text;
using UnityEngine;
using ObneTra;

public class CreateRoleUI : UiBase
{
    public Vector2 inputBoxPosition;
    public Vector2 inputBoxSize;

    public UISprite[] jobSprites;
    public UISprite[] femaleSprites;
    public UISprite[] maleSprites;

    public UISprite messageBoxBG;
    public UILabel messageBoxText;

    public int inputSize;

    private String mRoleName;
    private int mCurJob;
    private int mCurGender;
    private int mMaxLength;
    private float mShowTime;
    private bool mShow;

    private GUIStyle mInputStyle;

    private void OnGUI()
    {
        // The field is drawn on every GUI pass and its return value replaces mRoleName, so a name
        // set by the dice button also shows up here. mMaxLength caps the typed characters here,
        // not bytes.
        mRoleName = GUI.TextField(new Rect(inputBoxPosition.x, inputBoxPosition.y, inputBoxSize.x, inputBoxSize.y), mRoleName, mMaxLength, mInputStyle);
    }

	void Start () 
    {
        mRoleName = String.Empty;
        // Job ids start at 1. Gender 1 is set by the female buttons and 0 by the male buttons.
        mCurJob = 1;
        mCurGender = 1;
        // The same 12 serves as the character limit of the text field and as the UTF-8 byte limit
        // checked on submit.
        mMaxLength = 12;
        mShowTime = 0;
        mShow = false;

        messageBoxText.font = UIManager.Instance.MyFont;
        messageBoxText.enabled = false;
        messageBoxBG.enabled = false;

        mInputStyle = new GUIStyle();
        mInputStyle.normal.textColor = Color.white;
        mInputStyle.fontSize = inputSize;

        UpdateSprite();
	}

    void UpdateSprite()
    {
        // Sprite index i stands for job id i + 1. The chosen job shows its "_normal" image and
        // every other job shows its "_down" image.
        for (int i = 0; i < jobSprites.Length; ++i)
        {
            int id = i + 1;
            if (id == mCurJob)
            {
                jobSprites[i].spriteName = "job" + id.ToString() + "_normal";
            }
            else
            {
                jobSprites[i].spriteName = "job" + id.ToString() + "_down";
            }
        }

        // Only the gender button under the chosen job that matches mCurGender is shown as normal.
        // With job 2 and gender 0, maleSprites[1] is normal and every female button is down.
        for (int i = 0; i < femaleSprites.Length; ++i )
        {
            int id = i + 1;
            if (id == mCurJob && mCurGender == 1)
            {
                femaleSprites[i].spriteName = "btn_female_normal";
            }
            else
            {
                femaleSprites[i].spriteName = "btn_female_down";
            }
        }

        for (int i = 0; i < maleSprites.Length; ++i)
        {
            int id = i + 1;
            if (id == mCurJob && mCurGender == 0)
            {
                maleSprites[i].spriteName = "btn_male_normal";
            }
            else
            {
                maleSprites[i].spriteName = "btn_male_down";
            }
        }
    }

    public void Update()
    {
        if (mShow)
        {
            mShowTime -= Time.deltaTime;
            // The countdown set by ShowMessageBox runs down by frame time, and once it falls below
            // zero both parts of the box are hidden.
            if (mShowTime < 0)
            {
                messageBoxText.enabled = false;
                messageBoxBG.enabled = false;
                mShow = false;
            }
        }
    }

    public void ShowMessageBox(string str)
    {
        mShow = true;
        messageBoxText.enabled = true;
        messageBoxBG.enabled = true;
        // Each call restarts the full two seconds, so a new message replaces the old one with
        // fresh time.
        mShowTime = 2.0f;
        messageBoxText.text = str;
    }

    public void OnCreateResult(int result)
    {
        // Result codes other than 0, 1, 2 and 3 show nothing.
        switch (result)
        {
            // 创建成功
            case 1:
                {
                    // The UI camera is re-enabled before this screen is closed and destroyed.
                    UIManager.Instance.UICamera.enabled = true;
                    UIManager.Instance.CloseUi("CreateRoleUI");
                    GameObject.Destroy(this.gameObject);
                    break;
                }
            
            // 创建失败
            case 0:
                {
                    ShowMessageBox("创建角色失败！");
                    break;
                }

            // 名字重复
            case 2:
                {
                    ShowMessageBox("名字重复，创建角色失败！");
                    break;
                }

            // 名字非法
            case 3:
                {
                    ShowMessageBox("名字非法，创建角色失败！");
                    break;
                }
        }
    }

    void OnGetChildrenMessage(GameObject obj)
    {
        string objName = obj.name;
        if (objName.StartsWith("femaleBtn"))
        {
            // The job id is the text after the prefix, so "femaleBtn3" selects job 3 as female.
            // int.Parse throws if the suffix is not a number.
            int job = int.Parse(objName.Substring("femaleBtn".Length));
            mCurJob = job;
            mCurGender = 1;
        }
        else if (objName.StartsWith("maleBtn"))
        {
            int job = int.Parse(objName.Substring("maleBtn".Length));
            mCurJob = job;
            mCurGender = 0;
        }
        else if (objName == "diceBtn")
        {           
            mRoleName = NameTable.Instance.randomName();
            Global.DebugLog(mRoleName);
        }
        else if (objName == "createBtn")
        {
            // The empty check runs before trimming; only the byte check below sees the trimmed
            // name.
            if (mRoleName == String.Empty)
            {
                ShowMessageBox("名字不能为空！");
            }
            else
            {
                char[] trimchars = new char[] { '\r', '\n' };
                mRoleName = mRoleName.Trim(trimchars);

                // Length is checked in UTF-8 bytes: four Chinese characters take 12 bytes and
                // pass, while five take 15 bytes and are rejected.
                byte[] bytes = Encoding.UTF8.GetBytes(mRoleName);
                if (bytes.Length > mMaxLength)
                {
                    ShowMessageBox("名字太长了！");
                }
                else
                {
                    // The job is cast to RoleJob and the gender to a byte for the request. The
                    // name is cleared right after sending, before any result arrives.
                    GameClient.Instance.StartCreateRole(mRoleName, (RoleJob)mCurJob, (byte)mCurGender);
                    mRoleName = String.Empty;
                }
            }
        }

        // This runs after every child message, so the sprites follow the selection even after dice
        // or create presses.
        UpdateSprite();
    }
}
