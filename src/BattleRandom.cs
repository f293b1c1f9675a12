using static Battle;
using System;
using System.Linq;
public class BattleRandom : RandomGenerator
{
    public BattleRandom(ulong seed) : base(seed)
    {
    }

    public ActionRandom GetActionRandom()
    {
        // Each action gets its own generator seeded by one draw. The battle sequence therefore
        // advances exactly one step per action, regardless of how many numbers the action uses.
        return new ActionRandom(this.Next());
    }
}


public class ActionRandom : RandomGenerator
{
    public ActionRandom(ulong seed) : base(seed)
    {
    }

    /// <summary>
    /// Устанавливает, какие навыки будут выбраны из списка, по переданному количеству. Она также Дизэблит навыки, которые не были выбраны.
    /// Функция всегда генерирует только одно число (100% детерменированность)
    /// </summary>
    /// <param name="actions">Массив навыков</param>
    /// <param name="m">Количество навыков из массива, которое нужно выбрать</param>
    public void SetSelectedActions(System.Collections.Generic.List<UnitBattleAction> actions, int m)
    {
        if (actions == null)
            throw new System.ArgumentNullException(nameof(actions));

        if (m < 0)
            throw new System.ArgumentOutOfRangeException(nameof(m), $"m {m} не может быть меньше нуля");

        if (m > actions.Count)
            m = actions.Count;

        foreach (var t in actions)
            t.IsEnabled = false;

        if (m == 0)
            return;

        int n = actions.Count;
        // M is the number of ordered choices of m items from n, n·(n-1)·…·(n-m+1). Example: n 4, m
        // 2 gives 12.
        ulong M = 1;
        for (int i = 0; i < m; i++)
            M *= (ulong)(n - i);

        // A single draw in [0, M) encodes the whole selection, read as a mixed-radix number.
        var number = Next(M);

        var list = actions.ToList();
        for (int i = 0; i < m; i++)
        {
            ulong key = 1;
            for (int j = 0; j < m - i - 1; j++)
                key *= (ulong)(list.Count - j - 1);
            // Example with n 4, m 2, number 7: key 3 gives index 2, remainder 1. Then key 1 gives
            // index 1 of the three remaining.
            int index = (int)(number / key);

            list[index].IsEnabled = true;
            list.RemoveAt(index);
            number = number % key;
        }
    }

    /// <summary>
    /// Получает значение для уклонения извращая (0-99)
    /// </summary>
    /// <returns></returns>
    public int GetEvasionValue()
    {
        // Returns 0-99, meant to be compared against a percent chance.
        return (int)Next(100);
    }

    /// <summary>
    /// Проверка на критический урон. 1/1000 * 100 (шанс)
    /// </summary>
    /// <param name="critChance">Шанс критической атаки. Шанс = (CritChance/10)%</param>
    /// <returns></returns>
    public bool CheckCrit(int critChance)
    {
        // The roll is 0-999, so critChance is in tenths of a percent. A chance of 25 means 2.5%.
        return (int)Next(1000) < critChance;
    }

    public Unit GetRandomUnit(Side side)
    {
        var units = side.Units.Values.ToList();
        if (units.Count == 0)
            return null;
        // Selection depends on the dictionary's enumeration order, which replays must reproduce.
        var ind = Next((ulong)units.Count);
        return units[(int)ind];
    }
}
