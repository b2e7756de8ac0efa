/// <summary>
/// One notice MobNoticeUI shows: text, button caption, picture and the window its button opens.
/// </summary>
public class TUINoticeInfo
{
    public class NoticeParam
    {
        public string noticetxt;
        public string btnName;
        public string atlasname;
        public string spritename;
        public string openUiName;
    }

    public NoticeParam noticeParam = new NoticeParam();
}
