namespace ObneTra
{
    /// <summary>
    /// Reply to C2S_Train, sent as one byte.
    /// </summary>
    public enum TrainResultType
    {
        TRT_Unknown,
        TRT_Ok,
        TRT_Failed,
        TRT_Critical,
        TRT_CriticalGold,
        TRT_NotEnoughSophisticate,
        TRT_NotEnoughGoldMoney,
        TRT_IsMax,
    };
}
