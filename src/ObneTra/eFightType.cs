namespace ObneTra
{
    /// <summary>
    /// Kind of fight FightRender plays: a dungeon fight, a boss fight, an arena fight, a replay
    /// pushed by the server, a sky-temple fight.
    /// </summary>
    public enum eFightType
    {
        T_Dungeon,
        T_BossFight,
        T_JJC,
        T_Show,
        T_SkyTempleFight,
    }
}
