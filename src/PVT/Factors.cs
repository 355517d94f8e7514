/*
 * Plain holder for the coefficients that PVT Calculator.FluidVolumeRatio evaluates as a
 * polynomial; properties A through H each read and write their own private field.
 */
namespace CalcLibrary.PVT
{
    public class Factors : IFactors
    {
		/// <summary>
		/// In FluidVolumeRatio, a is the constant term, b and d multiply temperature in °F and its
		/// square, c and e multiply pressure in psi and its square, and f, g and h multiply the
		/// mixed terms T·P, T²·P and P²·T.
		/// </summary>
		private double a;
		private double b;
		private double c;
		private double d;
		private double e;
		private double f;
		private double g;
		private double h;

        public double A
        {
            get { return a; }
            set { a = value; }
        }

        public double B
        {
            get { return b; }
            set { b = value; }
        }

        public double C
        {
            get { return c; }
            set { c = value; }
        }

        public double D
        {
            get { return d; }
            set { d = value; }
        }

        public double E
        {
            get { return e; }
            set { e = value; }
        }

        public double F
        {
            get { return f; }
            set { f = value; }
        }

        public double G
        {
            get { return g; }
            set { g = value; }
        }

        public double H
        {
            get { return h; }
            set { h = value; }
        }

		private double i;
        public double I
        {
            get { return i; }
        }
	}
}
