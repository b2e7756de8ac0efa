/*
 * Text-input dialog driven by MessageBoxManager.Instance.mInfo. Opening copies the captions,
 * title, prompt and length limit from it. Either button writes the edited text back into
 * mInfo.text, invokes mInfo.callback with true for ok or false for cancel, then closes the window.
 */
using UnityEngine;
using ObneTra;

public class MobTongUIAlterAnnounce : UiBase {
	
	public UILabel lblEdit;
	public UILabel lblTitle;
	public MobUIClickButton btnOk;
	public MobUIClickButton btnCancel;
	public UILabel lblDesc;
	
	void Awake()
	{
		UILabel[] labels = gameObject.GetComponentsInChildren<UILabel>();
		foreach(UILabel label in labels)
		{
			label.font = UIManager.Instance.MyFont;
		}
	}
	
	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public override void OpenWindow()
	{
		base.OpenWindow();
		btnOk.transform.parent.GetComponentInChildren<UILabel>().text = MessageBoxManager.Instance.mInfo.btnText;
		btnCancel.transform.parent.GetComponentInChildren<UILabel>().text = MessageBoxManager.Instance.mInfo.anotherBtnText;
		lblTitle.text = MessageBoxManager.Instance.mInfo.text;
		
		lblDesc.text = MessageBoxManager.Instance.mInfo.prompt;
		// The length limit applies only when the edit label has a KeyboardInputLabel.
		KeyboardInputLabel kil = lblEdit.GetComponent<KeyboardInputLabel>();
		if(kil != null)
		{
			kil.mMaxLength = MessageBoxManager.Instance.mInfo.maxTextLen;
		}
	}
	
	void OnGetChildrenMessage(GameObject obj)
	{
		switch(obj.name)
		{
		case "ok":
			// The text is stored before the callback runs so that the callback can read it from
			// mInfo.
			MessageBoxManager.Instance.mInfo.text = lblEdit.text;
			MessageBoxManager.Instance.mInfo.callback(true, false);
			UIManager.Instance.CloseUi(this.gameObject.name);
			break; 
		case "cancel":
			MessageBoxManager.Instance.mInfo.text = lblEdit.text;
			MessageBoxManager.Instance.mInfo.callback(false, false);
			UIManager.Instance.CloseUi(this.gameObject.name);
			break; 
		}
	}
}
