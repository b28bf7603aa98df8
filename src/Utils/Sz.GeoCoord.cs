using System;

namespace dorronor.Utils
{
    #region degree values
    /// <summary>
    /// A degree value held in Minimum..Maximum, where both ends are allowed and Circular is one
    /// full turn.
    /// </summary>
    public abstract class SzDegreeUnit
    {
        private double _val;

        public double Value
        {
            get { return _val; }
            set 
            {
                // Both ends are inclusive, so a heading can be 360 as well as 0.
                if (value < Minimum || value > Maximum)
                    throw new ArgumentOutOfRangeException("degreeValue");
                _val = value;
            }
        }
        public double NormalizeValue
        {
            // Setting this wraps any value by whole turns into range: 370 gives 10 and -30 gives
            // 330 for headings.
            set 
            {
                double val = value;
                while (val > Maximum)
                    val -= Circular;
                while (val < Minimum)
                    val += Circular;
                Value = val;
            }
        }

        protected SzDegreeUnit()
        { Value = 0; }
        protected SzDegreeUnit(double pVal)
        { Value = pVal; }

        /// <summary>
        /// Signed shortest way around the circle from Value to pCompVal: heading 350 to 10 gives
        /// +20, and 10 to 350 gives -20.
        /// </summary>
        public double GetDiffTo(double pCompVal)
        {
            double valAbove = LiftAbove(pCompVal, Value);
            double valDiff1 = valAbove - Value; // we are before the other one

            valAbove = LiftAbove(Value, pCompVal);
            double valDiff2 = valAbove - pCompVal; // the other one is before us

            // A tie at half a turn picks the negative direction.
            double valDiff = valDiff1 < valDiff2 ? valDiff1 : -valDiff2; // who is lower in circle is closer
            return valDiff;
        }
        public double GetAbsDiffTo(double pCompVal)
        {
            return Math.Abs(GetDiffTo(pCompVal));
        }
        public void InterpolateWith(double pVal, double percentage)
        {
            if (percentage < 0 || percentage > 1)
                throw new ArgumentOutOfRangeException("percentage");
            double diff = GetDiffTo(pVal);
            // Interpolating 350 toward 10 at 50% gives 0 instead of 180, because the step follows
            // the short way.
            NormalizeValue = Value + diff * percentage;
        }

        /// <summary>
        /// Lifts pIn by whole turns to the first value at or above pComp, within one turn of it.
        /// </summary>
        private double LiftAbove(double pIn, double pComp)
        {
            double retVal = pIn;
            while (retVal < pComp) retVal += Circular;
            while (retVal > pComp + Circular) retVal -= Circular;
            return retVal;
        }

        public abstract double Minimum
        { get; }
        public abstract double Maximum
        { get; }
        /// <summary>
        /// Full turn size: 360 for both longitude and heading.
        /// </summary>
        protected double Circular { get { return Maximum - Minimum; } }
    }


    #region circular degree values
    /// <summary>
    /// longitude which is circular
    /// </summary>
    public class SzDegreeLongitude : SzDegreeUnit
    {
        public const double Min = -180;
        public const double Max = +180;
        public SzDegreeLongitude()
        {}
        public SzDegreeLongitude(double pVal)
            : base(pVal)
        { }

        public override double Minimum
        { get { return Min; } }
        public override double Maximum
        { get { return Max; } }

        /// <summary>
        /// normalize to default double degree ranges
        /// </summary>
        /// <param name="pIn"></param>
        /// <returns></returns>
        public static double Normalize(double pIn)
        {
            SzDegreeLongitude val = new SzDegreeLongitude();
            val.NormalizeValue = pIn;
            return val.Value;
        }
        /// <summary>
        /// get shortest diffrence between values in a circular way
        /// </summary>
        /// <param name="pVal1"></param>
        /// <param name="pVal2"></param>
        /// <returns></returns>
        public static double GetAbsDiff(double pVal1, double pVal2)
        {
            SzDegreeLongitude val1 = new SzDegreeLongitude();
            val1.NormalizeValue = pVal1;

            return val1.GetAbsDiffTo(pVal2);
        }
        /// <summary>
        /// take vals into acocunt arond circle, 0% = val1, 100% = val2
        /// </summary>
        /// <param name="pVal1"></param>
        /// <param name="pVal2"></param>
        /// <param name="percentage"></param>
        /// <returns></returns>
        public static double Interpolate(double pVal1, double pVal2, double percentage)
        {
            SzDegreeLongitude val1 = new SzDegreeLongitude();
            val1.NormalizeValue = pVal1;
            val1.InterpolateWith(pVal2, percentage);
            return val1.Value;
        }
    }

    /// <summary>
    /// heading around the earth
    /// </summary>
    public class SzDegreeHeading : SzDegreeUnit
    {
        public const double Min = 0;
        public const double Max = 360;

        public SzDegreeHeading() { }
        public SzDegreeHeading(double pVal)
            : base(pVal) { }

        public override double Minimum
        { get { return Min; } }
        public override double Maximum
        { get { return Max; } }

        /// <summary>
        /// normalize to default double degree ranges
        /// </summary>
        /// <param name="pIn"></param>
        /// <returns></returns>
        public static double Normalize(double pIn)
        {
            SzDegreeHeading val = new SzDegreeHeading();
            val.NormalizeValue = pIn;
            return val.Value;
        }
        /// <summary>
        /// get shortest diffrence between values in a circular way
        /// </summary>
        /// <param name="pVal1"></param>
        /// <param name="pVal2"></param>
        /// <returns></returns>
        public static double GetAbsDiff(double pVal1, double pVal2)
        {
            SzDegreeHeading val1 = new SzDegreeHeading();
            val1.NormalizeValue = pVal1;

            return val1.GetAbsDiffTo(pVal2);
        }
        /// <summary>
        /// take vals into acocunt arond circle, 0% = val1, 100% = val2
        /// </summary>
        /// <param name="pVal1"></param>
        /// <param name="pVal2"></param>
        /// <param name="percentage"></param>
        /// <returns></returns>
        public static double Interpolate(double pVal1, double pVal2, double percentage)
        {
            SzDegreeHeading val1 = new SzDegreeHeading();
            val1.NormalizeValue = pVal1;
            val1.InterpolateWith(pVal2, percentage);
            return val1.Value;
        }
    }
    #endregion circular degree values

    #region attitude degree values
    /// <summary>
    /// pitch of an aircraft, nose down -90 to nose up +90
    /// </summary>
    public class SzDegreePitch : SzDegreeUnit
    {
        public const double Min = -90;
        public const double Max = +90;

        public SzDegreePitch() { }

        public override double Minimum
        { get { return Min; } }
        public override double Maximum
        { get { return Max; } }

        /// <summary>
        /// normalize to default double degree ranges
        /// </summary>
        /// <param name="pIn"></param>
        /// <returns></returns>
        public static double Normalize(double pIn)
        {
            SzDegreePitch val = new SzDegreePitch();
            val.NormalizeValue = pIn;
            return val.Value;
        }
    }

    /// <summary>
    /// bank of an aircraft, -180 to +180: the range and wrapping of a longitude
    /// </summary>
    public class SzDegreeBank : SzDegreeLongitude
    {
    }
    #endregion attitude degree values
    #endregion degree value

    #region positions
    /// <summary>
    /// a point on the earth, in degrees
    /// </summary>
    public class LatLon
    {
        public LatLon(double pLatitude, double pLongitude)
        {
            Latitude = pLatitude;
            Longitude = pLongitude;
        }

        public double Latitude { get; private set; }
        public double Longitude { get; private set; }
    }

    /// <summary>
    /// absolute position and attitude: degrees, altitude in feet
    /// </summary>
    public class PosAbs
    {
        public double Latitude { get; set; }
        public double Longitude { get; set; }
        public double Altitude { get; set; }
        public double Heading { get; set; }
        public double Pitch { get; set; }
        public double Bank { get; set; }
    }

    /// <summary>
    /// one PosAbs relative to another: distance in feet along DistanceHeading (relative to the
    /// start heading), and the differences of attitude and altitude
    /// </summary>
    public class PosAbsRelative
    {
        public double DistanceInFt { get; set; }
        public double DistanceHeading { get; set; }
        public double DiffHeading { get; set; }
        public double DiffPitch { get; set; }
        public double DiffBank { get; set; }
        public double DiffAltutideInFt { get; set; }
    }
    #endregion positions
}
