/*
 * Holds the base address and route names of the current-trends web API and builds request paths
 * from them. The paths have no leading slash and are relative to BaseAddress. The parameterless
 * constructor uses DefaultBaseAddress.
 */
using System;

namespace WelraDor.CurrentTrends.Component.Wpf;
public sealed class CurrentTrendsApiEndpoints
{
    public Uri BaseAddress { get; private set; }
    public string Controller { get; private set; }
    public string GetOneSample { get; private set; }
    public string GetSamples { get; private set; }
    public string GetAllSamples { get; private set; }
    public string GetInMemoryRange { get; private set; }
    public string GetSettings { get; private set; }
    public string UpdateSettings { get; private set; }

    public static Uri DefaultBaseAddress { get; } = new("http://localhost:5001/api/");

    public CurrentTrendsApiEndpoints() : this(DefaultBaseAddress) { }

    public CurrentTrendsApiEndpoints(Uri baseAddress)
    {
        BaseAddress = baseAddress;
        Controller = "CurrentTrends";
        GetOneSample = "GetOneSample";
        GetSamples = "GetSamples";
        GetAllSamples = "GetAllSamples";
        GetInMemoryRange = "GetInMemoryRange";
        GetSettings = "GetSettings";
        UpdateSettings = "UpdateSettings";
    }

    public string GetAllSamplesUri(string source) => $"{Controller}/{GetAllSamples}/{source}";

    /// <summary>
    /// For source T1, begin 100 and end 200 this gives CurrentTrends/GetSamples/T1/100/200. The
    /// source is inserted without escaping.
    /// </summary>
    public string GetSamplesUri(string source, long begin, long end) => $"{Controller}/{GetSamples}/{source}/{begin}/{end}";
    public string GetInMemoryRangeUri(string source, long begin, long end) => $"{Controller}/{GetInMemoryRange}/{source}/{begin}/{end}";


    public string GetSettingsUri(string source) => $"{Controller}/{GetSettings}/{source}";
}
