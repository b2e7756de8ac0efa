/*
 * Runs a practice panel. OpenWindow clears the accumulated experience and replays the cached
 * PracticeInfo through OnPraticeInfo. That call stores the remaining time and buy counts, updates
 * the labels and asks for the gold cost of buying practice. DisplayCostGoldMoney then shows
 * mBuyPracticeCost and mBuyExpNumber, which are set from outside this class. FixedUpdate counts
 * the remaining time down once per second. AddExp adds experience to the running total.
 */
using UnityEngine;
using ObneTra;

public class MobXiuXingUI : UiBase 
{
	public UILabel labelCost;
	public UILabel labelExp;
	public UILabel labelCount;
	public GameObject mNoticeTween;
	
	private int leftcnt;
	private int lefttm;
	private float deltatm;

	public int mExpNumber = 0;
	public int mBuyPracticeCost = 0;
	public int mBuyExpNumber = 0;
	private int mBuyTimeLeft = 0;
	private int mBuyTimeTotal = 0;
	public bool mNeedNotice;
    void Awake()
    {
        // Every child label gets the UIManager font.
        mFont = ObneTra.UIManager.Instance.MyFont;
        UILabel[] tmpTexts = base.gameObject.GetComponentsInChildren<UILabel>();
        foreach (UILabel aLabel in tmpTexts)
        {
            aLabel.font = mFont;
        }
    }

	void Start () 
	{
	}

	public override void OpenWindow()
	{
		mExpNumber = 0;
		base.OpenWindow();
		mNoticeTween.SetActiveRecursively(false);
		// The notice tween plays on the next cost display after opening, as long as uses remain.
		mNeedNotice = true;
		if (GameClient.Instance.mPracticeInfo != null)
		{
			OnPraticeInfo(GameClient.Instance.mPracticeInfo);
		}
	}

	public void OnPraticeInfo(PracticeInfo info)
	{
		// Experience adds up across calls and is reset only in OpenWindow.
		mExpNumber += info.mExp;
		lefttm = info.mTimeLeft;
		mBuyTimeLeft = info.mBuyNumLeft;
		mBuyTimeTotal = info.mBuyNumTotal;
		labelCount.text = "[e5f3f2]打坐剩余时间:[-]" + UIManager.Instance.GetCountDownTime(info.mTimeLeft, false);
		labelExp.text = "[e5f3f2]获得经验:[-][ffd130]" + mExpNumber.ToString();
		leftcnt = info.mBuyNumLeft;
		GameClient.Instance.getUseGoldMoneyInfo(UseGoldMoneyTarget.UGMT_BuyPractice,0,0);
	}

	public void DisplayCostGoldMoney()
	{
		if (mBuyTimeLeft > 0)
		{
			labelCost.text = "[e5f3f2]消耗[-][ff7f32]"+mBuyPracticeCost.ToString()+"元宝[-][e5f3f2]获得[-][ffd130]"+mBuyExpNumber.ToString()+"[e5f3f2]经验\n剩余加速次数:[-][ffd130]"+mBuyTimeLeft.ToString()+"/"+mBuyTimeTotal.ToString();
			if (mNeedNotice)
			{
				mNoticeTween.SetActiveRecursively(true);
				TweenPosition tp = mNoticeTween.GetComponent<TweenPosition>();
				tp.Play(true);
			}
		}
		else
		{
			labelCost.text = "[e5f3f2]今天加速次数已用尽";
		}
	}

	void FixedUpdate()
	{
		deltatm += Time.deltaTime;
		// Subtracting one second, rather than zeroing, keeps the fractional remainder so the
		// countdown does not fall behind.
		if(deltatm > 1.0f&& lefttm >0 )
		{
			lefttm--;
			deltatm -= 1.0f;
			labelCount.text = "[e5f3f2]打坐剩余时间:[-]" + UIManager.Instance.GetCountDownTime(lefttm, false);
		}
	}

	public void AddExp(int val)
    {
		mExpNumber += val;
		labelExp.text = "[e5f3f2]获得经验:[-][ffd130]" + mExpNumber.ToString();
    }

	void OnGetChildrenMessage(GameObject obj)
	{
		switch (obj.name)
		{
		case "btnspeed":
			// A speed-up is requested only while the remaining buy count from the last
			// PracticeInfo is positive.
			if (leftcnt <= 0)
			{
				MessageBoxManager.Instance.MessageLabel("没有剩余加速次数了！");
				return ;
			}
			GameClient.Instance.useGoldMoney(UseGoldMoneyTarget.UGMT_BuyPractice,0,0);
			break;
		case "close":
			UIManager.Instance.CloseUi(name);
			break;
		default:
			break;
		}
	}
}
