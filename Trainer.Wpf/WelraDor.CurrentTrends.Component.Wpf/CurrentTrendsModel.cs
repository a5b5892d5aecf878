/*
 * Data models for the current-trends view: a list of selected trend variables and, for each
 * variable, its source, label, colour, Y limits, axis side, line style and number format. A
 * variable is built empty, from explicit strings, or from ValueMetadata. Each way gives a random
 * colour, the left axis, a solid line and format F1, with limits 0..100 unless the metadata
 * supplies them. Equality covers every setting except Index and Description, and the hash code is
 * built from the same fields.
 */
using System;
using System.Collections.Generic;
using System.Windows.Media;

using WelraDor.Common.Contracts;
using WelraDor.Common.FormattingValue;

using ScottPlot;
using ScottPlot.Renderable;

using TrendLineStyle = WelraDor.Common.TrendPlots.TrendLineStyle;

namespace WelraDor.CurrentTrends.Component.Wpf;

/// <summary>
/// Model for collection of selected trends with theirs settings;
/// </summary>
public sealed class CurrentTrendsModel
{
    /// <summary>
    /// Starts as an empty list, and the setter allows the whole list to be replaced.
    /// </summary>
    public List<CurrentTrendVariable> Trends { get; set; }

    public CurrentTrendsModel()
    {
        Trends = new List<CurrentTrendVariable>();
    }
}

/// <summary>
/// Model for individual trend with its plot properties;
/// </summary>
public sealed class CurrentTrendVariable
{
    public string ValueSource { get; internal set; }
    public int Index { get; set; }
    public string Name { get; private set; }
    public bool IsDisplayedOnPlot { get; set; }
    public Color TrendColor { get; set; }
    public string Description { get; internal set; }
    public string EngUnit { get; internal set; }
    public double Low { get; set; }
    public double High { get; set; }
    public bool IsVisibleLeftAxis { get; set; }
    public bool IsVisibleRightAxis { get; set; }
    /// <summary>
    /// The four style flags are separate bools. The constructors set only IsSolidLineStyle, and
    /// nothing in this class keeps the flags exclusive.
    /// </summary>
    public bool IsSolidLineStyle { get; set; }
    public bool IsStepLineStyle { get; set; }
    public bool IsFillUnderCurveStyle { get; set; }
    public bool IsDotLineStyle { get; set; }
    public FixedPointFormatSpecifiers Format { get; set; }

    /// <summary>
    /// Gives empty strings, not null, for source, name, description and unit.
    /// </summary>
    public CurrentTrendVariable() : this(string.Empty, string.Empty, string.Empty, string.Empty) { }

    public CurrentTrendVariable(string source, string name, string description, string engUnit)
    {
        ValueSource = source;
        Name = name;
        // A variable built from strings starts hidden from the plot, while one built from metadata
        // starts displayed.
        IsDisplayedOnPlot = false;
        TrendColor = GetRandomColor();
        Description = description;
        EngUnit = engUnit;
        Low = 0;
        High = 100;
        IsVisibleLeftAxis = true;
        IsVisibleRightAxis = false;
        IsSolidLineStyle = true;
        IsStepLineStyle = false;
        IsFillUnderCurveStyle = false;
        IsDotLineStyle = false;
        Format = FixedPointFormatSpecifiers.F1;
    }
    
    public CurrentTrendVariable(ValueMetadata valueMetadata)
    {
        ValueSource = valueMetadata.Source;
        Name = valueMetadata.Name;
        IsDisplayedOnPlot = true;
        TrendColor = GetRandomColor();
        Description = valueMetadata.Description;
        EngUnit = valueMetadata.EngUnit;
        // Both limits are parsed with the current culture. An unparsable Low stays at the default
        // 0 and an unparsable High becomes 100, so Low "abc" with High "250" gives 0..250.
        if(double.TryParse(valueMetadata.Low, out var lowLimit))
            Low = lowLimit;
        if(double.TryParse(valueMetadata.High, out var highLimit))
            High = highLimit;
        else
            High = 100;
        IsVisibleLeftAxis = true;
        IsVisibleRightAxis = false;
        IsSolidLineStyle = true;
        IsStepLineStyle = false;
        IsFillUnderCurveStyle = false;
        IsDotLineStyle = false;
        Format = FixedPointFormatSpecifiers.F1;
    }

    /// <summary>
    /// Compares every property except Index and Description. The doubles use Equals, so two NaN
    /// limits count as equal.
    /// </summary>
    public override bool Equals(object obj)
    {
        // Check for null values and compare run-time types.
        if (obj == null || GetType() != obj.GetType())
            return false;

        var other = (CurrentTrendVariable)obj;
        return ValueSource == other.ValueSource &&
                Name == other.Name &&
                IsDisplayedOnPlot == other.IsDisplayedOnPlot &&
                TrendColor == other.TrendColor &&
                EngUnit == other.EngUnit &&
                Low.Equals(other.Low) &&
                High.Equals(other.High) &&
                IsVisibleLeftAxis == other.IsVisibleLeftAxis &&
                IsVisibleRightAxis == other.IsVisibleRightAxis &&
                IsSolidLineStyle == other.IsSolidLineStyle &&
                IsStepLineStyle == other.IsStepLineStyle &&
                IsFillUnderCurveStyle == other.IsFillUnderCurveStyle &&
                IsDotLineStyle == other.IsDotLineStyle &&
                Format == other.Format;
    }

    public override int GetHashCode()
    {
        // XOR of the same fields Equals compares, so equal objects give equal hashes. Null strings
        // are skipped instead of hashed.
        var hash = IsDisplayedOnPlot.GetHashCode() ^
                    TrendColor.GetHashCode() ^
                    Low.GetHashCode() ^
                    High.GetHashCode() ^
                    IsVisibleLeftAxis.GetHashCode() ^
                    IsVisibleRightAxis.GetHashCode() ^
                    IsSolidLineStyle.GetHashCode() ^
                    IsStepLineStyle.GetHashCode() ^
                    IsFillUnderCurveStyle.GetHashCode() ^
                    IsDotLineStyle.GetHashCode() ^
                    Format.GetHashCode();

        if (ValueSource != null) hash ^= ValueSource.GetHashCode();
        if (Name != null) hash ^= Name.GetHashCode();
        if (EngUnit != null) hash ^= EngUnit.GetHashCode();

        return hash;
    }

    /// <summary>
    /// The upper bound of Next is exclusive, so each channel falls in 0..254. FromRgb gives a fully
    /// opaque colour.
    /// </summary>
    private static Color GetRandomColor()
    {
        byte red = (byte)Random.Shared.Next(0, 255);
        byte green = (byte)Random.Shared.Next(0, 255);
        byte blue = (byte)Random.Shared.Next(0, 255);
        return Color.FromRgb(red, green, blue);
    }

    /// <summary>
    /// Matches the string against the ToString text of F0 through F6. A string that matches none of
    /// them, including null, leaves Format unchanged.
    /// </summary>
    public void SetFormat(string format)
    {
        if(format == FixedPointFormatSpecifiers.F0.ToString())
            Format = FixedPointFormatSpecifiers.F0;
        if (format == FixedPointFormatSpecifiers.F1.ToString())
            Format = FixedPointFormatSpecifiers.F1;
        if (format == FixedPointFormatSpecifiers.F2.ToString())
            Format = FixedPointFormatSpecifiers.F2;
        if (format == FixedPointFormatSpecifiers.F3.ToString())
            Format = FixedPointFormatSpecifiers.F3;
        if (format == FixedPointFormatSpecifiers.F4.ToString())
            Format = FixedPointFormatSpecifiers.F4;
        if (format == FixedPointFormatSpecifiers.F5.ToString())
            Format = FixedPointFormatSpecifiers.F5;
        if (format == FixedPointFormatSpecifiers.F6.ToString())
            Format = FixedPointFormatSpecifiers.F6;
    }
}
