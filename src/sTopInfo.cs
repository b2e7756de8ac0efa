/// <summary>
/// One row of the boss-fight damage ranking.
/// </summary>
public struct sTopInfo
{
    public string name;
    public int dmg;
}
