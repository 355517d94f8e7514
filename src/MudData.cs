/*
 * Holds the drilling-fluid density and six rheology readings (R600 to R3), with helpers to copy,
 * compare and pick readings. MudDataException carries the related IMudData with its message. A
 * MudData built from another IMudData copies its values and keeps that source so GetValue can
 * delegate to it. Dispose drops the source reference, after which GetValue returns 0.
 */
using System;
using CalcLibrary.HCTS;

namespace CalcLibrary
{
    public class MudDataException : ApplicationException
    {
        private IMudData mudData;

        public MudDataException(IMudData aMudData, String aMessage)
            : base(aMessage)
        {
            mudData = aMudData;
        }

        public IMudData MudData
        {
            get { return mudData; }
        }
    }

    public class MudData : IMudData, IDisposable
    {

        private IMudData dataSource;

        #region IMudData Members

        public MudData()
        {
        }

        public MudData(IMudData aMudData)
        {
            this.CopyFrom(aMudData);
            dataSource = aMudData;
        }

        public void CopyFrom(IMudData aMudData)
        {
            MudDensity = aMudData.MudDensity;
            R600 = aMudData.R600;
            R300 = aMudData.R300;
            R200 = aMudData.R200;
            R100 = aMudData.R100;
            R6 = aMudData.R6;
            R3 = aMudData.R3;
        }

        public static double GetR(int aR, IMudData aMudData)
        {
            // Maps a speed code to its reading. Any code other than 600, 300, 200, 100, 6 or 3
            // returns 0.
            switch (aR)
            {
                case 600:
                    return aMudData.R600;
                case 300:
                    return aMudData.R300;
                case 200:
                    return aMudData.R200;
                case 100:
                    return aMudData.R100;
                case 6:
                    return aMudData.R6;
                case 3:
                    return aMudData.R3;
                default:
                    return 0;
            }
        }

        public double MudDensity { get; set; }

        public double R600 { get; set; }

        public double R300 { get; set; }

        public double R200 { get; set; }

        public double R100 { get; set; }

        public double R6 { get; set; }

        public double R3 { get; set; }

        public virtual double GetValue(String aCode)
        {
            if (dataSource != null) return dataSource.GetValue(aCode);
            return 0;
        }


        #endregion

        #region IDisposable Members

        public void Dispose()
        {
            // Releases only the source reference; the copied values stay readable.
            dataSource = null;
        }

        #endregion

        public static Boolean Equals(IMudData aMD1, IMudData aMD2)
        {
            // All seven values must match exactly as doubles. & evaluates every comparison instead
            // of short-circuiting, with the same result.
            return aMD1.MudDensity == aMD2.MudDensity & aMD1.R600 == aMD2.R600 & aMD1.R300 == aMD2.R300 & aMD1.R200 == aMD2.R200 & aMD1.R100 == aMD2.R100 & aMD1.R6 == aMD2.R6 & aMD1.R3 == aMD2.R3;
        }

        public static void Copy(IMudData aFrom, IMudData aTo)
        {
            // Copies the six readings only, so aTo keeps its own MudDensity, unlike CopyFrom,
            // which also copies density.
            aTo.R600 = aFrom.R600;
            aTo.R300 = aFrom.R300;
            aTo.R200 = aFrom.R200;
            aTo.R100 = aFrom.R100;
            aTo.R6 = aFrom.R6;
            aTo.R3 = aFrom.R3;
        }
    }
}
