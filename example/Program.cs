/*
 * Builds one set of viscometer dial readings and one annulus, then prints the plastic viscosity,
 * yield point and rheology check for the readings. It then prints the gradient, flow type and
 * critical velocity from each method in Calculator.Methods on the same inputs, and finally the bit
 * pressure loss for a given total flow area and flow rate.
 */
using System;
using CalcLibrary.Hydraulic;

namespace Example
{
    /// <summary>
    /// Annular pressure loss of one mud by every method of the library, and the loss on the bit
    /// </summary>
    public static class Program
    {
        public static void Main()
        {
            RPMData mud = new RPMData() { R600 = 60, R300 = 40, R200 = 32, R100 = 22, R6 = 8, R3 = 6 };
            double mudWeight = 1200;    // kg/m3
            double holeDiameter = 216;  // mm
            double pipeDiameter = 127;  // mm
            double velocity = 60;       // m/min

            // An empty string from Check is printed as "passed"; any other text is printed in its
            // place.
            string check = Calculator.Rheology.Check(mud);
            Console.WriteLine("PV {0:F1} cP, YP {1:F4} kPa, rheology check: {2}",
                Calculator.Rheology.GetPV(mud), Calculator.Rheology.GetYP(mud), check == string.Empty ? "passed" : check);

            Console.WriteLine("Annulus {0} x {1} mm, {2} kg/m3, {3} m/min:", holeDiameter, pipeDiameter, mudWeight, velocity);
            foreach (CustomMethod method in Calculator.Methods)
            {
                // Every method gets the same diameters, density, dial readings and velocity, so
                // the printed rows compare the methods directly.
                PLData loss = method.PressureLoss(holeDiameter, pipeDiameter, mudWeight, mud, velocity);
                Console.WriteLine("  {0,-32} {1,8:F3} kPa/m  {2,-10} critical velocity {3,8:F1} m/min",
                    method.Name, loss.PLGradient, loss.FlowType, loss.CriticalVelocity);
            }

            double tfa = 600;       // mm2
            double flowRate = 2;    // m3/min
            Console.WriteLine("Bit with TFA {0} mm2 at {1} m3/min: pressure loss {2:F0} kPa",
                tfa, flowRate, Calculator.Bit.PressureLoss(tfa, flowRate, mudWeight));
        }
    }
}
