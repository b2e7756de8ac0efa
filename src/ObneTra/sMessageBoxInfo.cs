namespace ObneTra
{
    /// <summary>
    /// Parameters of a message box or input dialog. MessageBoxManager keeps the one shown in mInfo;
    /// the input dialog writes the typed text back into text.
    /// </summary>
    public class sMessageBoxInfo
    {
        public string text;
        public MessageBoxType type = MessageBoxType.MB_OkWithoutSel;
        /// <summary>
        /// Called with the button choice; may be null.
        /// </summary>
        public ProcessBoxCallBack callback;
        public string btnText;
        public string anotherBtnText;
        public string prompt;
        public int maxTextLen;
        /// <summary>
        /// Free value the caller reads back in its callback (a name, or an index as text).
        /// </summary>
        public string InOutParam;
    }
}
