/*
 * Holds references to one daily activity row's labels, buttons and image.
 */
using ObneTra;
using UnityEngine;

public class MobDailyActionElement : MonoBehaviour
{
    public UILabel mNameLabel;
    public UILabel mDescLabel;
    public GameObject mBtns;
    public UILabel mBtnName;
    public UISprite mImg;
}
