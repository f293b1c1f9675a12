using static Equipment;

/// <summary>
/// Зависший во времени эффект
/// </summary>
public abstract class IBuff
{
    public string Name { get; internal set; }
    public bool IsBuff { get; internal set; }

    /// <summary>
    /// Название картинки 
    /// </summary>
    public string Image { get; internal set; }

    /// <summary>
    /// Текст, который будет выводится потом появлением (можно пустым)
    /// </summary>
    public abstract string Text { get; }
    /// <summary>
    /// Finished buffs are expected to be removed by the owner of BuffList.
    /// </summary>
    public abstract bool IsFinished { get; }

    /// <summary>
    /// Вызывается после добавления нового бафа на юнита
    /// </summary>
    public abstract void AddBuff(Unit unit);
    public virtual void EndMove(Unit unit) { }
    public virtual void StartMove(Unit unit) { }
    public abstract IBuff Copy();
}
