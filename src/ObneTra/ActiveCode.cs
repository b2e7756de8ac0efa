namespace ObneTra
{
    /// <summary>
    /// Activation-code dialog: the input box (MessageBoxInput) reports here, and a confirmed code is
    /// sent to the server.
    /// </summary>
    public static class ActiveCode
    {
        /// <summary>
        /// The last code entered; GameClient passes it to the dialog as InOutParam.
        /// </summary>
        public static string actcode = string.Empty;

        public static void OnEnterCode(bool IsClickOk, bool isSelect)
        {
            if (!IsClickOk)
            {
                return;
            }
            // The input dialog writes the typed text back into mInfo.text before calling back.
            actcode = MessageBoxManager.Instance.mInfo.text.Trim();
            GameClient.Instance.SendActiveCode(actcode);
        }
    }
}
