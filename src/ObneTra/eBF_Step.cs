namespace ObneTra
{
    /// <summary>
    /// Step of a boss fight: entering the boss map (its resources are loaded with the map), then
    /// moving about the map and attacking.
    /// </summary>
    public enum eBF_Step
    {
        enter,
        move,
    }
}
