/// <summary>
/// Метка записи в очереди анимаций урона юнита (урон, восстановление, спрайт, текст).
/// </summary>
public interface IDamageAnimation
{
}
