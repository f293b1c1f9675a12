/// <summary>
/// Метка бафа, который действует сам в начале хода (например, отравление).
/// </summary>
public interface IInstantBuff
{
}
