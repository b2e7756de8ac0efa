/*
 * Holds inspector-set sprite and label references for a stone equipment panel, with no logic.
 */
using UnityEngine;

public class MobStoneEquip : MonoBehaviour
{
	public UISprite[] mPics;

	public UISprite[] mOutlines;

	public UILabel[] mItemNames;

	public UISprite[] mColors;

	public UILabel mPlayerName;

	public UISprite mPlayerImg;

	public UILabel mStoneEffectLabel;

	public UISprite mAttri;
}
