/// <summary>
/// Как характеристика в бою, 
/// </summary>
public struct BattleStat
{
    /// <summary>
    /// Value currently always equals BasicValue.
    /// </summary>
    public BattleStat(int basic)
    {
        BasicValue = basic;
    }

    public int BasicValue { get; set; }
    public int Value => BasicValue;
}
