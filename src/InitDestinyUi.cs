/*
 * Destiny panel setup. Awake applies the shared font to every child label, blanks and hides them,
 * and maps the star objects under mGroups by number. Among child clicks, only the close button is
 * handled.
 */
using System;
using UnityEngine;
using ObneTra;
using System.Collections.Generic;

public class InitDestinyUi : UiBase
{
    //六位天mm
    public UISprite mNpc1;
    public UISprite mNpc2;
    public UISprite mNpc3;
    public UISprite mNpc4;
    public UISprite mNpc5;
    public UISprite mNpc6;

    //七颗星星
    public GameObject mGroups;

    public GameObject mDestinyObj;
    public GameObject mEatObj;
	public UISprite mPickupBtn;
	public UILabel mGoldLabel;
	public UILabel mSilverLabel;
	public UILabel mIBTimeLabel;
    public UISprite mIBCallBtn;		//天注按钮

    private Dictionary<int, GameObject> mStars;

    private void Awake()
    {
        mFont = UIManager.Instance.MyFont;
        UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel item in labels)
        {
            item.font = mFont;
			item.text = string.Empty;
            item.enabled = false;
        }

        mStars = new Dictionary<int, GameObject>();
        UISprite[] sprs = mGroups.GetComponentsInChildren<UISprite>();
        foreach (UISprite item in sprs)
        {
            // A sprite whose parent is named star3 stores that parent under key 3. Several sprites
            // under one parent write the same key, and a name that leaves non-digits once star is
            // removed makes int.Parse throw.
            int index = int.Parse(item.transform.parent.name.Replace("star", string.Empty));
            mStars[index] = item.transform.parent.gameObject;
        }
    }

    void Start()
    {
    }

    void Update()
    {
    }

    private void OnGetChildrenMessage(GameObject obj)
    {
        if (obj == null)
            return;
        switch (obj.name)
        {
            case "closeBtn":
                UIManager.Instance.CloseUi(name);
                break;
        }
    }
}
