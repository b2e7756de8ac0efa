/*
 * Draws the chat input line with Unity's immediate-mode GUI and sends it through ChatMessage when
 * Enter is pressed. Start sets up the shared chat layout and text colour for 3D or 2D mode, and
 * OnGUI keeps ChatMessage.m_szInputText in step with the field.
 */
using UnityEngine;
using ObneTra;

public class NGUIChatInput : MonoBehaviour 
{


    public string szPlayerName;

    public float fPosX = 59.0f;
    public float fPosY = 698.0f;

    private GUIStyle inputStyle;

    void Start()
    {
        inputStyle = new GUIStyle();
        if (GameClient.Instance.isGame3D)
        {
            ChatMessage.Instance.Init(gameObject, new Rect(-145, 115, 270, 260));
            inputStyle.normal.textColor = Color.white;
        }
        else
        {
            ChatMessage.Instance.Init(gameObject, new Rect(-165, 65, 270, 120));
            inputStyle.normal.textColor = Color.green;
            // In 2D mode the layout rect is smaller and the input line moves to y 633.
            fPosY = 633.0f;
        }
    }

    void OnGUI()
    {
        // Nothing is drawn while the UI camera clears to a solid colour.
        if (UIManager.Instance.UICamera.clearFlags == CameraClearFlags.SolidColor)
        {
            return;
        }

        if (Event.current.type == EventType.keyDown)
        {
            // Enter sends only when some text has been typed.
            if (Event.current.character.ToString() == "\n" && ChatMessage.Instance.m_szInputText.Length > 0)
            {
                ChatMessage.Instance.HitEnter();
            }
        }

        GUI.SetNextControlName("chat");
        ChatMessage.Instance.m_szInputText = GUI.TextField(new Rect(fPosX, fPosY, 263, 18), ChatMessage.Instance.m_szInputText, inputStyle);

        // m_bSceneWhirl is switched off while the field has focus and back on otherwise, and this
        // is updated on every GUI pass.
        if (GUI.GetNameOfFocusedControl() == "chat")
        {
            UIManager.Instance.m_bSceneWhirl = false;
        }
        else
        {
            UIManager.Instance.m_bSceneWhirl = true;
        }
    }
}
