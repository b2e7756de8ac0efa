using System.Collections.Generic;

/// <summary>
/// A row of the "uinotice" table: the notice MobNoticeUI shows when an event of its reason happens
/// to a player of its level range. Columns: reason (enNoticeReason number), lowest level, highest
/// level (0 = no limit), key (empty = any; for enr_any_item the item as "type_id"), then the notice
/// text, button caption, atlas, sprite and the window the button opens.
/// </summary>
public class TUINotice
{
    /// <summary>
    /// What happened: any item was got, a fight was lost.
    /// </summary>
    public enum enNoticeReason
    {
        enr_any_item,
        enr_fight_failed,
    }

    private static List<TUINotice> ms_notices = new List<TUINotice>();

    public enNoticeReason mReason;
    public int mMinLevel;
    public int mMaxLevel;
    public string mKey;
    public TUINoticeInfo mInfo = new TUINoticeInfo();

    /// <summary>
    /// Header line skipped, '\r' and '"' dropped, rows on '\n', cells on '\t'; short rows are
    /// skipped. A load replaces the notices held.
    /// </summary>
    public static bool loadUINoticeTable(string szText)
    {
        string[] lines = szText.Replace("\r", string.Empty).Replace("\"", string.Empty).Split('\n');
        ms_notices.Clear();
        for (int i = 1; i < lines.Length; i++)
        {
            string[] blocks = lines[i].Split('\t');
            if (blocks.Length < 9)
            {
                continue;
            }
            TUINotice notice = new TUINotice();
            notice.mReason = (enNoticeReason)int.Parse(blocks[0]);
            notice.mMinLevel = int.Parse(blocks[1] == string.Empty ? "0" : blocks[1]);
            notice.mMaxLevel = int.Parse(blocks[2] == string.Empty ? "0" : blocks[2]);
            notice.mKey = blocks[3];
            notice.mInfo.noticeParam.noticetxt = blocks[4];
            notice.mInfo.noticeParam.btnName = blocks[5];
            notice.mInfo.noticeParam.atlasname = blocks[6];
            notice.mInfo.noticeParam.spritename = blocks[7];
            notice.mInfo.noticeParam.openUiName = blocks[8];
            ms_notices.Add(notice);
        }
        return true;
    }

    /// <summary>
    /// The first notice matching the event, or null. param is not matched on.
    /// </summary>
    public static TUINoticeInfo GetNotice(enNoticeReason reason, int level, int param, string key)
    {
        foreach (TUINotice notice in ms_notices)
        {
            if (notice.mReason == reason
                && level >= notice.mMinLevel
                && (notice.mMaxLevel == 0 || level <= notice.mMaxLevel)
                && (notice.mKey == string.Empty || notice.mKey == key))
            {
                return notice.mInfo;
            }
        }
        return null;
    }
}
