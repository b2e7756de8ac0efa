/*
 * Deactivates the child Xffect component on Awake and resets it each time the window opens.
 */
using UnityEngine;

public class MobLevelUpUI : UiBase
{
    public XffectComponent mXComponent;
    
    void Awake()
    {
        mXComponent = gameObject.GetComponentInChildren<XffectComponent>();
        mXComponent.DeActive();
    }
    public override void OpenWindow()
    {
        base.OpenWindow();
        mXComponent.Reset();
    }
}
