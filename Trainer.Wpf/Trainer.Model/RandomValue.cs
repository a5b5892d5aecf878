using System;

namespace Trainer.Model;

/// <summary>
/// Случайное значение.
/// </summary>
public sealed class RandomValue
{
    /// <summary>
    /// Максимальное значение.
    /// </summary>
    public static double Maximum { get; set; } = 100;

    /// <summary>
    /// Минимальное значение.
    /// </summary>
    public static double Minimum { get; set; } = 0;

    /// <summary>
    /// Генератор случайных чисел.
    /// </summary>
    private static Random _random = new Random();

    /// <summary>
    /// Выдать случайное значение.
    /// </summary>
    /// <returns>Случайное значение.</returns>
    public static double GetValue()
    {
        // Uniform over [Minimum, Maximum): with 0 and 100, NextDouble 0.25 gives 25. If Minimum
        // exceeds Maximum, the range simply runs backwards.
        return ((Maximum - Minimum) * _random.NextDouble()) + Minimum;
    }
}
