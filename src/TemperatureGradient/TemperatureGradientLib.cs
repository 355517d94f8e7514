/*
 * A data source exposes a starting depth and temperature plus Count indexed points, each pairing a
 * depth with a gradient.
 */
using System;

namespace CalcLibrary.TemperatureGradient
{
    public interface IDataPoint
    {
        double Depth { get; }
        double Gradient { get; }
    }
    public interface IDataSource
    {
        int Count { get; }
        IDataPoint this[int Index] { get; }
        double InitialTemperature { get; }
        double InitialDepth { get; }
    }
}
