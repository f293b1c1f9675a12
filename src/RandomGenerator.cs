using System;
/// <summary>
/// Класс с теоретически безопасным генератором чисел (https://www.codeproject.com/Articles/25172/Simple-Random-Number-Generation)
/// </summary>
public abstract class RandomGenerator
{
    private ulong _seed;
    public ulong Seed => _seed;

    public int UsedRandom { get; private set; }

    public RandomGenerator(ulong seed)
    {
        _seed = seed;
    }

    /// <summary>
    /// Самый простой рандом. Возвращает следующий рандом.
    /// </summary>
    protected ulong Next()
    {
        // Counts every raw draw, including ones rejected by the bounded overload.
        UsedRandom++;
        // Golden-ratio step followed by the SplitMix64 mixing constants. Changing any constant
        // changes every replay.
        _seed += 0x9E3779B97f4A7C15;
        ulong result = _seed;
        result = (result ^ (result >> 30)) * 0xBF58476D1CE4E5B9;
        result = (result ^ (result >> 27)) * 0x94D049BB133111EB;
        return result ^ (result >> 31);
    }

    /// <summary>
    /// Возвращает число в диапазоне от 0 (включая) до переданного maxExclusive (исключая).
    /// </summary>
    protected ulong Next(ulong maxExclusive)
    {
        // A zero range returns 0 without consuming a draw.
        if (maxExclusive == 0)
            return 0;

        ulong random;
        // bounds equals 2^64 mod maxExclusive. Draws below it are rejected so the modulo is
        // unbiased. Example: max 3 rejects only draw 0.
        ulong bounds = (ulong.MaxValue - maxExclusive + 1) % maxExclusive;
        do
        {
            random = Next();
        }
        while (random < bounds);
        return random % maxExclusive;
    }
}
