/*
 * Each member carries a count as its underlying value: Duplex 2, Triplex 3, Single 1, Double 2.
 */
using System;

namespace CalcLibrary
{
    public enum PumpType { Duplex = 2, Triplex = 3};
    public enum PumpAction { Single = 1, Double = 2 };
}
