/*
 * Simulates changing temperatures in and around a wellbore on a grid of cells, each with a type
 * and properties held in dTable. Rows are depth intervals of DepthStep feet, and columns are
 * concentric rings bounded by the radius list. Setting DataSource sizes every array to the maximum
 * depth and loads the starting cell data and temperatures. Each Execute call then refreshes
 * drilling data from the source, saves currTemp into prevTemp, and walks the columns from the axis
 * outward. For each column, the builder for each row's cell type writes one row of a tridiagonal
 * depth system into factors and phi, and Thomas solves it into currTemp, so a column sees this
 * step's values inside it and last step's values outside it.
 */
using System;
using CalcLibrary.Hydraulic;
using System.Collections.Generic;

namespace CalcLibrary.HeatTransfere
{
    public class Calculator
    {

        #region Private fields
        /// <summary>
        /// Supplies depths, drilling parameters, mud data, pressure losses, cell properties and
        /// reference temperatures; it must be set before Execute, because its setter runs
        /// InitializeData.
        /// </summary>
        private IDataSource dataSource;

        /// <summary>
        /// Temperatures at the start of the current step, filled from currTemp by Execute; the
        /// equation builders read a cell's own old value and its outer neighbour (Col + 1) from
        /// here.
        /// </summary>
        private double[,] prevTemp;

        /// <summary>
        /// Temperatures being solved, indexed [row, column]; inner neighbours (Col - 1) are read
        /// from here because their column has already been solved this step.
        /// </summary>
        private double[,] currTemp;

        /// <summary>
        /// Tridiagonal coefficients of the column being solved: [0, r] multiplies the row above,
        /// [1, r] the cell itself and [2, r] the row below.
        /// </summary>
        private double[,] factors;

        /// <summary>
        /// Right-hand side of each row, so that factors[0,r]*T[r-1] + factors[1,r]*T[r] +
        /// factors[2,r]*T[r+1] = phi[r].
        /// </summary>
        private double[] phi;

        /// <summary>
        /// Step length in hours; every heat-storage term ρ·c/Δt divides by it.
        /// </summary>
        private double timeStep;

        /// <summary>
        /// Number of active rows, ceil(current depth / DepthStep); the arrays can be larger because
        /// they are sized for the maximum depth.
        /// </summary>
        private int rowCount;

        private double depthStep = 50; //distance step in feet

        /// <summary>
        /// Outer radius of each column after InitializeData; column j spans radiuses[j-1] to
        /// radiuses[j], and column 0 runs from the axis.
        /// </summary>
        internal List<double> radiuses = new List<double>();
        #endregion

        #region Public properties

        /// <summary>
        /// Returns the array itself, so callers see later steps and any change they make reaches
        /// the solver.
        /// </summary>
        public double[,] CurrTemp
        {
            get { return currTemp; }
        }
        /// <summary>
        /// Execute overwrites this from its time span on every call.
        /// </summary>
        public double TimeStep
        {
            get { return timeStep; }
            set { timeStep = value; }
        }
        /// <summary>
        /// InitializeData sizes the arrays from it, and UpDateData, GetDZ and the depth lookups
        /// divide by it.
        /// </summary>
        public double DepthStep
        {
            get { return depthStep; }
            set { depthStep = value; }
        }
        #endregion

        #region Initializtion

        /// <summary>
        /// Drilling state, refreshed from the data source by UpDateData on every step.
        /// </summary>
        private double currDepth;
        private double currFlowRate;
        /// <summary>
        /// Source temperature at the current depth and radial position 0; casing, other-annulus and
        /// formation columns use it as the value below their bottom row.
        /// </summary>
        private double currGeothermalTemp;
        private double currTorque;
        /// <summary>
        /// Read by GetHeatGeneration as the percentage of rotary power delivered at the bit.
        /// </summary>
        private double torqueOnBit;
        private double currROP;
        private double currRPM;
        internal InitialData[,] dTable;

        /// <summary>
        /// Reads new drilling data and the active row count, reloads the properties of cells not
        /// already typed CasingString or Formation, and, when TakeTemp is true, resets their
        /// temperatures from the source. When depth has grown, it also blends the bottom row with
        /// newly drilled formation.
        /// </summary>
        private void UpDateData(bool TakeTemp)
        {
            double OldDepth = currDepth;
            // GetDZ here still uses the old currDepth, so OldDZ is the bottom row's thickness
            // before this update.
            double OldDZ = GetDZ(RowCount - 1);
            currDepth = dataSource.GetDepth();
            // OldDepth now holds the depth drilled since the last call, e.g. 1000 to 1020 gives
            // 20.
            OldDepth = currDepth - OldDepth;
            currFlowRate = dataSource.GetFlowRate();
            currGeothermalTemp = dataSource.GetTemperature(currDepth, 0);
            currROP = dataSource.GetROP();
            currTorque = dataSource.GetTorque();
            torqueOnBit = dataSource.GetTorqueOnBit();
            currRPM = dataSource.GetRPM();
            int OldRowCount = rowCount;
            // E.g. depth 1020 with step 50 gives 21 rows, the last covering 1000 to 1020.
            rowCount = (int)(Math.Ceiling(currDepth / DepthStep));
            // When a new row has opened, the blend below weights the bottom temperature by the
            // drilled length instead of the old bottom-row thickness.
            if (RowCount > OldRowCount)
                OldDZ = OldDepth;
            double currCenter, currDepthCenter;
            int colCounter;
            for (int rowCounter = 0; rowCounter < RowCount; rowCounter++)
            {
                bool bFormationPair = false;
                for (colCounter = 0; colCounter < ColCount; colCounter++)
                {
                    // Cells already typed CasingString or Formation keep their properties and
                    // temperatures; only other cells are reloaded.
                    if (dTable[rowCounter, colCounter].Type != eCellType.CasingString &&
                        dTable[rowCounter, colCounter].Type != eCellType.Formation)
                    {
                        currCenter = ColCenter(colCounter);
                        // The bottom row is only GetDZ thick, so its centre lies halfway between
                        // its top and currDepth, e.g. 1010 for the 1000 to 1020 row.
                        currDepthCenter = (rowCounter == RowCount - 1) ? currDepth - ((currDepth - depthStep * rowCounter) / 2) : DepthStep * (rowCounter + 0.5);
                        if(TakeTemp)
                            currTemp[rowCounter, colCounter] = dataSource.GetTemperature(currDepthCenter, currCenter);
                        dataSource.FillInitialData(currDepthCenter, currCenter, ref dTable[rowCounter, colCounter]);
                        // After one reloaded cell in this row has come back as CasingString, any
                        // later one the source types CasingString is retyped Formation, so
                        // FirstCasingString handles the first one met from the axis.
                        if (dTable[rowCounter, colCounter].Type == eCellType.CasingString & bFormationPair)
                            dTable[rowCounter, colCounter].Type = eCellType.Formation;

                        bFormationPair |= dTable[rowCounter, colCounter].Type == eCellType.CasingString;
                        // A row that has just become active takes the temperatures of the row
                        // above as its starting values.
                        if (OldRowCount > 0)
                        {
                            if (rowCounter == OldRowCount) currTemp[rowCounter, colCounter] = currTemp[rowCounter - 1, colCounter];
                        }
                    }

                }
            }
            // A zero depth change, which includes the first call from InitializeData, skips the
            // blend.
            if (OldDepth == 0) return;
            // Source temperature at the middle of the newly drilled interval.
            double Temp1 = dataSource.GetTemperature(currDepth - OldDepth / 2, 0);
            int rowIndex1 = RowCount - 1;
            // Despite its name, this loop variable walks the columns of the bottom row.
            for (int rowCounter = 0; rowCounter < ColCount; rowCounter++)
            {
                // Weighted mix of the bottom temperature (weight OldDZ times the cell's heat
                // capacity) and Temp1 (weight OldDepth times the outermost column's heat
                // capacity). E.g. OldDZ 20, OldDepth 10, equal capacities, temperatures 100 and
                // 130 give (2000 + 1300) / 30 = 110.
                currTemp[rowIndex1, rowCounter] = ((CurrTemp[rowIndex1, rowCounter] * OldDZ * dTable[rowIndex1, rowCounter].HeatCapacity
                    + Temp1 * OldDepth * dTable[rowIndex1, ColCount - 1].HeatCapacity)/(OldDZ * dTable[rowIndex1, rowCounter].HeatCapacity
                    + OldDepth * dTable[rowIndex1, ColCount - 1].HeatCapacity));
            }
        }

        /// <summary>
        /// Builds the radial grid, allocates the arrays for the maximum depth and loads the first
        /// data and temperatures; since the DataSource setter calls it, reassigning the source
        /// rebuilds all state.
        /// </summary>
        public void InitializeData()
        {
            List<double> sourceRadiuses = dataSource.GetRadiuses();
            radiuses.Clear();
            // Duplicate radii are dropped so that no column has zero thickness.
            foreach (double d in sourceRadiuses)
                if (!radiuses.Contains(d))
                    radiuses.Add(d);
            radiuses.Sort();
            // Adds one ring beyond the largest source radius, twice as wide as the last gap, e.g.
            // radii 4 and 5 add 7; this needs at least two distinct source radii.
            radiuses.Add(radiuses[radiuses.Count - 1] + (radiuses[radiuses.Count - 1] - radiuses[radiuses.Count - 2]) * 2);
            // The radii 7 and 12 are appended after that ring, and the list is not sorted again.
            radiuses.Add(7);
            radiuses.Add(12);
            

            // Sizing rows for the maximum depth means the arrays never grow during drilling;
            // UpDateData then sets rowCount from the current depth.
            rowCount = (int)(Math.Ceiling(dataSource.GetMaxDepth() / DepthStep));
            
            dTable = new InitialData[RowCount, ColCount];

            prevTemp = new double[RowCount, ColCount];
            currTemp = new double[RowCount, ColCount];
            // Rows are the second index here, unlike in the temperature arrays.
            factors = new double[3, RowCount];
            phi = new double[RowCount];

            
            // Setting currDepth first makes UpDateData see a zero depth change.
            currDepth = dataSource.GetDepth();
            UpDateData(true);
            
          }
        #endregion

        #region Calculations heat
        /// <summary>
        /// Calculates the convective heat transfere coefficient
        /// </summary>
        /// <param name="aCol1">column of dTable</param>
        /// <param name="aCol2">column of dTable</param>
        /// <param name="aRow">row of dTable</param>
        /// <returns></returns>
        private double GetCHTCoeff(int aCol1, int aCol2, int aRow)
        {
            // r1 and r2 are the inner and outer radii of the flow area; each stays 0.0 unless a
            // case below sets it.
            double r1 = 0.0;
            double r2 = 0.0;
            IRPMData MudData;
            
            // Only fluid-facing types have mud data: InsidePipe uses the drill string mud, while
            // PipeWall and AnnularSection use the annular mud; any other type gets no convection
            // (0).
            switch (dTable[aRow, aCol1].Type)
            {
                case eCellType.InsidePipe: 
                    MudData = dataSource.GetInsidePipeMudData(GetDepthRowCenter(aRow));
                    break;
                case eCellType.PipeWall:
                case eCellType.AnnularSection: 
                    MudData = dataSource.GetAnnularMudData(GetDepthRowCenter(aRow));
                    break;
                default: return 0;
            }
            double gc = 32.17;         //ft/(lbm*s)
            // currFlowRate is per hour (GetHeatGeneration converts it from ft3/h), so dividing by
            // 3600 gives a per-second rate.
            double V = currFlowRate / 3600;  //ft3/s

            int idx = 0;
            // Bore against wall uses the pipe's full circle (r1 = 0); wall against annulus runs
            // from the pipe's outer radius to the outer edge of the annular run; annulus against
            // an outer cell runs from the run's inner edge to this column's radius. idx picks the
            // fluid cell whose properties are used, and any other pairing returns 0.
            if (dTable[aRow, aCol1].Type == eCellType.InsidePipe && dTable[aRow, aCol2].Type == eCellType.PipeWall)
            {
                r2 = radiuses[aCol1];
                idx = aCol1;
            }
            else if (dTable[aRow, aCol1].Type == eCellType.PipeWall && dTable[aRow, aCol2].Type == eCellType.AnnularSection)
            {
                r1 = radiuses[aCol1];
                r2 = GetOuterRaduisOfType(aCol2, aRow);
                idx = aCol2;
            }
            else if (dTable[aRow, aCol1].Type == eCellType.AnnularSection && dTable[aRow, aCol2].Type != eCellType.AnnularSection)
            {
                r1 = GetInnerRaduisOfType(aCol1, aRow);
                r2 = radiuses[aCol1];
                idx = aCol1;
            }
            else return 0;

            double h = 0.0;
            // Mean velocity: volumetric rate over the flow area π(r2² - r1²).
            double fV = V/(Math.PI*(Math.Pow(r2, 2) - Math.Pow(r1, 2)));    
            
            // A zero inner radius selects the pipe-flow correlation.
            if (r1 == 0) //1.Velocity|2.Velocity|3.Velocity
            {
                 // Power-law flow index n from the R600/R300 ratio (3.322 ≈ 1/log10 2); Kany is
                 // the consistency index converted with gc.
                 double RNO = 3.322 * Math.Log10(MudData.R600 / MudData.R300);
                            //k							                       k*(3*RNO+1)               k
                double Kany = (MudData.R600 / Math.Pow(1022, RNO) / 100 * gc *   Math.Pow((3 * RNO +1) / (4*RNO), RNO));

                // Effective viscosity at the flow's shear rate, then a Reynolds number with
                // diameter 2·r2.
                double Ki1 = Kany * Math.Pow(fV * (3*RNO + 1) / (RNO * r2), RNO - 1);
                double Reinolds1 = dTable[aRow, idx].Density *      (r2 * 2) * fV / Ki1;

                double Njus1 = dTable[aRow, aCol1].HeatCapacity * Kany / dTable[aRow, aCol1].ThermConduc * 3600 *
                     Math.Pow(8 * fV / 2/r2, RNO - 1);
                // Turbulent correlation Nu = 0.023·9350^(0.8(1−1/nⁿ))·Re^(0.8/nⁿ)·Njus1^0.4, then
                // h = Nu·k/(2·r2); this branch has no laminar case.
                double N1 = 0.023 * Math.Pow(9350, 0.8 * (1 - 1 / Math.Pow(RNO, RNO)));
                double N2 = Math.Pow(Reinolds1, 0.8 / Math.Pow(RNO, RNO));
                double N3 = Math.Pow(Njus1, 0.4);
                h = ((N1 * N2 * N3) * dTable[aRow, aCol1].ThermConduc / (r2 * 2));


            }
            else // 1.Velocity|1.2Velocity|1.3Velocity
            {
                // For annuli n comes from the R100/R3 ratio (0.657 ≈ 1/log10(100/3)).
                double RNO = 0.657 * Math.Log10(MudData.R100 / MudData.R3);
                //k							               k*(3*RNO+1)		k
                double Kany = ( (MudData.R100 / Math.Pow(170.2, RNO) / 100 * gc *  Math.Pow((3 * RNO + 1) / (4 * RNO), RNO)));

                // d1 is the gap width; the Reynolds number uses 2·d1 as the diameter.
                double d1 = r2 - r1;
               
                double d3 = 2 * (2 * RNO + 1) / (RNO * d1);
                double Ki1 = Kany *  Math.Pow(fV * d3, RNO - 1);
                
                double Reinolds1 = dTable[aRow, idx].Density * 2 * d1* fV / Ki1;
                // Below Reynolds 2100 the flow is treated as laminar and the Nusselt number
                // depends only on n; above it, the pipe correlation is reused with d1 in place of
                // r2.
                if (Reinolds1 < 2100)
                {
                    double Njus1 = 1.05 - 5 * RNO / (3 * RNO + 1) + 9 * RNO / (5 * RNO + 1) - 4 * RNO / (6 * RNO + 1);
                    var Njus2 = 6 / Njus1 * ((RNO + 1) / (3 * RNO + 1));
                    h = Njus2;
                    
                    
                } 
                else
                {
                    double Njus1 = dTable[aRow, idx].HeatCapacity * Kany / dTable[aRow, idx].ThermConduc * 3600 *
                     Math.Pow(8 * fV / 2 / d1, RNO - 1);
                    double N1 = 0.023 * Math.Pow(9350, 0.8 * (1 - 1 / Math.Pow(RNO, RNO)));
                    double N2 = Math.Pow(Reinolds1, 0.8 / Math.Pow(RNO, RNO));
                    double N3 = Math.Pow(Njus1, 0.4);
                    h = (N1 * N2 * N3);
                }

                // Converts the Nusselt number to a coefficient using the fluid's k over a
                // diameter: 2·r2 when aCol1 is the annulus, 2·r1 when it is the pipe wall.
                if (dTable[aRow, aCol1].Type == eCellType.AnnularSection)
                    h = h * dTable[aRow, idx].ThermConduc /(2* r2);
                else
                    h = h * dTable[aRow, idx].ThermConduc /(2*r1);
            }
            return h;
        }
        
        /// <summary>
        /// Heat released in a fluid cell over one step, in BTU; it is zero with no flow and for
        /// every type other than AnnularSection and InsidePipe.
        /// </summary>
        private double GetHeatGeneration(int Col, int Row)
        {
            double QL=0;
            if (currFlowRate == 0) 
                return QL;
            switch (dTable[Row, Col].Type)
            {
                case eCellType.AnnularSection:
                    // Pressure loss over the row's interval, from its top Row·depthStep to the top
                    // plus the row thickness.
                    QL = DataSource.GetAnnularPressureLoss(Row * depthStep, Row * depthStep + GetDZ(Row));
                    break;
                case eCellType.InsidePipe:
                    QL = DataSource.GetDrillStringPressureLoss(Row * depthStep, Row * depthStep + GetDZ(Row));
                    break;
                default: return 0;                                            
            }   
            // psi × gpm × 7/12000 (about 1/1714) gives hydraulic horsepower, e.g. 100 psi at 600
            // gpm gives 35 hp.
            QL = QL * Converter.FlowRate.ft3h_To_gpm(currFlowRate) * 7 / 12000;//gpm * psi = hp
            

            //переводим об/мин в рад/сек и умножаем на крутящий момент и делим на энергетический эквивалент
            double rotaryPower = 2*Math.PI*currRPM*currTorque/ 33000;

                                                                              
            // Annular cells share the rotary power not delivered at the bit, in proportion to row
            // thickness over current depth, so the rows of one annular column together receive it
            // over the hole length.
            if (dTable[Row, Col].Type == eCellType.AnnularSection)
            {
                QL += rotaryPower*(1-torqueOnBit/100)*GetDZ(Row)/currDepth;
            }
            // The bottom pipe row receives the bit's share of rotary power plus a motor term built
            // from GetMotorRPM with the same torque and bit percentage.
            if (dTable[Row, Col].Type == eCellType.InsidePipe && Row == rowCount - 1)
            {
                QL += rotaryPower * (torqueOnBit / 100) +
                      2 * Math.PI * dataSource.GetMotorRPM() * currTorque * torqueOnBit / 100 / 33000;
            }
            
                    
            // E.g. 35 hp × 2544.43 ≈ 89,055 BTU/hr, and a 0.5 h step then gives about 44,528 BTU.
            QL = QL * 2544.43; //hp to BTU/hr
            QL *= timeStep;
            return QL;
        }

        /// <summary>
        /// returns column Index of aCellType in aRow from left else returns ColCount
        /// </summary>
        /// <param name="aRow"></param>
        /// <param name="aCellType"></param>
        /// <returns></returns>
        private int GetStartColumn(int aRow, eCellType aCellType)
        {
            int rez = 0;
            for (; rez < ColCount; rez++)
            {
                if (dTable[aRow, rez].Type == aCellType)
                    break;
            }
            return rez;
        }

        /// <summary>
        /// returns column Index of aCellType in aRow from right else returns -1
        /// </summary>
        /// <param name="aRow"></param>
        /// <param name="aCellType"></param>
        /// <returns></returns>
        private int GetEndColumn(int aRow, eCellType aCellType)
        {
            int rez = ColCount - 1;
            for (; rez >= 0; rez--)
            {
                if (dTable[aRow, rez].Type == aCellType)
                    break;
            }
            return rez;
        }

        /// <summary>
        /// Inside pipe first section
        /// </summary>
        /// <param name="aRow">index of current Row</param>
        private void InsidePipe(int aRow)
        {
            // Fills the row equation for the rightmost InsidePipe column, so the row must contain
            // one; otherwise it matches the two-argument overload.
            int col = GetEndColumn(aRow, eCellType.InsidePipe); //last pipe
            // Without flow there is no depth coupling, only storage and conduction across the
            // half-cell to the column outside.
            if (currFlowRate == 0)
            {
                factors[0, aRow] = 0;
                factors[1, aRow] = -2 * Math.PI * dTable[aRow, col + 1].ThermConduc / GetLnRC(col) -
                                          Math.PI * Math.Pow(radiuses[col], 2) * dTable[aRow, col].Density *
                                          dTable[aRow, col].HeatCapacity / TimeStep;

                factors[2, aRow] = 0;
                phi[aRow] = -2 * Math.PI * dTable[aRow, col + 1].ThermConduc * prevTemp[aRow, col + 1] / GetLnRC(col) -
                                  Math.PI * Math.Pow(radiuses[col], 2) * dTable[aRow, col].Density *
                                  dTable[aRow, col].HeatCapacity * prevTemp[aRow, col] / TimeStep;
            }
            else
            {
                // With flow, the advection term ρ·q·c/dz ties each cell to the row above, since
                // pipe fluid moves down; nothing ties it to the row below.
                factors[0, aRow] = dTable[aRow, col].Density * currFlowRate * dTable[aRow, col].HeatCapacity / GetDZ(aRow);
                factors[1, aRow] = -factors[0, aRow] -
                                   2 * Math.PI * radiuses[col] * GetCHTCoeff(col, col + 1, aRow) -
                                   2 * Math.PI * dTable[aRow, col + 1].ThermConduc / GetLnRC(col) -
                                   Math.PI * Math.Pow(radiuses[col], 2) * dTable[aRow, col].Density *
                                   dTable[aRow, col].HeatCapacity / TimeStep;
                factors[2, aRow] = 0;
                double factor = 0;
                // Thomas starts at row 1 and never reads factors[0, 0], so at the top row the
                // surface inflow at GetTemperature(0, 0) is moved into phi instead.
                if (aRow == 0)
                    factor = factors[0, aRow] * DataSource.GetTemperature(0, 0);
                phi[aRow] = -GetHeatGeneration(col, aRow) -
                            2 * Math.PI * radiuses[col] * GetCHTCoeff(col, col + 1, aRow) * prevTemp[aRow, col + 1] -
                            2 * Math.PI * dTable[aRow, col + 1].ThermConduc * prevTemp[aRow, col + 1] / GetLnRC(col) -
                            Math.PI * Math.Pow(radiuses[col], 2) * dTable[aRow, col].Density *
                            dTable[aRow, col].HeatCapacity * prevTemp[aRow, col] / TimeStep -
                            factor;
            }
        }

        /// <summary>
        /// Inside pipe section
        /// </summary>
        /// <param name="Col"></param>
        /// <param name="Row"></param>
        private void InsidePipe(int Col, int Row)
        {
            // Storage πr²ρc/Δt plus conduction 2πk/ln(rc/r) to the outer cell at its previous
            // temperature; flow adds convection 2πr·h, downward advection and generated heat.
            if (currFlowRate == 0)
            {
                factors[0, Row] = 0;
                factors[1, Row] = -2*Math.PI*dTable[Row, Col + 1].ThermConduc/ GetLnRC(Col) -
                                  Math.PI*Math.Pow(radiuses[Col], 2)*dTable[Row, Col].Density*dTable[Row, Col].HeatCapacity / TimeStep;

                factors[2, Row] = 0;
                phi[Row] = -2*Math.PI*dTable[Row, Col + 1].ThermConduc*prevTemp[Row, Col + 1] / GetLnRC(Col) -
                                  Math.PI*Math.Pow(radiuses[Col], 2)*dTable[Row, Col].Density*dTable[Row, Col].HeatCapacity* prevTemp[Row, Col] / TimeStep;
            }
            else
            {
                factors[0, Row] = dTable[Row, Col].Density * currFlowRate * dTable[Row, Col].HeatCapacity / GetDZ(Row);
                factors[1, Row] = -factors[0, Row] -
                                   2 * Math.PI * radiuses[Col] * GetCHTCoeff(Col, Col + 1, Row) -
                                   2 * Math.PI * dTable[Row, Col + 1].ThermConduc / GetLnRC(Col) -
                                   Math.PI * Math.Pow(radiuses[Col], 2) * dTable[Row, Col].Density * 
                                   dTable[Row, Col].HeatCapacity / TimeStep;
                factors[2, Row] = 0;
                double factor = 0;
                if (Row == 0)
                    factor = factors[0, Row] * DataSource.GetTemperature(0, 0);
                phi[Row] = -GetHeatGeneration(Col, Row) -
                                   2 * Math.PI * radiuses[Col] * GetCHTCoeff(Col, Col + 1, Row) * prevTemp[Row, Col + 1] -
                                   2 * Math.PI * dTable[Row, Col + 1].ThermConduc * prevTemp[Row, Col+1] / GetLnRC(Col) -
                                   Math.PI * Math.Pow(radiuses[Col], 2) * dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity * prevTemp[Row, Col] / TimeStep
                                    - factor;
            }
        }

        /// <summary>
        /// Hole without pipe section
        /// </summary>
        /// <param name="Col"></param>
        /// <param name="Row"></param>
        private void HoleWithOutPipe(int Col, int Row)
        {
            // Column 0 has no inner neighbour, so only outer conduction and storage remain; in
            // other columns the inner side uses this step's currTemp. Open-hole rows are never
            // coupled in depth.
            if (Col == 0)
            {
                factors[0, Row] = 0;
                factors[1, Row] = -2*Math.PI*dTable[Row, Col + 1].ThermConduc / GetLnRC(Col) -
                                  Math.PI*Math.Pow(radiuses[Col], 2)*dTable[Row, Col].Density*
                                  dTable[Row, Col].HeatCapacity / TimeStep;

                factors[2, Row] = 0;
                phi[Row] = -2*Math.PI*dTable[Row, Col + 1].ThermConduc*prevTemp[Row, Col + 1] / GetLnRC(Col) -
                                  Math.PI*Math.Pow(radiuses[Col], 2)*dTable[Row, Col].Density*
                                  dTable[Row, Col].HeatCapacity*prevTemp[Row, Col] / TimeStep;
            }
            else
            {
                factors[0, Row] = 0;
                factors[1, Row] = -2 * Math.PI * dTable[Row, Col - 1].ThermConduc / Math.Log(radiuses[Col - 1] / ColCenter(Col - 1)) -
                                2 * Math.PI * dTable[Row, Col + 1].ThermConduc / Math.Log(ColCenter(Col + 1) / radiuses[Col]) -
                                  Math.PI* dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity * GetColumnArea(Col) / TimeStep;
                factors[2, Row] = 0;
                phi[Row] = -2*Math.PI*dTable[Row, Col - 1].ThermConduc / Math.Log(radiuses[Col - 1] / ColCenter(Col - 1)) * CurrTemp[Row, Col - 1] -
                                2 * Math.PI * dTable[Row, Col + 1].ThermConduc / Math.Log(ColCenter(Col + 1) / radiuses[Col]) * prevTemp[Row, Col + 1] -
                                  Math.PI * dTable[Row, Col].Density * 
                                  dTable[Row, Col].HeatCapacity * GetColumnArea(Col) * prevTemp[Row, Col] / TimeStep;
            }
        }

        /// <summary>
        /// Pipe wall section
        /// </summary>
        /// <param name="Col"></param>
        /// <param name="Row"></param>
        private void PipeWall(int Col, int Row)
        {
            // Vertical conduction uses GetDZ1 and GetDZ2 as distances to the rows above and below,
            // and radial conduction to both sides is divided by the ring's r² area.
            if (currFlowRate == 0) //When there is no flow.
            {
                factors[0, Row] = dTable[Row, Col].ThermConduc / (GetDZ(Row) * GetDZ1(Row));
                factors[1, Row] =  dTable[Row, Col].ThermConduc * (-1 / GetDZ2(Row) - 1 / GetDZ1(Row)) / GetDZ(Row) -
                                    2 * dTable[Row, Col].ThermConduc / Math.Log(ColCenter(Col) / radiuses[Col - 1]) / GetColumnArea(Col) -
                                    2 * dTable[Row, Col].ThermConduc / Math.Log(radiuses[Col] / ColCenter(Col)) / GetColumnArea(Col) -
                                    dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity / timeStep;
                factors[2, Row] = dTable[Row, Col].ThermConduc / (GetDZ(Row) * GetDZ2(Row));
                double factor = 0;
                // Boundary values move into phi: the top row uses its own previous temperature as
                // the value above, the bottom row the previous column-0 temperature of that row.
                if (Row == 0)
                    factor = factors[0, Row] * prevTemp[Row, Col];
                else if (Row == RowCount - 1)
                    factor = factors[2, Row] * prevTemp[Row, 0];

                phi[Row] = -2 * dTable[Row, Col].ThermConduc * currTemp[Row, Col - 1] / Math.Log(ColCenter(Col) / radiuses[Col - 1]) / GetColumnArea(Col) -
                                 2 * dTable[Row, Col].ThermConduc * prevTemp[Row, Col + 1] / Math.Log(radiuses[Col] / ColCenter(Col)) / GetColumnArea(Col) -
                                 dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity * prevTemp[Row, Col] / timeStep
                                 - factor;
            } //When there is a flow outside.
            else if (Row == RowCount - 1 || dTable[Row + 1, Col].Type == eCellType.HoleWithoutPipe)
            {
                currTemp[Row, Col] = CurrTemp[Row, 0];
                factors[0, Row] = 0;
                factors[1, Row] = 0;
                factors[2, Row] = 0;
            }
            else
            {
                // Same as the no-flow case plus convection on both faces, 2·r·h divided by the
                // ring area.
                factors[0, Row] = dTable[Row, Col].ThermConduc / (GetDZ(Row) * GetDZ1(Row));
                factors[1, Row] = 
                    dTable[Row, Col].ThermConduc * (-1 / GetDZ2(Row) - 1 / GetDZ1(Row)) / GetDZ(Row) -
                                    2 * dTable[Row, Col].ThermConduc / Math.Log(ColCenter(Col) / radiuses[Col - 1]) / GetColumnArea(Col) -
                                    2 * dTable[Row, Col].ThermConduc / Math.Log(radiuses[Col] / ColCenter(Col)) / GetColumnArea(Col) -
                                    2 * radiuses[Col - 1] * GetCHTCoeff(Col - 1, Col, Row) / GetColumnArea(Col) -
                                    2 * radiuses[Col] * GetCHTCoeff(Col, Col + 1, Row) / GetColumnArea(Col) - 
                                    dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity / timeStep;
                factors[2, Row] = dTable[Row, Col].ThermConduc / (GetDZ(Row) * GetDZ2(Row));

                double factor = 0;
                if (Row == 0)
                    factor = factors[0, Row] * prevTemp[Row, Col];
                else if (Row == RowCount - 2 || dTable[Row + 2, Col].Type == eCellType.HoleWithoutPipe)
                    factor = factors[2, Row] * prevTemp[Row, 0];

                phi[Row] = -2 * radiuses[Col - 1] * GetCHTCoeff(Col - 1, Col, Row) / GetColumnArea(Col) * CurrTemp[Row, Col-1] -
                                2 * dTable[Row, Col].ThermConduc / Math.Log(ColCenter(Col) / radiuses[Col - 1]) / GetColumnArea(Col)  * CurrTemp[Row, Col - 1] -
                                2 * dTable[Row, Col].ThermConduc / Math.Log(radiuses[Col] / ColCenter(Col)) / GetColumnArea(Col) * prevTemp[Row, Col + 1] -
                                2 * radiuses[Col] * GetCHTCoeff(Col, Col + 1, Row) / GetColumnArea(Col) * prevTemp[Row, Col + 1] -
                                dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity * prevTemp[Row, Col] / timeStep
                                 - factor;
            }
        }

        /// <summary>
        /// Annular section
        /// </summary>
        /// <param name="Col"></param>
        /// <param name="Row"></param>
        private void AnnularSection(int Col, int Row)
        {
            // Without flow: radial conduction across half-cells to both neighbours plus storage,
            // with no depth coupling.
            if (currFlowRate == 0)
            {
                factors[0, Row] = 0;
                factors[1, Row] = -2*Math.PI*dTable[Row, Col - 1].ThermConduc/Math.Log(radiuses[Col - 1]/ColCenter(Col - 1)) -
                                    2*Math.PI*dTable[Row, Col + 1].ThermConduc/Math.Log(ColCenter(Col + 1)/radiuses[Col]) -
                                    Math.PI*dTable[Row, Col].Density*dTable[Row, Col].HeatCapacity*GetColumnArea(Col)/TimeStep;
                factors[2, Row] = 0;
                phi[Row] = -2 * Math.PI * dTable[Row, Col - 1].ThermConduc / Math.Log(radiuses[Col - 1] / ColCenter(Col - 1)) * CurrTemp[Row, Col - 1] -
                                2 * Math.PI * dTable[Row, Col + 1].ThermConduc / Math.Log(ColCenter(Col + 1) / radiuses[Col]) * prevTemp[Row, Col + 1] -
                                    Math.PI * dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity * GetColumnArea(Col) * prevTemp[Row, Col] / TimeStep;
            }
            else if (Row == RowCount - 1 || dTable[Row + 1, Col].Type == eCellType.HoleWithoutPipe)
            {
                currTemp[Row, Col] = CurrTemp[Row, 0];
                factors[0, Row] = 0;
                factors[1, Row] = 0;
                factors[2, Row] = 0;
            }
            else
            {
                // With flow, advection ρ·q·c/dz couples each cell to the row below, since annular
                // fluid moves up; there is no coupling to the row above.
                factors[0, Row] = 0;
                factors[2, Row] = dTable[Row, Col].Density * currFlowRate * dTable[Row, Col].HeatCapacity / GetDZ(Row);
                factors[1, Row] = -factors[2, Row] -
                                    2*Math.PI*radiuses[Col-1]*GetCHTCoeff(Col-1, Col, Row) -
                                    2*Math.PI*radiuses[Col]*GetCHTCoeff(Col, Col+1, Row) -
                                    2 * Math.PI * dTable[Row, Col - 1].ThermConduc / Math.Log(radiuses[Col - 1] / ColCenter(Col - 1)) -
                                    2 * Math.PI * dTable[Row, Col + 1].ThermConduc / Math.Log(ColCenter(Col + 1) / radiuses[Col]) -
                                    Math.PI * dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity * GetColumnArea(Col) / TimeStep;
                double factor = 0;
                // The cell just above the pinned bottom cell takes that cell's value currTemp[Row
                // + 1, 0] as known; row 0 is left out of this.
                if (Row != 0)
                {
                    if (Row == RowCount - 2 || dTable[Row + 2, Col].Type == eCellType.HoleWithoutPipe)
                        factor = factors[2, Row] * currTemp[Row + 1, 0];
                }

                phi[Row] = -GetHeatGeneration(Col, Row) -
                                2*Math.PI*radiuses[Col-1]*GetCHTCoeff(Col-1, Col, Row) * currTemp[Row, Col - 1] -
                                2 * Math.PI * radiuses[Col] * GetCHTCoeff(Col, Col + 1, Row) * prevTemp[Row, Col + 1] -
                                2 * Math.PI * dTable[Row, Col - 1].ThermConduc / Math.Log(radiuses[Col - 1] / ColCenter(Col - 1)) *currTemp[Row, Col-1] -
                                2 * Math.PI * dTable[Row, Col + 1].ThermConduc / Math.Log(ColCenter(Col + 1) / radiuses[Col]) * prevTemp[Row, Col + 1] -
                                Math.PI * dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity * GetColumnArea(Col)  * prevTemp[Row, Col] / TimeStep
                                 - factor;
            }
        }

        /// <summary>
        /// First casing section
        /// </summary>
        /// <param name="Col"></param>
        /// <param name="Row"></param>
        private void FirstCasingString(int Col, int Row)
        {
            // All terms are scaled by rCoeff = π·(ring r² area). HeatRes1 and HeatRes2 are series
            // conductances 2π / (ln(r/rc)/k + ln(rc/r)/k) across the two half-cells of each face,
            // so different conductivities on each side combine.
            if (currFlowRate == 0)
            {
                double rCoeff = Math.PI * GetColumnArea(Col);
                double HeatRes1 = 2 * Math.PI / (Math.Log(radiuses[Col - 1] / ColCenter(Col - 1)) / dTable[Row, Col - 1].ThermConduc +
                                                Math.Log(ColCenter(Col) / radiuses[Col - 1]) / dTable[Row, Col].ThermConduc);
                double HeatRes2 = 2 * Math.PI / (Math.Log(radiuses[Col] / ColCenter(Col)) / dTable[Row, Col].ThermConduc +
                                                Math.Log(ColCenter(Col + 1) / radiuses[Col]) / dTable[Row, Col + 1].ThermConduc);
                factors[0, Row] = rCoeff * dTable[Row, Col].ThermConduc / GetDZ(Row) / GetDZ1(Row);
                factors[1, Row] = rCoeff * dTable[Row, Col].ThermConduc * (-1 / GetDZ1(Row) - 1 / GetDZ2(Row)) / GetDZ(Row) -
                                    rCoeff * dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity / timeStep -
                                    HeatRes1 - HeatRes2;
                factors[2, Row] = rCoeff * dTable[Row, Col].ThermConduc / GetDZ(Row) / GetDZ2(Row);
                double factor = 0;

                // The top row takes its own previous temperature as the value above, and the
                // bottom row takes currGeothermalTemp as the value below.
                if (Row == 0)
                    factor = factors[0, Row] * prevTemp[Row, Col];
                else if (Row == RowCount - 1)
                    factor= factors[2, Row] * currGeothermalTemp;

                phi[Row] = -rCoeff * dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity * prevTemp[Row, Col] / TimeStep -
                            HeatRes1 * currTemp[Row, Col - 1] -
                            HeatRes2 * prevTemp[Row, Col + 1]
                          - factor;
            }
            else
            {
                double rCoeff = Math.PI * GetColumnArea(Col);
                double HeatRes1 = 2 * Math.PI / (Math.Log(radiuses[Col - 1] / ColCenter(Col - 1)) / dTable[Row, Col - 1].ThermConduc +
                                                Math.Log(ColCenter(Col) / radiuses[Col - 1]) / dTable[Row, Col].ThermConduc);
                double HeatRes2 = 2 * Math.PI / (Math.Log(radiuses[Col] / ColCenter(Col)) / dTable[Row, Col].ThermConduc +
                                                Math.Log(ColCenter(Col + 1) / radiuses[Col]) / dTable[Row, Col + 1].ThermConduc);
                factors[0, Row] = rCoeff * dTable[Row, Col].ThermConduc / GetDZ(Row) / GetDZ1(Row);
                // Flow adds convection from the annulus at radiuses[Col - 1], using this step's
                // inner temperature.
                factors[1, Row] = rCoeff * dTable[Row, Col].ThermConduc * (-1 / GetDZ1(Row) - 1 / GetDZ2(Row)) / GetDZ(Row) -
                                    rCoeff * dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity / timeStep -
                                    HeatRes1 - HeatRes2 - 2 * Math.PI * radiuses[Col - 1] * GetCHTCoeff(Col - 1, Col, Row);
                factors[2, Row] = rCoeff * dTable[Row, Col].ThermConduc / GetDZ(Row) / GetDZ2(Row);
                double factor = 0;

                if (Row == 0)
                    factor = factors[0, Row] * prevTemp[Row, Col];
                else if (Row == RowCount - 1)
                    factor = factors[2, Row] * currGeothermalTemp;

                phi[Row] = -rCoeff * dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity * prevTemp[Row, Col] / TimeStep -
                            HeatRes1 * CurrTemp[Row, Col - 1] -
                            HeatRes2 * prevTemp[Row, Col + 1] - factor - 2 * Math.PI * radiuses[Col-1] * GetCHTCoeff(Col-1, Col, Row) * CurrTemp[Row, Col-1];
            }

        }

        /// <summary>
        /// All annuli except the last section
        /// </summary>
        /// <param name="Col"></param>
        /// <param name="Row"></param>
        private void OtherAnnuli(int Col, int Row)
        {
            // Series half-cell conductances as in FirstCasingString, here divided by ColCenter
            // times ring thickness.
            double HeatRes1 = 2 * Math.PI / ((Math.Log(radiuses[Col - 1] / ColCenter(Col - 1)) / dTable[Row, Col - 1].ThermConduc + 
                                             Math.Log(ColCenter(Col) / radiuses[Col - 1]) / dTable[Row, Col].ThermConduc) * 
                                             ColCenter(Col) * Thinkness(Col));
            double HeatRes2 = 2 * Math.PI / ((Math.Log(radiuses[Col] / ColCenter(Col)) / dTable[Row, Col].ThermConduc +
                                             Math.Log(ColCenter(Col + 1) / radiuses[Col]) / dTable[Row, Col + 1].ThermConduc) *
                                             ColCenter(Col) * Thinkness(Col));
            
            // Vertical coefficients use the harmonic mean of two rows' conductivities, 2/(dz/k1 +
            // dz/k2)/dz; e.g. k 1 above and 2 here with dz 50 give about 0.000533, i.e. k ≈ 1.33
            // over dz². At row 0 the upper term drops out, leaving 2k/dz².
            factors[0, Row] = 2 / (((Row == 0) ? 0 : (GetDZ(Row) / dTable[Row - 1, Col].ThermConduc)) +
                                                    (GetDZ(Row) / dTable[Row, Col].ThermConduc)) /
                              GetDZ(Row);
            // At the bottom row, the outermost column's conductivity stands in for the missing row
            // below.
            factors[2, Row] = 2 / ((GetDZ(Row) / ((Row == RowCount - 1) ? dTable[Row, ColCount - 1].ThermConduc : dTable[Row + 1, Col].ThermConduc)) +
                                                  (GetDZ(Row) / dTable[Row, Col].ThermConduc)) /
                              GetDZ(Row);
            factors[1, Row] = -factors[0, Row] - factors[2, Row] -
                              dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity / TimeStep - HeatRes1 - HeatRes2;
            double factor = 0;

            if (Row == 0)
                factor = factors[0, Row] * prevTemp[Row, Col];
            else if (Row == RowCount - 1)
                factor= factors[2, Row] *currGeothermalTemp;

            phi[Row] = -dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity / TimeStep * prevTemp[Row, Col] - 
                        HeatRes1 * currTemp[Row, Col - 1] -
                        HeatRes2 * prevTemp[Row, Col + 1] - factor;
        }

        /// <summary>
        /// Formation Temperature
        /// </summary>
        /// <param name="Col"></param>
        /// <param name="Row"></param>
        private void Formation(int Col, int Row)
        {
            // Radial conductances use ln of ratios between column outer radii: KLC to the inner
            // column, KRC to the outer. The last column has KRC = 0, so it exchanges no heat
            // outward; Col must be at least 1.
            factors[0, Row] = dTable[Row, Col].ThermConduc / (GetDZ(Row) * GetDZ1(Row));
            double KRC;
            if (Col == ColCount - 1)
                KRC = 0;
            else
                KRC = dTable[Row, Col].ThermConduc / Math.Log(radiuses[Col + 1] / radiuses[Col]);
            double KLC = dTable[Row, Col].ThermConduc / Math.Log(radiuses[Col] / radiuses[Col - 1]);

            factors[1, Row] = dTable[Row, Col].ThermConduc * (-1 / GetDZ2(Row) - 1 / GetDZ1(Row)) / GetDZ (Row) -
                                KLC / (radiuses[Col] * Thinkness(Col)) - 
                                KRC / (radiuses[Col] * Thinkness(Col)) - dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity / TimeStep;
            factors[2, Row] = dTable[Row, Col].ThermConduc / (GetDZ(Row) * GetDZ2(Row));
            double factor = 0;

            // The top row uses its own previous temperature as the value above, and the bottom row
            // uses currGeothermalTemp as the value below.
            if (Row == 0)
                factor = factors[0, Row] * prevTemp[Row, Col];
            else if (Row == RowCount - 1)
                factor = factors[2, Row] * currGeothermalTemp;

            phi[Row] = -KRC * ((Col == ColCount - 1) ? 0 : prevTemp[Row, Col + 1]) / radiuses[Col] / Thinkness(Col)   - 
                        KLC * currTemp[Row, Col - 1] / radiuses[Col] / Thinkness(Col) - 
                        dTable[Row, Col].Density * dTable[Row, Col].HeatCapacity * prevTemp[Row, Col] / TimeStep
                        - factor;
        }
        #endregion
        /// <summary>
        /// Solves the column's tridiagonal system in place, overwriting factors and phi. The rows
        /// are split at the first HoleWithoutPipe row after row 0, and each part is eliminated
        /// downward, then back-substituted.
        /// </summary>
        private void Thomas(int Col)
        {
            if (RowCount == 0)
                return;
            // Elimination starts at row 1, taking row 0 as already reduced.
            int rowCounter = 1;
            
            for (; rowCounter < RowCount && dTable[rowCounter, Col].Type != eCellType.HoleWithoutPipe; rowCounter++)
            {
                factors[1, rowCounter] = factors[1, rowCounter] - factors[0, rowCounter] * factors[2, rowCounter - 1] / factors[1, rowCounter - 1];
                phi[rowCounter] = phi[rowCounter] - factors[0, rowCounter] * phi[rowCounter - 1] / factors[1, rowCounter - 1];
            }
            int idx = rowCounter - 1;
            // With flow, a bottom AnnularSection or PipeWall cell was pinned by its builder, and
            // its coupling already sits in the phi of the row above, so back substitution starts
            // one row higher.
            if (currFlowRate != 0)
                if (dTable[idx, Col].Type == eCellType.AnnularSection || dTable[idx,Col].Type == eCellType.PipeWall)
                    idx--;

            if (idx >= 0)
                currTemp[idx, Col] = phi[idx] / factors[1, idx];
            idx--;
            for (; idx >= 0; idx--)
                currTemp[idx, Col] = (phi[idx] - factors[2, idx] * currTemp[idx + 1, Col]) / factors[1, idx];

            if (rowCounter == RowCount)
                return;
            // The lower system starts one past the split row, using the split row as its first
            // reduced row; if row 0 is HoleWithoutPipe, the split row is eliminated against the
            // row above instead.
            int rowCounter2 = rowCounter + Convert.ToInt32(!(dTable[0, Col].Type == eCellType.HoleWithoutPipe));
            for (; rowCounter2 < RowCount; rowCounter2++)
            {
                factors[1, rowCounter2] = factors[1, rowCounter2] - factors[0, rowCounter2] * factors[2, rowCounter2 - 1] / factors[1, rowCounter2 - 1];
                phi[rowCounter2] = phi[rowCounter2] - factors[0, rowCounter2] * phi[rowCounter2 - 1] / factors[1, rowCounter2 - 1];
            }
            idx = rowCounter2 - 1;
            currTemp[idx, Col] = phi[idx] / factors[1, idx];
            idx--;
            // Back substitution of the lower part stops at the split row, leaving the upper part's
            // values.
            for (; idx >= rowCounter; idx--)
                currTemp[idx, Col] = (phi[idx] - factors[2, idx] * currTemp[idx + 1, Col]) / factors[1, idx];
        }

      
        /// <summary>
        /// Returns the volume-weighted mean temperature of all cells of aType in row aIndex, or 0
        /// if the row has none.
        /// </summary>
        public double CalcAvgTempOfType(int aIndex, eCellType aType)
        {
            double vol = 0;
            double factor;
            double rez = 0;
            for (int j = 0; j < ColCount; j++)
            {
                if (dTable[aIndex, j].Type == aType)
                {
                    // Column 0 starts at the axis; each weight is Volume.Cilinder of the ring over
                    // the row thickness. E.g. weights 1 and 3 at 100 and 120 give (100 + 360) / 4
                    // = 115.
                    factor = Volume.Cilinder(j == 0 ? 0 : radiuses[j - 1], radiuses[j],
                                              GetDZ(aIndex));
                    rez += (currTemp[aIndex, j] * factor);
                    vol += factor;
                }
            }
            if (vol != 0)
                return rez/vol;
            return 0;
        }

        public void Execute(long aTimeSpan)
        {
            
            // Refreshing first makes the row count, new-row temperatures and properties current
            // before the state is saved.
            UpDateData(false);
            timeStep = aTimeSpan / 3600.0; //in hours

            // The arrays are row-major with ColCount columns, so the first RowCount·ColCount
            // elements are exactly the active rows.
            Array.Copy(currTemp, prevTemp, RowCount * ColCount);

            // Going from inner to outer columns is required: the builders read currTemp at Col - 1
            // as this step's solution.
            for (int colCounter = 0; colCounter < ColCount; colCounter++)
            {
                for (int rowCounter = 0; rowCounter < RowCount; rowCounter++)
                {
                    switch (dTable[rowCounter, colCounter].Type)
                    {
                        case eCellType.InsidePipe: InsidePipe(colCounter, rowCounter);
                            break;
                        case eCellType.PipeWall: PipeWall(colCounter, rowCounter);
                            break;
                        case eCellType.AnnularSection: AnnularSection(colCounter, rowCounter);
                            break;
                        case eCellType.CasingString: FirstCasingString(colCounter, rowCounter);
                            break;
                        case eCellType.Formation: Formation(colCounter, rowCounter);
                            break;
                        case eCellType.OtherAnnuli: OtherAnnuli(colCounter, rowCounter);
                            break;
                        case eCellType.HoleWithoutPipe: HoleWithOutPipe(colCounter, rowCounter);
                            break;
                    }
                }
                // Each column is solved only after all its rows have written their equations.
                Thomas(colCounter);
            }
        }
        /// <summary>
        /// Each row is depthStep thick except the last, which ends at currDepth and is at least 0.1
        /// ft: depth 1020 with step 50 gives 20, and depth 1000 gives 50.
        /// </summary>
        private double GetDZ(int aRow)
        {
            if (aRow == RowCount - 1)
            {
                double tmp = currDepth - ((rowCount - 1) * depthStep);
                if (!(tmp > 0.1))
                    return 0.1;
                else
                    return tmp;
            }
            return depthStep;
        }

        /// <summary>
        /// Half the row thickness, used as the distance to the row above in vertical conduction.
        /// </summary>
        private double GetDZ1(int aRow)
        {
            return GetDZ(aRow) / 2;
        }

        /// <summary>
        /// One and a half row thicknesses, used as the distance to the row below.
        /// </summary>
        private double GetDZ2(int aRow)
        {
            return GetDZ(aRow) * 3 / 2;
        }

      

        /// <summary>
        /// Midpoint of the ring, or half the radius for column 0; e.g. radii 2 and 3 give centres 1
        /// and 2.5.
        /// </summary>
        private double ColCenter(int Col)
        {
            if (Col != 0)
                return (radiuses[Col - 1] + radiuses[Col]) / 2;
            return radiuses[0] / 2;
        }

        /// <summary>
        /// Midpoint between radiuses[Col2] and the inner edge of Col1, where Col1 of 0 uses
        /// radiuses[0].
        /// </summary>
        private double GetCenter(int Col1, int Col2)
        {
            return (radiuses[Col2] + ((Col1 != 0) ? radiuses[Col1 - 1] : radiuses[0])) / 2;
        }

        /// <summary>
        /// Difference of squared radii without π; callers multiply by π where they need it.
        /// </summary>
        private double GetColumnArea(int Col)
        {
            return Math.Pow(radiuses[Col], 2) - ( (Col == 0) ? 0 : Math.Pow(radiuses[Col - 1], 2));
        }

        private double GetArea(double aOD, double aID)
        {
            return Math.Pow(aOD, 2) - Math.Pow(aID, 2);
        }

        private double GetArea(int Col1, int Col2)
        {
            return Math.Pow(radiuses[Col2], 2) - ((Col1 == 0) ? 0 : Math.Pow(radiuses[Col1 - 1], 2));
        }

        /// <summary>
        /// Radial width of the ring.
        /// </summary>
        private double Thinkness(int Col)
        {
            return radiuses[Col] - ((Col == 0) ? 0 : radiuses[Col - 1]);
        }

        /// <summary>
        /// Cross-section π(outer² − inner²) of the contiguous run of same-type cells around Col.
        /// </summary>
        private double GetTotalArea(int Col, int Row)
        {
            return Math.PI*(Math.Pow(GetOuterRaduisOfType(Col, Row), 2) - Math.Pow(GetInnerRaduisOfType(Col, Row), 2)) ;
        }

        private double GetInnerRaduisOfType(int Col, int Row)
        {
            // Walks inward while the type matches; e.g. types pipe, wall, annulus, annulus with
            // Col 3 stop at column 1 and return radiuses[1]. A run reaching the axis returns 0.
            int locCol = Col;
            for (; locCol >= 0 && dTable[Row, Col].Type == dTable[Row, locCol].Type; locCol--);
            if (locCol != -1)
                return radiuses[locCol];
            return 0;
        }

        private double GetOuterRaduisOfType(int Col, int Row)
        {
            try
            {
                // Walks outward while the type matches and returns the outer radius of the last
                // matching column.
                int locCol = Col + 1;
                for (;
                     locCol < ColCount && dTable[Row, Col].Type == dTable[Row, locCol].Type;
                     locCol++);
                return radiuses[locCol - 1];
            }
            catch (Exception ex)
            {
                // Callers get a plain Exception with only the original message.
                throw new Exception(ex.Message);
            }
        }

        private double GetDepthRowCenter(int aRow)
        {
            // E.g. row 2 with step 50 gives 125; a 20 ft bottom row 20 gives 1010.
            return aRow * depthStep + GetDZ(aRow) / 2;
        }
        /// <summary>
        /// Counts the appended outer rings too.
        /// </summary>
        public int ColCount
        {
            get { return radiuses.Count; }
        }
        public int RowCount
        {
            get { return rowCount; }
        }

        public double GetTempInsidePipe(double aDepth)
        {
            // Depth is rounded, then mapped to the row containing it: 120 with step 50 gives
            // ceil(2.4) − 1 = 2, depth 100 gives 1, depth 0 is clamped to 0, and deep values to
            // the last row.
            aDepth = Math.Round(aDepth);
            int index = Math.Max(0, (int) Math.Ceiling(aDepth/depthStep) - 1);
            index = Math.Min(index, RowCount - 1);
            // Averages the cells that share column 0's type in that row.
            return CalcAvgTempOfType(index, dTable[index, 0].Type);
        }

        /// <summary>
        /// ln(centre of the next column / this column's outer radius), the half-cell factor in the
        /// 2πk/ln conductances toward Col + 1; aCol + 1 must be a valid column.
        /// </summary>
        public double GetLnRC(int aCol)
        {
            return Math.Log(ColCenter(aCol + 1) / radiuses[aCol]);
        }

        public double GetTempAnnularSection(double aDepth)
        {
            aDepth = Math.Round(aDepth);
            int index = Math.Max(0, (int)Math.Ceiling(aDepth / depthStep) - 1);
            index = Math.Min(index, RowCount - 1);
            // Averages the cells that share column 2's type in that row.
            return CalcAvgTempOfType(index, dTable[index, 2].Type);
        }

        public double GetTemp(double aDepth, eCellType aCellType)
        {
            aDepth = Math.Round(aDepth);
            int index = Math.Max(0, (int)Math.Ceiling(aDepth / depthStep) - 1);
            index = Math.Min(index, RowCount - 1);
            return CalcAvgTempOfType(index, aCellType);
        }

        public IDataSource DataSource
        {
            get { return dataSource; }
            // Assigning a source rebuilds the grid, arrays and temperatures through
            // InitializeData.
            set
            {
                dataSource = value;
                InitializeData();
            }
        }

        public TemperatureProfile GetCurrentTemperatureProfile()
        {
            return new TemperatureProfile(currTemp);
        }

        public void SetTempProfile(TemperatureProfile aData)
        {
            // A null profile is ignored; otherwise a clone replaces currTemp, so the array's size
            // comes from the profile.
            if (aData != null)
                currTemp = (double[,])aData.data.Clone();
        }

        public void ResetLastColumnTemp()
        {
            // Resets the outermost column from the source at each row's centre depth, using the
            // same bottom-row rule as UpDateData and radial argument 1.
            for (int rowCounter = 0; rowCounter < RowCount; rowCounter++)
            {
                double currDepthCenter = (rowCounter == RowCount - 1) ? currDepth - ((currDepth - depthStep * rowCounter) / 2) : DepthStep * (rowCounter + 0.5);
                currTemp[rowCounter, ColCount - 1] = dataSource.GetTemperature(currDepthCenter, 1);
            
            }
        }
    }
}
