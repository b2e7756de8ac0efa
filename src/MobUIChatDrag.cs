/*
 * Forwards vertical drags on this object to the chat layout's scroll, and sets UIManager's
 * m_bSceneWhirl false while pressed and true again on release.
 */
using UnityEngine;

public class MobUIChatDrag : MonoBehaviour {

	// Use this for initialization	
	void Awake () {
		BoxCollider a = gameObject.GetComponent<BoxCollider>();
		a.center = new Vector3(0,0,-1);
	}
	
	void OnDrag(Vector2 delta) {
		float val = delta.y;
		// Clamped to -1..1, so a drag of delta.y 7.5 scrolls the same as 1.
		if (val > 1.0f) {
			val = 1.0f;
		}
		else if (val < -1.0f) {
			val = -1.0f;
		}
		if (val != 0) {
			ObneTra.MobChatManager.Instance.mChatUiChatLayout.OnLayoutScroll(val);
		}
	}
	void OnPress(bool isDown) {
		if (isDown) {
			ObneTra.UIManager.Instance.m_bSceneWhirl = false;
		}
		else {
			ObneTra.UIManager.Instance.m_bSceneWhirl = true;
		}
	}
}
