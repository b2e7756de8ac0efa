/*
 * Holds only public references to one target entry's texts, award icons, button, title, corner
 * mark and clip objects.
 */
using UnityEngine;

public class MobTargetSystemCompment : MonoBehaviour 
{
	public GameObject mTexts;	
	public GameObject mAwards;
	public GameObject mBtn;
	
	//奖励物品分别对应图标
	public GameObject mIcon1;
	public GameObject mIcon2;
	public GameObject mIcon3;
	
	//目标的标题
	public UILabel mTitle;

	//条目左上角的标记
	public UISprite mMark;

	public GameObject mTarget;

	public GameObject mClip;
}
