/*
 * Holds the inputs of a drilling hole-cleaning project and computes, for each hole section, the
 * cuttings settling velocity, bed heights and angles, bed velocity and a summary text. Property
 * setters store the well, flow, cuttings and fluid inputs and set the Modified flag. The rheometer
 * readings R600 to R3 feed a fit that gives tau0, n and K. Calculate checks the inputs with
 * CheckData and then walks the sections in order. For each one it calls MUA, which drives LUMBAI,
 * HE1 and FAA through Simpson's rule; the marching loop then calls LUMBAI and HE again. The
 * friction factor and the ALM/BAI guesses carry over from one section to the next, so results
 * depend on section order.
 */
using System;
using System.Collections.Generic;
using System.Linq;

namespace CalcLibrary.HCTS
{
  [Serializable]
  public class HCPTProject : IMudData
  {
    /// <summary>
    /// Raised by the UnitSystem setter with this project as sender and null event arguments, after
    /// sections and results have been switched.
    /// </summary>
    public event EventHandler OnUnitSystemChanged;

    /// <summary>
    /// Approximation of pi used in all the geometry below.
    /// </summary>
    public const double lPI = 3.1415926;
    /// <summary>
    /// Multiplies the cuttings concentration cd in Calculate.
    /// </summary>
    private const double m = 100;
    /// <summary>
    /// Number of Simpson subintervals in HE1, SUBLUMBAI and HE. Calculate also compares the
    /// Archimedes number against it.
    /// </summary>
    private const double NN = 40;                   //Number of Divisions

    public const double G = 9.8;
    /// <summary>
    /// Degree-to-radian factor; _180byPI below turns the bed angles back into degrees for the
    /// section results.
    /// </summary>
    public const double PIby180 = 0.01745329277777778;
    public const double _180byPI = 57.29577866666166;
    /// <summary>
    /// Multiplies every rheometer reading in GetShearStress before the fluid fit.
    /// </summary>
    private const double stressFactor = 1.067;

    private double FFlowRate;
    private double FROP;
    private double FPipeEccentricity;
    private double FYieldPoint;
    private bool FModified;

    private List<string> fErrors;
    private List<Result> fResults;
    /// <summary>
    /// New projects start in oil-field units; CurrMUName and ROPInMU read this field.
    /// </summary>
    private UnitSystem fUnitSystem = UnitSystem.OilField;
    
    /// <summary>
    /// The hole sections get a back reference to this project. Errors and Results start as empty
    /// lists, so they are non-null until a caller assigns null.
    /// </summary>
    public HCPTProject()
    {
      FHoleSections = new HoleSections(this);
      fErrors = new List<string>();
      fResults = new List<Result>();
    }

    public List<string> Errors
    {
      get { return fErrors; }
      set { fErrors = value; }
    }

    /// <summary>
    /// Changing the unit system also pushes the new value to the sections and to every stored
    /// result before the event fires, so listeners see consistent data.
    /// </summary>
    public UnitSystem UnitSystem
    {
      get { return fUnitSystem; }
      set 
      {
        fUnitSystem = value;
        FHoleSections.UnitSystem = value;
        foreach (Result r in fResults)
          r.UnitSystem = value;
        if (OnUnitSystemChanged != null)
          OnUnitSystemChanged(this, null);
      }
    }

    public string CurrMUName
    {
      get { return fUnitSystem == UnitSystem.Metric ? "m" : "ft"; }
    }

    /// <summary>
    /// Set to true by most setters. R200, R100, R6 and R3 change it only indirectly, and R600/R300
    /// change it through Viscosity and ftYieldPoint.
    /// </summary>
    public bool Modified
    {
      get { return FModified; }
      set { FModified = value; }
    }

    public double FlowRate
    {
      get { return FFlowRate; }
      set
      {
        FFlowRate = value;
        FModified = true;
      }
    }
    /// <summary>
    /// Stored as 12.5 - 0.0625 * rpm. The default 12.5 therefore means zero rotation, and a stored
    /// 0 means 200 rpm.
    /// </summary>
    private double FPipeRotation = 12.5D;
    /// <summary>
    /// Converts between rpm and the stored value. For example, setting 100 stores 12.5 - 6.25 =
    /// 6.25, and reading gives (6.25 - 12.5) / -0.0625 = 100. The values 200 and 0 are mapped
    /// explicitly, with the same results as the formula.
    /// </summary>
    public double PipeRotation
    {
      get {
        if (FPipeRotation == 0)
          return 200;
        else
          if (FPipeRotation == 12.5)
            return 0;
          else
            return (FPipeRotation - 12.5) / -0.0625;
      }
      set {
        if (value == 200)
          FPipeRotation = 0;
        else
          if (value == 0)
            FPipeRotation = 12.5;
          else
            FPipeRotation = (-value) * 0.0625 + 12.5;
        FModified = true;
      }
    }

    private string FWellName;
    private string FOperator;
    private string FLocation;
    private string FFormation;
    private string FFluidType;
    private double FCuttingSize = 2D;
    /// <summary>
    /// Default cuttings density; CuttingSG reports it as 2.31.
    /// </summary>
    private double FCuttingDensity = 2310; // kg/m3
    private DateTime FDate = System.DateTime.Now;

    public string WellName
    {
      get { return FWellName; }
      set
      {
        FWellName = value;
        FModified = true;
      }
    }

    public string Operator
    {
      get { return FOperator; }
      set
      {
        FOperator = value;
        FModified = true;
      }
    }

    public string Location
    {
      get { return FLocation; }
      set
      {
        FLocation = value;
        FModified = true;
      }
    }

    public string Formation
    {
      get { return FFormation; }
      set
      {
        FFormation = value;
        FModified = true;
      }
    }

    public string FluidType
    {
      get { return FFluidType; }
      set
      {
        FFluidType = value;
        FModified = true;
      }
    }

    public DateTime Date
    {
      get { return FDate; }
      set
      {
        FDate = value;
        FModified = true;
      }
    }

    public double ROP
    {
      get { return FROP; }
      set {
        FROP = value;
        FModified = true;
      }
    }

    /// <summary>
    /// ROP expressed in the current unit system. In metric it is scaled by Consts.MetersInFeet on
    /// read and divided by it on write, so ROP itself keeps one base unit.
    /// </summary>
    public double ROPInMU
    {
      get { return fUnitSystem == UnitSystem.Metric ? ROP * Consts.MetersInFeet : ROP; }
      set { if (fUnitSystem == UnitSystem.Metric) ROP = value / Consts.MetersInFeet; else ROP = value; }
    }

    /// <summary>
    /// The stored field holds half of the value given, and the getter doubles it back.
    /// </summary>
    public double PipeEccentricity
    {
      get { return FPipeEccentricity * 2; }
      set
      {
        FPipeEccentricity = value / 2;
        FModified = true;
      }
    }

    #region Fluid viscosity
    /// <summary>
    /// Rheometer dial readings. Each setter does work only when the value actually changes, and
    /// then refits tau0, n and K.
    /// </summary>
    private double r600, r300, r200, r100, r6, r3;
    public double R600
    {
      get { return r600; }
      set
      {
        if (r600 != value)
        {
          r600 = value;
          // Plastic viscosity is the 600 reading minus the 300 reading, and the yield point is the
          // 300 reading minus that viscosity. For example, R600 = 50 and R300 = 30 give Viscosity
          // 20 and ftYieldPoint 10.
          Viscosity = r600 - r300;
          ftYieldPoint = r300 - Viscosity;
          RecalcFluidParams();
        }
      }
    }

    public double R300
    {
      get { return r300; }
      set
      {
        if (r300 != value)
        {
          r300 = value;
          Viscosity = r600 - r300;
          ftYieldPoint = r300 - Viscosity;
          RecalcFluidParams();
        }
      }
    }

    public double R200
    {
      get { return r200; }
      set
      {
        if (value != r200)
        {
          r200 = value;
          RecalcFluidParams();
        }
      }
    }

    public double R100
    {
      get { return r100; }
      set
      {
        if (value != r100)
        {
          r100 = value;
          RecalcFluidParams();
        }
      }
    }

    public double R6
    {

      get { return r6; }
      set
      {
        if (value != r6)
        {
          r6 = value;
          RecalcFluidParams();
        }
      }
    }

    public double R3
    {
      get { return r3; }
      set
      {
        if (value != r3)
        {
          r3 = value;
          RecalcFluidParams();
        }
      }
    }
    #endregion

    /// <summary>
    /// Scaled yield point used by Calculate, MUA and LUMBAI; ftYieldPoint is the same value divided
    /// by 0.4788026.
    /// </summary>
    private double YieldPoint
    {
      get { return FYieldPoint; }
      set
      {
        FYieldPoint = value;
        FModified = true;
      }
    }

    /// <summary>
    /// Writing 10 stores FYieldPoint = 10 * 0.4788026 = 4.788026. This is the same factor that
    /// Get_t0_Pa applies to tau0.
    /// </summary>
    public double ftYieldPoint
    {
      get { return FYieldPoint / 0.4788026D; }
      set { FYieldPoint = value * 0.4788026D; FModified = true; }
    }

    private double FFluidDensity;

    public double FluidDensity
    {
      get { return FFluidDensity; }
      set { FFluidDensity = value; FModified = true; }
    }

    /// <summary>
    /// FluidDensity converted through Converter.Density.ppg_to_kgm3. Calculate instead scales
    /// FluidDensity itself.
    /// </summary>
    public double MudDensity
    {
      get { return Converter.Density.ppg_to_kgm3(FluidDensity); }
    }

    /// <summary>
    /// Returns 0 for every code.
    /// </summary>
    public double GetValue(string aCode)
    {
      return 0;
    }

    private double FPlasticViscosity;

    public double Viscosity
    {
      get { return FPlasticViscosity; }
      set
      {
        FPlasticViscosity = value;
        FModified = true;
      }
    }

    /// <summary>
    /// Values of zero or below throw before anything is stored, so the field and Modified stay
    /// unchanged.
    /// </summary>
    public double CuttingSize
    {
      get { return FCuttingSize; }
      set
      {
        if (value <= 0)
          throw new System.Exception("Cutting Size Value Should Be More Than 0!");
        FCuttingSize = value;
        FModified = true;
      }
    }

    public double CuttingDensity
    {
      get { return FCuttingDensity; }
      set
      {
        if (value <= 0)
          throw new System.Exception("Cutting Density Value Should Be More Than 0!");
        FCuttingDensity = value;
        FModified = true;
      }
    }

    /// <summary>
    /// Specific gravity is the density divided by 1000. Setting it goes through CuttingDensity, so
    /// its positive-value check applies here too.
    /// </summary>
    public double CuttingSG
    {
      get { return CuttingDensity / 1000; }
      set { CuttingDensity = value * 1000; FModified = true; }
    }

    private HoleSections FHoleSections;
    public HoleSections Sections
    {
      get { return FHoleSections; }
    }

    /// <summary>
    /// ROP divided by 3600, used as ROPsec in the concentration formula.
    /// </summary>
    public double ROPsec
    {
      get { return ROP / 3600; }
    }

    /// <summary>
    /// Converts PipeRotation in rpm to radians per second using lPI. This is the angular speed W
    /// handed to MUA and LUMBAI.
    /// </summary>
    public double RotationRadPerSec
    {
      get { return PipeRotation * 2 * lPI / 60; }
    }

    /// <summary>
    /// Appends messages without clearing the list. Only exact zeros are rejected for flow rate,
    /// density and ROP, so negative values pass. Section numbers in the messages are 1-based.
    /// </summary>
    public void CheckData(List<string> aErrorList)
    {
      if (FlowRate == 0)
        aErrorList.Add("Flow Rate Value Should Be More Than 0");
      if (FluidDensity == 0)
        aErrorList.Add("Fluid Density Value Should Be More Than 0");
      if (ROP == 0)
        aErrorList.Add("ROP Value Should Be More Than 0");
      for (int i = 0; i < Sections.Count; i++)
      {
        if (Sections[i].HoleSize < Sections[i].PipeSize)
          aErrorList.Add(String.Format("Section {0}: Hole Size Should More Than Pipe Size", i + 1));
        if (Sections[i].HoleSize <= 0)
          aErrorList.Add(String.Format("Section {0}: Hole Size Should More Than 0", i + 1));
      }
    }

    /// <summary>
    /// Returns true when every section is computed, and false when the progress callback asks to
    /// stop. Input errors throw "Missing Input Data!" before the try block, so that exception is
    /// not wrapped. Failures during the computation are rethrown wrapped in a new Exception.
    /// </summary>
    public bool Calculate(CalculationProgress aCProgress)
    {
      // The friction factor starts at 0.1 and is never reset. Each fixed-point loop starts from
      // the value the previous loop (or section) left.
      double f = 0.1;
      double re;
      // Starting guesses for LUMBAI. MUA updates them through ref, so later sections start from
      // the previous section's solution.
      double alm = 1, bai = 1;
      bool suc = false;
      double vf, vh, pipeBottom, pipeTop;
      // Holds total bed height, static bed height, pipe bottom and pipe top from the last section
      // where LUMBAI succeeded. It is zeros before any such section.
      double[] hd = new double[4];
      double test, tst, ai, ac;
      double vd, ah, pg;
      // Unit scalings of viscosity, fluid density, cutting size and flow rate into the units the
      // formulas below use.
      double ud = Viscosity * 1E-3;
      double ps = FluidDensity * 9.977630E1;
      double ud1 = CuttingSize * 1E-3;
      double q = FlowRate * 7.576817E-5;

      // Очищаем результаты расчета
      Sections.ClearResults();

      // Если список ошибок не создан, создаем его
      if (Errors == null)
        Errors = new List<string>();
      // Errors is cleared first, so the check reports only the current inputs.
      Errors.Clear();
      CheckData(Errors);
      if (Errors.Count != 0)
        throw new Exception("Missing Input Data!");

      try
      {
        for (int l = 0; l < Sections.Count; l++)
        {
          // Начинаем расчет
          re = ps * Sections[l].ASRWidth * Sections[l].FlowSpeed / ud;
          // Fixed-point iteration for the friction factor, f = (1 / (4.53 * log10(Re * sqrt f) -
          // 2.3))^2, repeated until two successive values differ by at most 1E-07. There is no
          // iteration cap.
          double prev;
          do
          {
            prev = f;
            f = Math.Pow(1 / ((4.53 * Math.Log(re * Math.Sqrt(f))) / Math.Log(10) - 2.3), 2);
          }
          while (Math.Abs(prev - f) > 1E-07);
          // Pressure gradient, always zero or negative, rounded by ToVB to about 15 significant
          // digits.
          double dpdl = ToVB(-Math.Abs(2 * f * Math.Pow(Sections[l].FlowSpeed, 2) / G / Sections[l].ASRWidth));
          double t = dpdl;
          // MUA overwrites t through ref with -2 * q / VAS. That new gradient, not dpdl from the
          // friction factor, is used from here on.
          double moment = MUA(YieldPoint, ud, Sections[l].PipeRadius, Sections[l].HoleRadius, Sections[l].AbsEccentricity, ref t, RotationRadPerSec, q, ref alm, ref bai);
          dpdl = t;
          // Archimedes-type number of one cutting. It picks one of five settling-velocity
          // correlations, with boundaries at 40, 695, 21000 and 5.520466E+06.
          double arch = (4 * Math.Pow(ud1, 3) * ps * (CuttingDensity * G - dpdl - ps * G)) / (3 * moment * moment);
          double sv;
          if (arch < NN)
          {
            // Lowest range: settling velocity is linear in the buoyant force and inversely
            // proportional to the MUA result.
            sv = Math.Abs(Math.Pow(ud1, 2) * (CuttingDensity * G - dpdl - ps * G) / (30 * moment));
          }
          else
          {
            // The exponents 0.8064516 = 1/1.24, 0.6666667 = 1/1.5 and 0.5376344 = 1/1.86 invert
            // the power laws of the middle ranges.
            if (arch < 695)
            {
              sv = 30 * Math.Pow(ps, 0.24) * Math.Pow(Math.Abs(moment), 0.76);
              sv = Math.Pow(Math.Abs(Math.Pow(ud1, 1.76) * (CuttingDensity * G - dpdl - ps * G) / sv), 0.8064516129032259);
            }
            else
            {
              if (arch < 21000)
              {
                sv = 2 * Math.Pow(ud1, 1.5) * (CuttingDensity * G - dpdl - ps * G);
                sv = Math.Pow(Math.Abs(sv) / (33 * Math.Pow(ps * Math.Abs(moment), 0.5)), 0.6666666666666666);
              }
              else
              {
                if (arch < 5.520466E+06)
                {
                  sv = Math.Pow(ud1, 1.14) * (CuttingDensity * G - dpdl - ps * G);
                  sv = Math.Pow(Math.Abs(sv) / (3 * Math.Pow(ps, 0.86) * Math.Pow(Math.Abs(moment), 0.14)), 0.5376344086021505);
                }
                else
                {
                  // Highest range: settling velocity is the square root of the buoyant term
                  // divided by 4.5 * ps.
                  sv = 4 * ud1 * (CuttingDensity * G - dpdl - ps * G);
                  sv = Math.Pow(Math.Abs(sv) / (4.5 * ps), 0.5);
                }
              }
            }
          }
          Sections[l].SettlingVelocity = sv;
          // Complement of the section Angle in radians. For example, Angle 60 gives inc = 0.5236,
          // and Angle 0 gives inc = pi/2.
          double inc = PIby180 * (90 - Sections[l].Angle);
          double u1;
          double ue = 0;
          // Marches a candidate bed height u1 upward from half a cutting diameter, one diameter
          // per step, until a cutting there can be lifted. If no step breaks out, u1 ends at the
          // first value past 1.7 * HoleRadius - 3 * ud1.
          for (u1 = ud1 / 2; u1 <= (1.7 * Sections[l].HoleRadius) - 3 * ud1; u1 += ud1)
          {
            double af, ad;
            // Four cases by height: below the pipe bottom, up to the pipe centre line, up to the
            // pipe top, and above the pipe. Each gives a half chord af and an effective radius ad
            // toward that point. ad uses the same wall-distance formula as MUA's R.
            if (u1 <= (((Sections[l].HoleRadius - Sections[l].AbsEccentricity) - Sections[l].PipeRadius)))
            {
              af = (Math.Sqrt(Math.Pow(Sections[l].HoleRadius, 2) - Math.Pow(Sections[l].HoleRadius - u1, 2))) / 2;              //HALF THE CHORD
              ad = Math.Atan(af / (Sections[l].HoleRadius - Sections[l].AbsEccentricity - u1));                      //ALPHA GEOMETRIC  In radians
              ad = Sections[l].AbsEccentricity * Math.Cos(lPI - ad) + Math.Sqrt(Math.Pow(Sections[l].HoleRadius, 2) - Math.Pow(Sections[l].AbsEccentricity * Math.Sin(lPI - ad), 2));
            }
            else
            {
              if (u1 <= ((Sections[l].HoleRadius - Sections[l].AbsEccentricity)))
              {
                ad = (Math.Sqrt(Math.Pow(Sections[l].PipeRadius, 2) - Math.Pow((Sections[l].HoleRadius - Sections[l].AbsEccentricity) - u1, 2)));
                af = Math.Sqrt(Math.Pow(Sections[l].HoleRadius, 2) - Math.Pow((Sections[l].HoleRadius - u1), 2));           //FIND CHORD
                af = (af - ad) / 2 + ad;                                           //HALF THE CHORD
                ad = Math.Atan(af / (Sections[l].HoleRadius - Sections[l].AbsEccentricity - u1));                       //ALPHA GEOMETRIC  In radians
                ad = Sections[l].AbsEccentricity * Math.Cos(lPI - ad) + Math.Sqrt(Math.Pow(Sections[l].HoleRadius, 2) - Math.Pow(Sections[l].AbsEccentricity * Math.Sin(lPI - ad), 2));
              }
              else
              {
                if (u1 <= (Sections[l].HoleRadius - Sections[l].AbsEccentricity + Sections[l].PipeRadius))
                {
                  ad = (Math.Sqrt(Math.Pow(Sections[l].PipeRadius, 2) - Math.Pow((Sections[l].HoleRadius - Sections[l].AbsEccentricity) - u1, 2)));
                  af = Math.Sqrt(Math.Pow(Sections[l].HoleRadius, 2) - Math.Pow((Sections[l].HoleRadius - u1), 2)) - ad;                                      //FIND CHORD
                  af = af / 2 + ad;                                                 //HALF THE CHORD
                  ad = Math.Atan(af / (u1 - ((Sections[l].HoleRadius - Sections[l].AbsEccentricity))));                       //ALPHA GEOMETRIC  In radians
                  ad = Sections[l].AbsEccentricity * Math.Cos(ad) + Math.Sqrt(Math.Pow(Sections[l].HoleRadius, 2) - Math.Pow(Sections[l].AbsEccentricity * Math.Sin(ad), 2));
                }
                else
                {
                  af = (Math.Sqrt(Math.Pow(Sections[l].HoleRadius, 2) - Math.Pow(Sections[l].HoleRadius - u1, 2))) / 2;              //HALF THE CHORD
                  ad = Math.Atan(af / (u1 - (Sections[l].HoleRadius - Sections[l].AbsEccentricity)));                     //ALPHA GEOMETRIC  In radians
                  ad = Sections[l].AbsEccentricity * Math.Cos(ad) + Math.Sqrt(Math.Pow(Sections[l].HoleRadius, 2) - Math.Pow(Sections[l].AbsEccentricity * Math.Sin(ad), 2));
                }
              }
            }
            // suc marks that LUMBAI failed at this height. The section then reuses the bed heights
            // saved in hd.
            suc = false;
            // Copies are passed so the marching loop does not disturb the alm/bai guesses shared
            // with MUA.
            double a1 = alm;
            double b1 = bai;
            double ur = LUMBAI(YieldPoint, ud, RotationRadPerSec, t, ad, Sections[l].PipeRadius / ad, ref a1, ref b1);
            // LUMBAI returns 0 only after more than 750 iterations without converging.
            if (ur == 0)
            {
              suc = true;
              break;
            }
            // Local fluid velocity at the candidate point. The ratio handed to HE is the distance
            // from the offset centre to the point, divided by ad.
            ue = HE(a1, b1, t, ad, Math.Sqrt(Math.Pow(af, 2) + Math.Pow((Sections[l].HoleRadius - Sections[l].AbsEccentricity - u1), 2)) / ad, YieldPoint, ud);
            // A zero velocity is replaced by 1E-06, so the ue squared terms below never vanish
            // exactly.
            if (ue == 0)
              ue = 1E-06;

            // ut is the drag-type lift, ui the inertial lift, wm and wc the weights of displaced
            // mud and of the cutting, and vc the yield-stress resistance. vq is a fixed shape
            // factor for a 30 degree (0.5236 rad) contact angle.
            double ut = (4 * ud1 * (CuttingDensity * G - dpdl - ps * G)) / (3 * ps * Math.Pow(ue, 2)) * lPI * Math.Pow(ud1, 2) * ps / 8;
            double ui = 0.282743334 * Math.Pow(ud1, 2) * ps / 8;
            double wm = G * ps * lPI * Math.Pow(ud1, 3) / 6;
            double wc = G * CuttingDensity * lPI * Math.Pow(ud1, 3) / 6;
            double vq = 0.5235987666666667 + 1.0471975333333332 * Math.Pow(Math.Sin(0.5235987666666667), 2) - Math.Cos(0.5235987666666667) * Math.Sin(0.5235987666666667);
            double vc = lPI * Math.Pow(ud1, 2) * YieldPoint / 2 * vq;

            // At inc of 60 degrees or more, moments about the contact point are compared, and the
            // loop stops once the lift moment reaches the weight moment. Below 60 degrees a force
            // balance along the inclination is used instead.
            if (inc >= 1.0471975333333334)
            {
              double lx = ud1 / 2 * Math.Cos(0.5235987666666667);
              double ly = ud1 / 2 * Math.Sin(0.5235987666666667);
              double lw = ud1 / 2 * Math.Cos(inc - 0.5235987666666667);
              double liftMoment = lx * (ut * Math.Pow(ue, 2) - dpdl * lPI * Math.Pow(ud1, 3) / 6) + ly * (ui * Math.Pow(ue, 2) - vc);
              double weightMoment = lw * (wc - wm);
              if (liftMoment >= weightMoment)
                break;
            }
            else
            {
              if (ui * Math.Pow(ue, 2) - vc + (wm - wc) * Math.Sin(inc) >= 0)
                break;
            }
          }

          // Beds are computed only for Angle above 25. Otherwise all bed heights are zero, so
          // test, tst, ai and ac all become 0 and no bed areas result.
          if (Sections[l].Angle > 25)
          {
            if (suc)
            {
              vf = hd[0];
              vh = hd[1];
              pipeBottom = hd[2];
              pipeTop = hd[3];
            }
            else
            {
              // The static bed reaches the stopping height, and the total bed is two cutting
              // diameters higher. pipeBottom is the clearance under the eccentric pipe.
              vh = u1;
              vf = vh + 2 * ud1;
              pipeBottom = (Sections[l].HoleRadius - Sections[l].AbsEccentricity - Sections[l].PipeRadius);
              pipeTop = 2 * ud1 + pipeBottom;
              hd[1] = vh;
              hd[0] = vf;
              hd[3] = pipeTop;
              hd[2] = pipeBottom;
            }
          }
          else
          {
            vf = 0;
            vh = 0;
            pipeBottom = 0;
            pipeTop = 0;
            hd[1] = vh;
            hd[0] = vf;
            hd[3] = pipeTop;
            hd[2] = pipeBottom;
          }
          // Half-angles of the bed chords seen from the hole centre, acos(1 - h / R). For example,
          // h = R gives pi/2, and h = 0 gives 0.
          test = Math.Acos(1 - vf / Sections[l].HoleRadius);
          tst = Math.Acos(1 - vh / Sections[l].HoleRadius);
          // STEP 26: FINDING OUT WHETHER PIPE IS ABOVE BED        
          if (vf <= pipeBottom)
          {
            ai = 0;
            ac = 0;
          }
          else
          {
            // ai and ac are the pipe's half-angles cut by the total-bed and static-bed surfaces.
            // Each is 0 when its surface lies below the pipe and lPI when it lies above the pipe.
            if (vf <= pipeTop)
            {
              ai = Math.Acos((Sections[l].HoleRadius - Sections[l].AbsEccentricity - vf) / Sections[l].PipeRadius);
              ac = 0;
            }
            else
            {
              if (vf <= (((Sections[l].HoleRadius - Sections[l].AbsEccentricity) + Sections[l].PipeRadius)))
              {
                ai = Math.Acos((Sections[l].HoleRadius - Sections[l].AbsEccentricity - vf) / Sections[l].PipeRadius);
                ac = Math.Acos((Sections[l].HoleRadius - Sections[l].AbsEccentricity - vh) / Sections[l].PipeRadius);
              }
              else
              {
                if (vh <= Sections[l].HoleRadius - Sections[l].AbsEccentricity + Sections[l].PipeRadius)
                {
                  //PIPE BELOW CENTER
                  ai = lPI;
                  ac = Math.Acos((Sections[l].HoleRadius - Sections[l].AbsEccentricity - vh) / Sections[l].PipeRadius);
                }
                else
                {
                  //PIPE ABOVE CENTER
                  ai = lPI;
                  ac = lPI;
                }
              }
            }
          }
          // STEP 27: CALCULATING CROSSSECTION OF FLOW AREA
          // ANNULAR AREA
          double vv = Math.Pow(Sections[l].HoleRadius, 2) * ((tst)-Math.Sin(tst) * Math.Cos(tst)) - Math.Pow(Sections[l].PipeRadius, 2) * (ac - Math.Sin(ac) * Math.Cos(ac));
          // Circular-segment areas R^2 * (theta - sin theta * cos theta), with the submerged pipe
          // segment removed. vv is the static bed, vpe the moving bed, vd1 the full annulus and vs
          // the open flow area.
          double vpe = Math.Pow(Sections[l].HoleRadius, 2) * ((test)-Math.Sin(test) * Math.Cos(test)) - Math.Pow(Sections[l].PipeRadius, 2) * (ai - Math.Sin(ai) * Math.Cos(ai)) - vv;
          double vd1 = lPI * (Math.Pow(Sections[l].HoleRadius, 2) - Math.Pow(Sections[l].PipeRadius, 2));
          double vs = vd1 - vpe - vv;         // FLOW CROSS SECTIONAL AREA

          // In inclined sections the return velocity uses the annulus minus the static bed.
          // Otherwise it is computed from FlowRate and the sizes converted with the Consts
          // factors.
          if (Sections[l].Angle > 25)
          {
            vd = q / (lPI * (Math.Pow(Sections[l].HoleRadius, 2) - Math.Pow(Sections[l].PipeRadius, 2)) - vv);
          }
          else
          {
            vd = 24.5 * FlowRate / (Math.Pow(Sections[l].HoleSize * Consts.InchesInMeter, 2) - Math.Pow(Sections[l].PipeSize * Consts.InchesInMeter, 2)) / 60 * Consts.MetersInFeet;
            //m/s
          }

          //FIND WETTED WALL LENGTH OF HOLE & PIPE,  AND WETTED ANNULUS DIAMETER
          double vb = 6.2831852 * Sections[l].HoleRadius - 2 * Sections[l].HoleRadius * tst;                          //    HOLE LENGTH
          // Wetted perimeters. 6.2831852 is 2 * lPI, and the arcs inside the static bed are
          // removed from the hole and pipe circumferences.
          double vo = 6.2831852 * Sections[l].PipeRadius - 2 * Sections[l].PipeRadius * ac;                          //    PIPE LENGTH
          double vm = 2 * (Sections[l].HoleRadius * Math.Sin(tst) - Sections[l].PipeRadius * Math.Sin(ac));            //    BED SURFACE
          // Hydraulic diameter, 4 * area / wetted perimeter, over the moving-bed and open areas.
          // It feeds a second friction-factor iteration.
          double vp = 4 * (vpe + vs) / (vm + vb + vo);
          re = ps * vp * vd / ud;
          do
          {
            prev = f;
            f = Math.Pow(1 / ((4.53 * Math.Log(re * Math.Sqrt(f))) / Math.Log(10) - 2.3), 2);
          }
          while (Math.Abs(prev - f) > 1E-07);

          // Settling velocity over 0.4 times the friction velocity. Between 0.25 and 5, susp rises
          // by 0.23 per unit; for example, a ratio of 1.25 gives 0.23.
          double ratio = sv / (0.4 * vd * Math.Pow(f / 2, 0.5));
          double susp;
          if (ratio <= 0.25)
            susp = 0;
          else if (ratio <= 5)
            susp = 0.23 * (ratio - 0.25);
          else
            susp = 1;

          if (susp > 0)
          {
            // Suspended case: concentration from ROP and return velocity, scaled by m. The first
            // earlier section with nonzero Q sets this section's AC. Without one, this section
            // computes its own Q.
            double cd = lPI * Math.Pow(Sections[l].HoleRadius, 2) * ROPsec / (ROPsec * vd1 + vd * vd1) * m;
            int j = 0;
            for (; j < l; j++)
            {
              if (Sections[j].Q != 0)
                break;
            }
            if (j < l)
            {
              Sections[l].AC = Sections[j].Q / vd1;
            }
            else
            {
              Sections[l].Q = vd1 * cd;
              Sections[l].AC = Sections[l].Q / vd1;
            }
            ah = Sections[l].AC;
          }
          else
          {
            // Bed case: Q is 46 percent of the moving-bed area, and AC adds 53 percent of the
            // static bed, both over the annulus.
            Sections[l].Q = 0.46 * vpe;
            Sections[l].AC = (Sections[l].Q + 0.53 * vv) / vd1;
            ah = Sections[l].Q / (vd1 - vv);
          }

          // Pressure gradient made positive, then corrected for the cuttings load by the
          // suspension regime: fully suspended, partly suspended, or bed-borne.
          t = Math.Abs(t);
          if (susp == 1)
          {
            pg = t + (CuttingDensity - ps) / ps * 0.75 * ah;
          }
          else if (susp > 0)
          {
            double rhoMix = ps + (1 - susp) * (CuttingDensity - ps) * ah;
            pg = t * rhoMix / ps * 0.85 + susp * ah * 0.75 * (CuttingDensity - ps) / ps;
          }
          else
          {
            pg = t * (1 - ah * (CuttingDensity - ps) / ps);
          }

          // Width of the moving-bed surface and the wetted length along the moving bed, both used
          // in the bed force balance.
          double wt = 2 * (Sections[l].HoleRadius * Math.Sin(test) - Sections[l].PipeRadius * Math.Sin(ai));
          double wl = 2 * Sections[l].HoleRadius * (test - tst) + 2 * Sections[l].PipeRadius * (ai - ac);
          // Same Reynolds number as re above. Below 2100 the laminar value 16/Re is used;
          // otherwise the friction-factor iteration runs again, starting from f.
          double ax = ps * vp * vd / ud;
          double b = f;
          if (ax < 2100)
          {
            b = 16 / ax;
          }
          else
          {
            double bn = Math.Pow(1 / ((4.53 * Math.Log(ax * Math.Pow(b, 0.5))) / Math.Log(10) - 2.3), 2);
            while (Math.Abs(b - bn) > 1E-07)
            {
              b = bn;
              bn = Math.Pow(1 / ((4.53 * Math.Log(ax * Math.Pow(b, 0.5))) / Math.Log(10) - 2.3), 2);
            }
            b = bn;
          }
          // Friction factor on the bed surface from the hydraulic diameter relative to the cutting
          // size.
          double ag = 2 / Math.Pow((4.06 * Math.Log(vp / ud1)) / Math.Log(10) + 3.36, 2);
          double h1 = G * (CuttingDensity - ps) * 0.46;
          double h2 = Sections[l].HoleRadius * (Math.Cos(tst) - Math.Cos(test)) * (Sections[l].HoleRadius * Math.Sin(tst) - Sections[l].PipeRadius * Math.Sin(ai));
          double vj = Math.Pow(Sections[l].PipeRadius, 2) * Math.Cos(ac) * (ai - ac) - Math.Pow(Sections[l].PipeRadius, 2) * (Math.Sin(ai) - Math.Sin(ac));
          double fw1 = h1 * (h2 + vj) * Math.Sin(inc);
          double fw2 = 4.9 * (CuttingDensity - ps) * 0.46;
          double h3 = test - tst - Math.Sin(2 * test) / 2 - Math.Sin(2 * tst) / 2;
          double vHoleCasing = Math.Pow(Sections[l].HoleRadius, 2) * (h3 + 2 * Math.Cos(test) * Math.Sin(tst));
          double h4 = ai - ac - Math.Sin(2 * ai) / 2 - Math.Sin(2 * ac) / 2;
          double h5 = Math.Pow(Sections[l].PipeRadius, 2) * (h4 + 2 * Math.Cos(ai) * Math.Sin(ac));
          fw2 = fw2 * (vHoleCasing + h5) * Math.Sin(inc);

          // STEP 32: CONSISTING OF TWO EQUATIONS TO BE SOLVED SIMULTANEOUSLY
          double h6 = (CuttingDensity - ps) * 0.46 * vpe * Math.Cos(inc);
          // The bed force balance gives h10 * v^2 + h11 * v + vf1 = 0 in the bed velocity v. It
          // combines the pressure force h7, fluid shear h9, weight components fw1 and fw2, and the
          // normal-load term h6.
          double h7 = ps * G * pg * vpe;
          // DENSITY OF CUTTINGS SUSPENDED IN FLOWING MUD
          double h8 = CuttingDensity * 0.46 + ps * 0.54;
          double h9 = ag * h8 * Math.Pow(ue, 2) * wt / 2;
          double h10 = ag * h8 * wt / 2 - b * h8 * (vm - wl) / 2;
          double h11 = -ag * h8 * wt * ue;
          double vf1 = h7 + h9 - fw1 - fw2 - h6;
          // Discriminant of that quadratic. The branches below pick the smallest non-negative root
          // and use 0 when none exists.
          double disc = Math.Pow(h11, 2) - 4 * h10 * vf1;

          // STEP 34: FINDING THE VELOCITY OF BED
          if (h10 == 0)
          {
            // Linear case: v = -vf1 / h11 when this is positive, otherwise 0.
            if (h11 == 0)
              Sections[l].VMB = 0;
            else if (-vf1 / h11 <= 0)
              Sections[l].VMB = 0;
            else
              Sections[l].VMB = -vf1 / h11;
          }
          else if (disc < 0)
          {
            Sections[l].VMB = 0;
          }
          else if (disc < 1E-06)
          {
            // A discriminant below 1E-06 is treated as a double root at -h11 / (2 * h10).
            if (-h11 / (h10 * 2) < 0)
              Sections[l].VMB = 0;
            else
              Sections[l].VMB = -h11 / (h10 * 2);
          }
          else
          {
            double v1 = (-h11 + Math.Sqrt(disc)) / (2 * h10);
            double v2 = (-h11 - Math.Sqrt(disc)) / (2 * h10);
            // Two distinct roots: a single non-negative one is taken, and if both are non-negative
            // the smaller is taken. For example, roots 0.3 and 1.2 give 0.3.
            if (v1 < 0 && v2 < 0)
              Sections[l].VMB = 0;
            else if (v1 < 0 && v2 >= 0)
              Sections[l].VMB = v2;
            else if (v1 >= 0 && v2 < 0)
              Sections[l].VMB = v1;
            else if (v1 > v2)
              Sections[l].VMB = v2;
            else
              Sections[l].VMB = v1;
          }

          // Mud-Filtrat velocity
          Sections[l].VF = (q - Sections[l].Q) / ((vd1 - vv) * (1 - ah));

          // Bed thresholds as chord angles for three and for two cutting diameters. A total bed
          // within three diameters counts as no bed.
          double minTotalAngle = Math.Acos((Sections[l].HoleRadius - 3 * ud1) / Sections[l].HoleRadius);
          double minStaticAngle = Math.Acos((Sections[l].HoleRadius - 2 * ud1) / Sections[l].HoleRadius);

          if (test <= minTotalAngle)
          {
            Sections[l].SummaryText = "No cuttings beds";
          }
          else
          {
            if (tst < minStaticAngle)
            {
              Sections[l].SummaryText = "Moving bed only";
            }
            else
            {
              if (tst >= minStaticAngle && Sections[l].VMB == 0)
              {
                Sections[l].SummaryText = "Static bed only";
              }
              else
              {
                if (tst >= minStaticAngle && Sections[l].VMB > 0)
                {
                  Sections[l].SummaryText = "Static & moving beds";
                }
              }
            }
          }

          // Angles are stored in degrees and heights in the marching units.
          Sections[l].TotalBedAngle = test * _180byPI;
          Sections[l].MotionlessBedAngle = tst * _180byPI;
          Sections[l].SWA3 = ai * _180byPI;
          Sections[l].SWA4 = ac * _180byPI;
          Sections[l].TotalBedHeight = vf;
          Sections[l].MovingBedHeight = vf - vh;
          Sections[l].MotionlessBedHeight = vh;
          Sections[l].ReturnVelocity = vd;
          // The callback gets the percentage of sections done; with 3 sections it receives 33, 66
          // and 100. Clearing sc cancels: the results are cleared and false is returned.
          bool sc = true;
          if (aCProgress != null)
          {
            aCProgress((l + 1) * 100 / Sections.Count, ref sc);
            if (!sc)
            {
              Sections.ClearResults();
              return false;
            }
          }
        }
      }
      catch (Exception e)
      {
        throw new System.Exception("Calculations is faild. Programm can't calculate this set of input data!", e);
      }
      return true;
    }

    // ANNULAR AREA
    //  VOLUME IN LAMINAR PART OF THE LOW VELOCITY ANNULUS
    public static double FAA(double r, double ke)
    {
      // Closed-form laminar volume term for a concentric annulus of outer radius r and radius
      // ratio ke. ke = 1 divides by Math.Log(1) = 0.
      return Math.Pow(r, 4) * ((1 - Math.Pow(ke, 4)) / 4 + Math.Pow(((Math.Pow(ke, 2)) - 1) / 2, 2) / Math.Log(ke));
    }

    //  FAA - INTEGRAND
    public double FC(double x, double a, double b, double yieldPoint, double p, double r)
    {
      // Integrand of HE1; a and b are the shear-profile parameters found by LUMBAI.
      return x * (x * x - a * a) * (1 - 2 * yieldPoint * Math.Pow(4 * b * b / Math.Pow(x, 4) + Math.Pow(p * r * (x * x - a * a), 2) / (4 * x * x), -0.5));
    }

    //VOLUME IN LAMINAR PART OF THE LOW VELOCITY ANNULUS
    public double HE1(double a, double b, double p, double r, double KE, double yieldPoint, double viscosity)
    {
      // Composite Simpson's rule over [KE, 1] with 40 steps of (1 - KE) / NN. Each of the 20
      // passes adds one 4-weight and one 2-weight point. Since the last pass adds 2 * FC(1), one
      // FC(1) is subtracted so the end point has weight 1. The sum times step / 3 is divided by
      // viscosity.
      double A;
      double SH;
      double C;

      A = (1 - KE) / NN;
      C = KE;
      SH = FC(C, a, b, yieldPoint, p, r);

      for (int K = 1; K <= 20; K++)
      {
        C += A;
        SH += 4 * FC(C, a, b, yieldPoint, p, r);
        C += A;
        SH += 2 * FC(C, a, b, yieldPoint, p, r);
      }

      C = 1;
      SH = SH - FC(C, a, b, yieldPoint, p, r);
      return (SH * A) / 3 / viscosity;
    }

    // AREA OF FORCES NEEDED TO MOVE THE BED
    public double MUA(double YieldPoint,
                      double viscosity,
                      double r1,
                      double r2,
                      double absEccentricity,
                      ref double p,
                      double W,
                      double s,
                      ref double ALM,
                      ref double BAI)
    {
      // Integrates over the eccentric annulus by angle D from 0 to pi, in 40 Simpson steps of
      // 0.078539815 (lPI / 40). At each D, R is the distance from the offset centre to the hole
      // wall and KE = r1 / R. LUMBAI is solved there, then FAA and HE1 are accumulated.
      double A;
      double R;
      double KE;
      double D;
      double VAZ;
      double V;
      double VAS;

      A = 0.078539815;
      // At D = 0 the wall is farthest, R = r2 + absEccentricity. At D = pi, R = r2 -
      // absEccentricity.
      R = r2 + absEccentricity;
      KE = r1 / R;
      D = 0;
      // LUMBAI refines ALM and BAI in place at each angle, so each solve starts from the previous
      // angle's result. Its iteration count is ignored.
      LUMBAI(YieldPoint, viscosity, W, p, R, KE, ref ALM, ref BAI);
      VAZ = FAA(R, KE);
      V = HE1(ALM, BAI, p, R, KE, YieldPoint, viscosity) * Math.Pow(R, 4);
      VAS = V;

      // AE IS THE ECCENTRICITY 
      for (int L = 1; L <= 20; L++)
      {
        D += A;
        R = absEccentricity * Math.Cos(D) + Math.Sqrt(Math.Pow(r2, 2) - Math.Pow(absEccentricity * Math.Sin(D), 2));
        KE = r1 / R;
        LUMBAI(YieldPoint, viscosity, W, p, R, KE, ref ALM, ref BAI);
        VAZ = VAZ + 4 * FAA(R, KE);
        V = HE1(ALM, BAI, p, R, KE, YieldPoint, viscosity);
        V *= Math.Pow(R, 4);
        VAS = VAS + 4 * V;
        D = D + A;
        R = absEccentricity * Math.Cos(D) + Math.Sqrt(Math.Pow(r2, 2) - Math.Pow(absEccentricity * Math.Sin(D), 2));
        KE = r1 / R;
        LUMBAI(YieldPoint, viscosity, W, p, R, KE, ref ALM, ref BAI);
        VAZ = VAZ + 2 * FAA(R, KE);
        V = HE1(ALM, BAI, p, R, KE, YieldPoint, viscosity);
        V = V * Math.Pow(R, 4);
        VAS = VAS + 2 * V;
      }

      D = lPI;
      R = absEccentricity * Math.Cos(D) + Math.Sqrt(Math.Pow(r2, 2) - Math.Pow(absEccentricity * Math.Sin(D), 2));
      KE = r1 / R;
      LUMBAI(YieldPoint, viscosity, W, p, R, KE, ref ALM, ref BAI);
      VAZ = VAZ - FAA(R, KE);
      V = HE1(ALM, BAI, p, R, KE, YieldPoint, viscosity) * Math.Pow(R, 4);
      VAS = VAS - V;
      // Both sums get the Simpson step factor A / 3. p is set to -2 * s / VAS, and the return
      // value is the ratio of the plain annulus volume to the yield-stress volume.
      VAZ = (VAZ * A) / 3;
      VAS = (VAS * A) / 3;
      p = -2 * s / VAS;
      return VAZ / VAS;
    }

    /// <summary>
    /// Values with magnitude up to 1 are returned unchanged. Larger ones are rounded to 14 -
    /// floor(log10|x|) decimals, kept between 0 and 15. For example, 1234.5678 has r = 3 and is
    /// rounded to 11 decimals.
    /// </summary>
    public static double ToVB(double aValue)
    {
      if (Math.Abs(aValue) <= 1)
        return aValue;
      int r = (int)Math.Floor(Math.Log10(Math.Abs(aValue)));
      return Math.Round(aValue, Math.Max(0, Math.Min(14 - r, 15)));
    }

    // FORCE TO KEEP CUTTINGS IN SUSPENSION

    // FOR X, TO USE IN FUNCTION HE
    public double FS1(double x, double a, double b, double yieldPoint, double p, double r)
    {
      // Integrand of the first residual in SUBLUMBAI.
      return b * (1 - 2 * yieldPoint * Math.Pow(4 * b * b / Math.Pow(x, 4) + Math.Pow(p * r * (x * x - a * a), 2) / (x * x), -0.5)) / (Math.Pow(x, 3));
    }

    // FOR X, TO USE IN FUNCTION HE
    public double FS2(double x, double a, double b, double yieldPoint, double p, double r)
    {
      // Integrand of the second residual in SUBLUMBAI.
      return p * r * r * (x * x - a * a) * (1 - yieldPoint * Math.Pow(b * b / Math.Pow(x, 4) + Math.Pow(p * r * (x * x - a * a), 2) / (4 * x * x), -0.5)) / x;
    }

    // TO FIND Y1 AND Y2, USED IN LUMBAI FUNCTION
    public void SUBLUMBAI(double yieldPoint,
                          double viscosity,
                          double W,
                          double p,
                          double r,
                          double KE,
                          double a,
                          double b,
                          ref double y1,
                          ref double y2)
    {
      // Simpson integration of FS1 and FS2 over [KE, 1] with the same weighting as HE1. It gives
      // residuals y1 (plus the rotation speed W) and y2, which LUMBAI drives toward zero.
      double A, B, C;
      double S1;
      double S2;

      A = NN;
      C = (1 - KE) / A;
      B = KE;
      S1 = FS1(B, a, b, yieldPoint, p, r);
      S2 = FS2(B, a, b, yieldPoint, p, r);

      for (int K = 1; K <= 20; K++)
      {
        B = B + C;
        S1 = S1 + 4 * FS1(B, a, b, yieldPoint, p, r);
        S2 = S2 + 4 * FS2(B, a, b, yieldPoint, p, r);
        B = B + C;
        S1 = S1 + 2 * FS1(B, a, b, yieldPoint, p, r);
        S2 = S2 + 2 * FS2(B, a, b, yieldPoint, p, r);
      }

      B = 1;
      S1 = S1 - FS1(B, a, b, yieldPoint, p, r);
      S2 = S2 - FS2(B, a, b, yieldPoint, p, r);
      S1 = (S1 * C) / 3;
      S2 = (S2 * C) / 3;
      y1 = S1 / viscosity + W;
      y2 = S2 / 2 / viscosity;
    }

    // FIND THE SHEAR PROFILE TAU0 A1 NAD TAU0 A0
    public long LUMBAI(double yieldPoint,
                       double viscosity,
                       double W,
                       double p,
                       double r,
                       double KE,
                       ref double a,
                       ref double b)
    {
      // Searches a and b, changing them in place, until y1^2 + y2^2 is at most EPSL. Returns the
      // iteration count, which is at least 1 on success. Returns 0 when the count passes 750,
      // leaving a and b at their last trial values.
      long iterations = 1;
      double H = 1E-06;
      double EPSL = 0.005;
      double error = 1;
      double y1 = 0;
      double y2 = 0;
      while (error > EPSL)
      {
        SUBLUMBAI(yieldPoint, viscosity, W, p, r, KE, a, b, ref y1, ref y2);
        error = (ToVB(y1 * y1 + y2 * y2));
        if (error > EPSL)
        {
          // CT collects the squared finite-difference slopes for a Gauss-Newton-style step in both
          // parameters.
          double CT = 0;
          double HB = b;
          iterations = iterations + 1;
          if (iterations > 750)
            return 0;

          // After 400 iterations the tolerance is loosened tenfold, from 0.005 to 0.05.
          if (iterations > 400)
            EPSL = 0.05;

          // Relative step H = 1E-06 on b gives the slope E1. If the stepped b already meets the
          // tolerance it is kept, and E1 becomes the new error.
          b = (1 + H) * HB;
          SUBLUMBAI(yieldPoint, viscosity, W, p, r, KE, a, b, ref y1, ref y2);
          double rh = (ToVB(y1 * y1 + y2 * y2));
          double E1 = (ToVB((rh - error) / (H * HB)));
          if (rh <= EPSL)
          {
            error = E1;
          }
          else
          {
            // Otherwise b is restored and a is probed the same way. If neither probe meets the
            // tolerance, both are moved by error / CT times their slope. CT of zero is replaced by
            // 1E-07 to avoid dividing by zero.
            b = HB;
            CT = ToVB(CT + E1 * E1);
            HB = a;
            a = (1 + H) * HB;
            SUBLUMBAI(yieldPoint, viscosity, W, p, r, KE, a, b, ref y1, ref y2);
            double k = (ToVB(y1 * y1 + y2 * y2));
            double E2 = (ToVB((k - error) / (H * HB)));
            if (k > EPSL)
            {
              a = HB;
              CT = ToVB(CT + E2 * E2);
              if (CT == 0)
                CT = 1E-07;
              b = ToVB(b - error / CT * E1);
              a = ToVB(a - error / CT * E2);
            }
            else
            {
              error = E2;
            }
          }
        }
      }
      return iterations;
    }

    #region HE2 Function
    // TO FIND HE  USED IN HE FUNCTION
    public double FX(double x, double a, double b, double yieldPoint, double p, double r)
    {
      // The yieldPoint argument is replaced by the fitted tau0 from Get_t0_Pa, so the yieldPoint
      // passed to HE does not affect its result.
      yieldPoint = Get_t0_Pa();
      return r * r * (x * x - a * a) * (1 - yieldPoint * Math.Pow(b * b / Math.Pow(x, 4) + Math.Pow(p * r * (x * x - a * a), 2) / (4 * x * x), -0.5)) / x;
    }

    //  ANOTHER FUNCTION TO FIND THE MEAN FRICTIONAL STRESS IN THE HOLE  (ST0)  USED IN THE FUNCTION HE
    public double HE(double a, double b, double p, double r, double KE, double yieldPoint, double viscosity)
    {
      // Simpson integration of FX over [KE, 1], as in HE1, scaled by p / (2 * viscosity) and
      // negated.
      double A, B;
      double T;
      A = (1 - KE) / NN;
      B = KE;
      T = FX(B, a, b, yieldPoint, p, r);
      for (int K = 1; K <= 20; K++)
      {
        B = B + A;
        T = T + 4 * FX(B, a, b, yieldPoint, p, r);
        B = B + A;
        T = T + 2 * FX(B, a, b, yieldPoint, p, r);
      }

      B = 1;
      T = T - FX(B, a, b, yieldPoint, p, r);
      T = T * A / 3 * p / (2 * viscosity);
      return -T;
    }
    #endregion

    public List<Result> Results
    {
      get { return fResults; }
      set { fResults = value; }
    }

    private double fTau0;
    private double fK, fN;

    /// <summary>
    /// Shear rates in the same order as GetShearStress, from the 600 reading down to the 3 reading.
    /// </summary>
    private static double[] ShearRate =
            new double[] { 1021.8, 510.9, 340.6, 170.3, 10.22, 5.11 };

    private double[] GetShearStress()
    {
      return new double[] { R600 * stressFactor, R300 * stressFactor, R200 * stressFactor, R100 * stressFactor, R6 * stressFactor, R3 * stressFactor };
    }

    /// <summary>
    /// Yield stress estimate. X3 is the stress interpolated linearly between the R100 and R6 points
    /// at the geometric mean rate sqrt(1021.8 * 5.11), about 72.3. Then tau0 = (X3^2 - stress600 *
    /// stress3) / (2 * X3 - stress3 - stress600). It divides by zero when 2 * X3 equals stress3 +
    /// stress600.
    /// </summary>
    private double Get_t0()
    {
      double[] b = GetShearStress();

      double geo_mean = Math.Sqrt(ShearRate[0] * ShearRate[5]);
      double X3 = b[4] + (b[3] - b[4]) / (ShearRate[3] - ShearRate[4]) * (geo_mean - ShearRate[4]);
      return (Math.Pow(X3, 2) - (b[0] * b[5])) / ((2 * X3) - b[5] - b[0]);
    }

    protected double Get_t0_Pa()
    {
      return fTau0 * 0.4788026;
    }

    /// <summary>
    /// Stress above the yield value at each of the six rates. A value at or below zero makes
    /// Math.Log10 return -Infinity or NaN later, and that carries into n and K.
    /// </summary>
    private double[] Get_tt0(double t0)
    {
      double[] b = GetShearStress();
      double[] X5 = new double[6];

      for (int i = 0; i < 6; i++)
        X5[i] = b[i] - t0;
      return X5;
    }

    /// <summary>
    /// Sums of log10 values over the six points for a least-squares line of log(stress - tau0)
    /// against log(shear rate).
    /// </summary>
    private void GetLogSumsForN(out double tt0log_sum, out double tt0logsrlog_sum, out double srlog2_sum,
      out double srlog_sum)
    {
      // calculates sums for equation n(X5)

      double[] X5 = Get_tt0(fTau0);

      tt0log_sum = 0;
      tt0logsrlog_sum = 0;
      srlog2_sum = 0;
      srlog_sum = 0;

      for (int i = 0; i < 6; i++)
      {
        tt0log_sum = tt0log_sum + Math.Log10(X5[i]);
        tt0logsrlog_sum = tt0logsrlog_sum + Math.Log10(X5[i]) * Math.Log10(ShearRate[i]);
        srlog2_sum = srlog2_sum + Math.Pow(Math.Log10(ShearRate[i]), 2);
        srlog_sum = srlog_sum + Math.Log10(ShearRate[i]);
      }
    }
    private double Getn()
    {
      double srlog2_sum, srlog_sum, tt0log_sum, tt0logsrlog_sum;

      GetLogSumsForN(out tt0log_sum, out tt0logsrlog_sum, out srlog2_sum, out srlog_sum);

      // Least-squares slope of that line with six points. This is the flow index n.
      return (tt0log_sum * srlog_sum - 6 * tt0logsrlog_sum) /
        (Math.Pow(srlog_sum, 2) - 6 * srlog2_sum);
    }

    private void GetLogSumsForK(out double srlog_sum, out double tt0log_sum)
    {
      double[] X5 = Get_tt0(fTau0);
      srlog_sum = 0;
      tt0log_sum = 0;

      for (int i = 0; i < 6; i++)
      {
        srlog_sum = srlog_sum + Math.Log10(ShearRate[i]);
        tt0log_sum = tt0log_sum + Math.Log10(X5[i]);
      }
    }
    private double Getk()
    {
      double srlog_sum, tt0log_sum;
      GetLogSumsForK(out srlog_sum, out tt0log_sum);
      // Intercept of the same line, the mean of y minus n times the mean of x. Math.Exp(2.303 * x)
      // is close to 10^x and gives K.
      return Math.Exp(2.303 * ((tt0log_sum - Getn() * srlog_sum) / 6));
    }
    private double Getk_Pa_s()
    {
      return fK * 1E-01;
    }
    /// <summary>
    /// K scaled by 0.1, then raised to 1 / n.
    /// </summary>
    private double GetKn_Visc()
    {
      return Math.Pow(Getk_Pa_s(), 1 / fN);
    }

    public void RecalcValues()
    {
      RecalcFluidParams();
    }

    /// <summary>
    /// Order matters: n is fitted around the new tau0, and Getk recomputes n itself from that tau0.
    /// </summary>
    private void RecalcFluidParams()
    {
      fTau0 = Get_t0();
      fN = Getn();
      fK = Getk();
    }

    public double n
    {
      get { return fN; }
    }

    public double K
    {
      get { return fK; }
    }

    public double tau0
    {
      get { return fTau0; }
    }
  }
}
