// Stand-in for NGUI's UISprite (2.0.x): holds its atlas and sprite name.
using UnityEngine;

public class UISprite : UIWidget
{
    private UIAtlas mAtlas;
    private string mSpriteName = "";

    public UIAtlas atlas
    {
        get { return mAtlas; }
        set { mAtlas = value; }
    }

    public string spriteName
    {
        get { return mSpriteName; }
        set { mSpriteName = value; }
    }
}
