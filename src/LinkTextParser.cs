using UnityEngine;
using ObneTra;

/// <summary>
/// Links in task and chat text, written "{Type:value}shown text{-}". Parse reads the first link;
/// ProcessLinkEvent follows one: "Npc"/"OpenShop" walk to the NPC (by id) and open its menu,
/// "Dungeon" goes to the dungeon board with that dungeon marked, "OpenUi" opens a window by name.
/// </summary>
public class LinkTextParser
{
    // An NPC link waiting for its NPC to appear on the map; Update retries it every frame.
    private static string msPendingNpc = null;
    // The frame the waiting link's NPC was first found in. The NPC's Start, which reads its id
    // and name, may not have run yet in that frame, so the link is followed in a later one.
    private static int msNpcFoundFrame = -1;

    /// <summary>
    /// Reads type and value of the first link and returns its shown text. Text without a link
    /// leaves type and value unchanged and is returned whole. Example: "{Npc:1001}去找张三{-}" gives
    /// "Npc", "1001" and "去找张三".
    /// </summary>
    public string Parse(string text, ref string type, ref string value)
    {
        int begin = text.IndexOf('{');
        int end = begin < 0 ? -1 : text.IndexOf('}', begin);
        if (end < 0)
        {
            return text;
        }
        string link = text.Substring(begin + 1, end - begin - 1);
        int colon = link.IndexOf(':');
        type = colon < 0 ? link : link.Substring(0, colon);
        value = colon < 0 ? string.Empty : link.Substring(colon + 1);
        int close = text.IndexOf('{', end);
        return close < 0 ? text.Substring(end + 1) : text.Substring(end + 1, close - end - 1);
    }

    public static void ProcessLinkEvent(string type, string value)
    {
        switch (type)
        {
            case "Npc":
            case "OpenShop":
                msPendingNpc = value;
                msNpcFoundFrame = -1;
                Update();
                break;
            case "Dungeon":
                GoToDungeon(int.Parse(value));
                break;
            case "OpenUi":
                GameClientAssist.OpenUIByName(value);
                break;
            default:
                Global.DebugLogWarning("not support link type " + type);
                break;
        }
    }

    /// <summary>
    /// Per frame: a pending NPC link is followed once the NPC is on the map, from the frame after
    /// it is found, the same way as a click on the NPC.
    /// </summary>
    public static void Update()
    {
        if (msPendingNpc == null)
        {
            return;
        }
        GameObject npc = GameObject.Find(EActorType.E_DialogNpc.ToString() + msPendingNpc);
        if (npc == null || GameClient.Instance.PlayerObject == null)
        {
            return;
        }
        if (msNpcFoundFrame < 0)
        {
            msNpcFoundFrame = Time.frameCount;
        }
        if (msNpcFoundFrame == Time.frameCount)
        {
            return;
        }
        msPendingNpc = null;
        npc.SendMessage("OnNGUIClick", SendMessageOptions.DontRequireReceiver);
    }

    /// <summary>
    /// The board opens with the dungeon marked: after a walk to the map's dungeon entrance when
    /// the map has one, at once otherwise.
    /// </summary>
    private static void GoToDungeon(int dungeonId)
    {
        UIManager.Instance.m_bShowDungeonTip = true;
        UIManager.Instance.m_nDungeonTipNum = dungeonId;

        GameObject point = GameObject.Find("DungeonPoint");
        GameObject player = GameClient.Instance.PlayerObject;
        Actor actor = player != null ? player.GetComponentInChildren<Actor>() : null;
        if (point == null || actor == null)
        {
            UIManager.Instance.OpenUi("MobDungeonBoardUI", true);
            return;
        }
        actor.ClearFlags();
        actor.MoveTo(point.transform.position);
        // Actor.OnStop opens the board on arrival.
        actor.openDungeonUI = true;
        GameClient.Instance.ShowAutoFindWay();
    }
}
