using ObneTra;

/// <summary>
/// Base of the main HUD (window UIManager.MAINUI_NAME), through which the game client and the
/// dungeon reach the HUD without knowing its class.
/// </summary>
public class MainUIBase : UiBase
{
    /// <summary>
    /// The task list changed: the HUD redraws its task tracker.
    /// </summary>
    public virtual void TaskInfoChanged()
    {
    }

    /// <summary>
    /// Sets the mark sprite of the one-key task button.
    /// </summary>
    public virtual void ChangeOneKeyMark(string markname)
    {
    }

    public virtual void HideLeftBtns(bool bHide)
    {
    }

    /// <summary>
    /// Inside a dungeon the HUD shows its exit button.
    /// </summary>
    public virtual void ActiveExitDungeonBtn(bool bActive)
    {
    }

    /// <summary>
    /// A guide step starts: the HUD folds its button groups.
    /// </summary>
    public virtual void BeginGuid()
    {
    }

    public virtual void PlayerPropChanged(ModifiedAttributeType stype, string newval, bool bAdd)
    {
    }
}
