/*
 * Static helpers grouped by topic: reflection-based type and property comparison, decimal
 * rounding, bound searches in sorted lists, whole-second TimeSpan rounding, token splitting and
 * quoting, unit conversions, great-circle navigation on a sphere, and degree-minute-second text
 * for coordinates. The great-circle methods compute in radians and in miles of 1852 meters, 60 per
 * degree of arc, and the meter and feet variants convert around the same core methods.
 * GCGetDiffPosAbs and GCAddPosAbsRelative convert between two absolute positions and a start plus
 * a relative offset, using the degree unit classes to wrap angles. All coordinate formatters read
 * two static settings, the degree character and the format provider.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Collections.Generic;
using System.Runtime.Serialization.Formatters.Binary;

namespace dorronor.Utils
{
    public class SzUtils
    {
        #region class methods
        /// <summary>
        /// Requires the exact runtime type, so a subclass of typeExpected is rejected; param must
        /// not be null, because GetType is called on it.
        /// </summary>
        public static void checkParameterType(string context, object param, Type typeExpected)
        {
            Type paramType = param.GetType();

            if (paramType != typeExpected)
            {
                throw new ArgumentException(context + " called with parameter of wrong type: " + paramType.ToString() + " instead of " + typeExpected.ToString());
            }
        }
        /// <summary>
        /// True only for closed Nullable&lt;T&gt; types such as int?; a reference type or a plain
        /// int gives false.
        /// </summary>
        public static bool IsNullableType(Type theType)
        {
            return (theType.IsGenericType) &&
                    (theType.GetGenericTypeDefinition().Equals(typeof(Nullable<>)));
        }
        /// <summary>
        /// Returns the T of a Nullable&lt;T&gt;, such as int for int?, and null for any other type.
        /// </summary>
        public static Type getUnderlyingType(Type pNullableType)
        {
            if (!IsNullableType(pNullableType))
                return null;

            NullableConverter theNullableConverter = new NullableConverter(pNullableType);
            Type theUnderlyingType = theNullableConverter.UnderlyingType;

            return theUnderlyingType;
        }

        public static bool PropertiesEqual(Object obj1, Object obj2)
        {
            return PropertiesEqual(obj1, obj2, null);
        }
        /// <summary>
        /// Both objects must have the exact same runtime type, otherwise the result is false
        /// without reading any property; then the properties TypeDescriptor reports for obj1 are
        /// compared one by one, stopping at the first mismatch.
        /// </summary>
        public static bool PropertiesEqual(Object obj1, Object obj2, CategoryAttribute CategoryToFilter)
        {
            if (obj1 == null)
                throw new ArgumentNullException("obj1");
            if (obj2 == null)
                throw new ArgumentNullException("obj2");
            if (obj1.GetType() != obj2.GetType())
                return false;

            bool bRet = true;

            PropertyDescriptorCollection oPDs = TypeDescriptor.GetProperties(obj1);

            foreach (PropertyDescriptor oPD in oPDs)
            {
                // With a filter, only properties whose Category text equals the filter's are
                // compared; if none match, the result stays true.
                if (CategoryToFilter == null ||
                    (CategoryToFilter != null && oPD.Category == CategoryToFilter.Category))
                {
                    Object obj1Value = oPD.GetValue(obj1);
                    Object obj2Value = oPD.GetValue(obj2);
                    bool bSubRet;
                    // Only nullable doubles get the 1E-9 tolerance; plain double properties go
                    // through Object.Equals and must match exactly.
                    if (IsNullableType(oPD.PropertyType))
                    {
                        if (getUnderlyingType(oPD.PropertyType) == typeof(double))
                        {
                            // need special comparison to deal with rounding errors.
                            bSubRet = NullableDoublesEqual((double?)obj1Value, (double?)obj2Value);
                        }
                        else
                        {
                            bSubRet = Object.Equals(obj1Value, obj2Value);
                        }
                    }
                    else
                    {
                        bSubRet = Object.Equals(obj1Value, obj2Value);
                    }
                    bRet &= bSubRet;
                    if (!bRet)
                        break;
                }
            }

            return bRet;
        }

        public static bool NullableDoublesEqual(double? double1, double? double2)
        {
            if (double1.HasValue != double2.HasValue) // one of them is null
                return false;
            if (!double1.HasValue && !double2.HasValue) // both null
                return true;
            // absolute difference less than 0.000000001 (1E-9)
            return Math.Abs(double1.Value - double2.Value) < 0.000000001; 
        }
        /// <summary>
        /// Passes null through unchanged; otherwise delegates to the double overload.
        /// </summary>
        public static double? RoundDoubleWithDecimals(double? inDouble, int nrDecimals)
        {
            if (!inDouble.HasValue)
                return null;
            return RoundDoubleWithDecimals(inDouble.Value, nrDecimals);
        }

        /// <summary>
        /// Decimal.Round uses banker's rounding, so a midpoint goes to the even digit: 2.5 with 0
        /// decimals gives 2, and 3.5 gives 4.
        /// </summary>
        public static double RoundDoubleWithDecimals(double inDouble, int nrDecimals)
        {
            double outDouble = inDouble;

            try
            {
                // The cast throws OverflowException for NaN, infinities and values beyond
                // decimal's range, and Decimal.Round throws for nrDecimals outside 0 to 28; in
                // either case the input is returned unrounded.
                Decimal dec = (decimal)inDouble;
                Decimal decRound = Decimal.Round(dec, nrDecimals);
                outDouble = (Double)decRound;
            }
            catch
            {
                //do nothing rounding will not happen
            }
            return outDouble;
        }

        /// <summary>
        /// Finds the first element not below pSearch in a list that must already be sorted by the
        /// same comparer: for [1,3,3,3,5], searching 3 gives 1, 4 gives 4, and 6 gives -1.
        /// </summary>
        public static int BinarySearchInList_Low<T>(List<T> pList, T pSearch, IComparer<T> comparer)
        {
            int index = pList.BinarySearch(pSearch, comparer);
            // A negative result is the complement of the insertion point, which is the first
            // larger element; an insertion point equal to Count means every element is smaller.
            if (index < 0)
            {
                // not found, return next larger index, or -1
                index = ~index;
                if (index == pList.Count)
                    index = -1;
            }
            else
            {
                // BinarySearch may land anywhere inside a run of equal elements, so this steps
                // back while the left neighbour compares equal, ending on the first of the run.
                int iComp = 0;
                // found, but there could be items in list which are smaller and considered as equal
                while (index -1 >= 0 && iComp == 0)
                {
                    iComp = comparer.Compare(pList[index], pList[index - 1]);
                    if (iComp == 0)
                        index--;
                }
            }
            return index;
        }

        /// <summary>
        /// Starts at the lower bound and scans forward for the first element whose runtime type is
        /// S; gives -1 if the lower bound is -1 or no element from there on is an S.
        /// </summary>
        public static int BinarySearchInList_Low<T, S>(List<T> pList, T pSearch, IComparer<T> comparer)
        {
            int index = BinarySearchInList_Low<T>(pList, pSearch, comparer);
            if (index < 0)
                return index;

            int iRet = -1;
            for (int i = index; (i>=0) && (i < pList.Count); i++)
            {
                if (pList[i] is S)
                {
                    iRet = i;
                    break;
                }
            }
            return iRet;
        }

        /// <summary>
        /// Mirror of the lower search, giving the last element not above pSearch: for [1,3,3,3,5],
        /// searching 3 or 4 gives 3, 0 gives -1 and 6 gives 4; an empty list gives -1.
        /// </summary>
        public static int BinarySearchInList_High<T>(List<T> pList, T pSearch, IComparer<T> comparer)
        {
            int index = pList.BinarySearch(pSearch, comparer);
            if (index < 0)
            {
                // not found, return next smaller index, or -1
                index = ~index;
                // An insertion point of 0 becomes -1 through the decrement, meaning every element
                // is larger.
                if (index == pList.Count)
                    index = pList.Count - 1; // last item
                else
                    index--;
            }
            else
            {
                // Steps forward while the right neighbour compares equal, ending on the last
                // element of the run.
                int iComp = 0;
                // found, but there could be items in list which are larger and considered as equal
                while (index+ 1 < pList.Count && iComp == 0)
                {
                    iComp = comparer.Compare(pList[index], pList[index + 1]);
                    if (iComp == 0)
                        index++;
                }
            }
            return index;
        }
        /// <summary>
        /// Scans backward from the upper bound for the last element whose runtime type is S, or
        /// gives -1.
        /// </summary>
        public static int BinarySearchInList_High<T, S>(List<T> pList, T pSearch, IComparer<T> comparer)
        {
            int index = BinarySearchInList_High<T>(pList, pSearch, comparer);
            if (index < 0)
                return index;

            int iRet = -1;
            for (int i = index; (i >= 0) && (i < pList.Count); i--)
            {
                if (pList[i] is S)
                {
                    iRet = i;
                    break;
                }
            }
            return iRet;
        }

        /// <summary>
        /// Percentage must lie in 0..1; from 10 to 20 at 0.25 gives 10 + 10 * 0.25 = 12.5.
        /// </summary>
        public static double InterpolateLinear(double val1, double val2, double percentage)
        {
            if (percentage > 1.0 || percentage < 0)
                throw new ArgumentOutOfRangeException("percentage");

            double ret = val1 + (val2 - val1) * percentage;
            return ret;
        }

        #region Time helper

        //    TimeSpan rounding and flooring
        //
        //    Method         12.12  12.75  -12.8
        //    TimeSpanCeiling   13    13    -12
        //    TimeSpanFloor     12    12    -13
        //    TimeSpanRound     12    13    -13

        public static TimeSpan TimeSpanCeiling(TimeSpan pTimeSpan)
        {
            return TimeSpan.FromSeconds(Math.Ceiling(pTimeSpan.TotalSeconds));
        }
        public static TimeSpan TimeSpanFloor(TimeSpan pTimeSpan)
        {
            return TimeSpan.FromSeconds(Math.Floor(pTimeSpan.TotalSeconds));
        }
        public static TimeSpan TimeSpanRound(TimeSpan pTimeSpan)
        {
            // Halves go away from zero: 12.5 s gives 13 s and -12.5 s gives -13 s.
            return TimeSpan.FromSeconds(Math.Round(pTimeSpan.TotalSeconds, MidpointRounding.AwayFromZero));
        }

        #endregion

        #region strings

        /// <summary>
        /// Pairs with String01ToBool to store a bool as a single character.
        /// </summary>
        public static string BoolToString01(bool pVal)
        {
            if (pVal)
                return "1";
            else
                return "0";
        }
        /// <summary>
        /// Accepts exactly "1" or "0"; anything else, including "true", surrounding spaces or null,
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public static bool String01ToBool(string pString)
        {
            if (pString == "1")
                return true;
            else if (pString == "0")
                return false;
            else
                throw new ArgumentOutOfRangeException(); // error
        }

        /// <summary>
        /// Puts a backslash before each double quote; backslashes already in the text are left as
        /// they are.
        /// </summary>
        public static string EscapeQuotes(string inString)
        {
            string outString = inString.Replace("\"", "\\\"");
            return outString;
        }
        /// <summary>
        /// Replaces each Environment.NewLine sequence with a backslash and n; DeEscapeNewLine
        /// reverses this, and it also turns any backslash-n already present before escaping into a
        /// line break.
        /// </summary>
        public static string EscapeNewLine(string inString)
        {
            string outString = inString.Replace(Environment.NewLine, @"\n");
            return outString;
        }
        public static string DeEscapeNewLine(string inString)
        {
            string outString = inString.Replace(@"\n", Environment.NewLine);
            return outString;
        }

        /// <summary>
        /// Doubles inner quotes and wraps the result in quotes, so a"b becomes "a""b";
        /// SplitStringBySpaceQuoted reads such tokens back.
        /// </summary>
        public static string QuoteString(string pString)
        {
            string outString = pString.Replace("\"", "\"\""); // and escape quotes withs two quotes
            outString = "\"" + outString + "\""; // surround with quotes
            return outString;
        }

        /// <summary>
        /// Any tab makes the whole line tab-separated: quotes are then not interpreted, and empty
        /// fields between adjacent tabs are kept.
        /// </summary>
        public static string[] SplitStringByTabOrSpace(string inString)
        {
            if (inString.Contains("\t"))
                return inString.Split(new char[] { '\t' });
            else
                return SplitStringBySpaceQuoted(inString);
        }

        /// <summary>
        /// Splits at spaces but keeps quoted runs together: a "b c" d gives a, b c and d, and "say
        /// ""hi""" gives say "hi", since doubled quotes come back as one quote.
        /// </summary>
        public static string[] SplitStringBySpaceQuoted(string inString)
        {
            List<string> theArray = new List<string>();

            // An empty trim array trims all whitespace; between tokens only spaces are trimmed.
            // Tabs stand in for escaped quotes while parsing, so a tab already in the input also
            // comes back as a quote.
            string searchString = inString.TrimStart(new char[] { }).Replace("\"\"", "\t"); // remember escaped quote for later recover
            char[] seps = new char[1];
            // Each pass takes one token off the front of searchString until nothing is left.
            while (searchString != string.Empty)
            {
                seps[0] = ' ';
                if (searchString.StartsWith("\""))
                {
                    seps[0] = '"';
                    searchString = searchString.Remove(0, 1);
                }
                else if (searchString.StartsWith("\t"))
                {
                    // The opening quote was taken with the quote after it as an escaped quote. A
                    // quote left after the tabs is the real opening one; else the token ends here.
                    int tabs = searchString.Length - searchString.TrimStart('\t').Length;
                    if (searchString.Substring(tabs).StartsWith("\""))
                    {
                        seps[0] = '"';
                        searchString = searchString.Remove(tabs, 1);
                    }
                    else
                        searchString = searchString.Remove(0, 1);
                }

                // Splitting into at most two parts cuts at the first separator only; a quoted
                // token ends at its closing quote, and a token without one runs to the end of the
                // input.
                string[] splittedString = searchString.Split(seps, 2);
                theArray.Add(splittedString[0].Replace("\t", "\"")); //escaped quotes recover as quote

                // prepare next steps
                if (splittedString.Length > 1)
                    searchString = splittedString[1].TrimStart(' ');
                else
                    searchString = string.Empty;
            }

            return (theArray.ToArray());
        }

        #endregion
        #region conversions
        #region Unit Conversions
        public static double metersToFeet(double meters)
        {
            return (meters * 3.28084);
        }

        public static double feetToMeters(double feet)
        {
            return (feet / 3.28084);
        }

        /// <summary>
        /// A mile here is 1852 meters, and RadiansToMiles counts 60 of them per degree of arc, so
        /// the length and angle conversions agree.
        /// </summary>
        public static double MilesToMeters(double miles)
        {
            return miles * 1852.0;
        }

        public static double MetersToMiles(double meter)
        {
            return meter / 1852.0;
        }

        public static double MilesToFeet(double miles)
        {
            return metersToFeet(MilesToMeters(miles));
        }

        public static double FeetToMiles(double feet)
        {
            return MetersToMiles(feetToMeters(feet));
        }
        public static double DegreesToRadians(double degrees)
        {
            double radians = (Math.PI / 180) * degrees;
            return (radians);
        }

        public static double RadiansToDegrees(double radians)
        {
            double degrees = (180 / Math.PI) * radians;
            return (degrees);
        }

        public static double RadiansToMiles(double radians)
        {
            return 60.0 * RadiansToDegrees(radians);
        }

        public static double MilesToRadians(double miles)
        {
            return DegreesToRadians(miles / 60.0);
        }

        /// <summary>
        /// Calculates the GC distance between two points, specified in degrees
        /// using the formula given at http://www.geospatialsolutions.com/geospatialsolutions/2003/08/gpmanual.pdf
        /// Returns big inacuracies for the shorter routes.
        /// </summary>
        public static double GCDistance(double lat1, double lon1, double lat2, double lon2)
        {
            // Identical points return exactly 0 without any trigonometry.
            if (lat1 == lat2 && lon1 == lon2)
                return 0.0;

            //Convert stuff to radians.
            double x1 = DegreesToRadians(lat1);
            double y1 = DegreesToRadians(lon1);
            double x2 = DegreesToRadians(lat2);
            double y2 = DegreesToRadians(lon2);

            //Do the Great Circle math. This calculates the path on a sphere at the average height of sea level.

            double latitudeDiff = x2 - x1;
            double longitudeDiff = 0;
            // The sign of the longitude difference does not change the result, since its
            // half-angle sine is squared below.
            if (y1 < 0 && y2 > 0)
            {
                longitudeDiff = y1 - y2;
            }
            else
            {
                longitudeDiff = y2 - y1;
            }
            double diffLatSine = Math.Sin(latitudeDiff / 2.0);
            double diffLonSine = Math.Sin(longitudeDiff / 2.0);
            // Haversine terms: for (0,0) to (0,1), a = sin²(0.5°), so d = 2·asin(sin 0.5°) = 1° of
            // arc, which RadiansToMiles turns into 60 miles.
            double a = (diffLatSine * diffLatSine) + (Math.Cos(x1) * Math.Cos(x2) * (diffLonSine * diffLonSine));
            double d = 2 * Math.Asin(Math.Sqrt(a));
            return RadiansToMiles(d);
        }
        public static double GCDistance(LatLon point1, LatLon point2)
        {
            return GCDistance(point1.Latitude, point1.Longitude, point2.Latitude, point2.Longitude);
        }
        public static double GCDistanceInMeters(LatLon point1, LatLon point2)
        {
            return GCDistanceInMeters(point1.Latitude, point1.Longitude, point2.Latitude, point2.Longitude);
        }
        public static double GCDistanceInMeters(double lat1, double lon1, double lat2, double lon2)
        {
            // Both unit variants compute miles first and then convert.
            double distenceInMiles = GCDistance(lat1, lon1, lat2, lon2);
            return MilesToMeters(distenceInMiles);
        }
        public static double GCDistanceInFeet(LatLon point1, LatLon point2)
        {
            return GCDistanceInFeet(point1.Latitude, point1.Longitude, point2.Latitude, point2.Longitude);
        }
        public static double GCDistanceInFeet(double lat1, double lon1, double lat2, double lon2)
        {
            double distenceInMiles = GCDistance(lat1, lon1, lat2, lon2);
            return MilesToFeet(distenceInMiles);
        }

        /// <summary>
        /// Calculates initial heading in degrees from start point to end point
        /// uses formular given at http://www.geospatialsolutions.com/geospatialsolutions/2003/08/gpmanual.pdf
        /// </summary>
        public static double GCHeading(double startLat, double startLon, double endLat, double endLon)
        {
            //Convert stuff to radians.
            double x1 = DegreesToRadians(startLat);
            double y1 = DegreesToRadians(startLon);
            double x2 = DegreesToRadians(endLat);
            double y2 = DegreesToRadians(endLon);

            //Do the Great Circle math. This calculates the path on a sphere at the average height of sea level.
            double course = Modulo(Math.Atan2(Math.Sin(y1 - y2) * Math.Cos(x2), (Math.Cos(x1) * Math.Sin(x2)) - (Math.Sin(x1) * Math.Cos(x2) * Math.Cos(y1 - y2))), (2 * Math.PI));
            // The atan2 argument uses y1 - y2, which mirrors the course, and FlipHeading mirrors
            // it back to a clockwise heading from north. From (0,0) to (0,1), atan2 gives -π/2,
            // Modulo gives 3π/2, which is 270°, and the flip returns 90.
            course = RadiansToDegrees(course);
            course = FlipHeading(course);

            return course;
        }
        public static double GCHeading(LatLon startPoint, LatLon endPoint)
        {
            return GCHeading(startPoint.Latitude, startPoint.Longitude, endPoint.Latitude, endPoint.Longitude);
        }
        public static LatLon GCAddDistance(double lat1, double lon1, double distanceInMiles, double heading)
        {
            //Convert stuff to radians.
            double x1 = DegreesToRadians(lat1);
            double y1 = DegreesToRadians(lon1);
            double d = MilesToRadians(distanceInMiles);
            // The heading is mirrored here and the longitude step is subtracted below; the two
            // sign changes cancel. From (0,0), 60 miles at heading 90 gives brng 270° and tmp -1°,
            // so the new point is longitude +1° on the equator.
            double brng = DegreesToRadians(FlipHeading(heading));

            double x2 = Math.Asin(Math.Sin(x1) * Math.Cos(d) +
                                  Math.Cos(x1) * Math.Sin(d) * Math.Cos(brng));

            double tmp = Math.Atan2(Math.Sin(brng) * Math.Sin(d) * Math.Cos(x1),
                                            Math.Cos(d) - Math.Sin(x1) * Math.Sin(x2));
            // Wraps the new longitude into -π..π by adding π, taking the remainder by 2π and
            // subtracting π again.
            double y2 = Modulo(y1 - tmp + Math.PI, 2 * Math.PI) - Math.PI;


            double lat2 = RadiansToDegrees(x2);
            double lon2 = RadiansToDegrees(y2);
            return new LatLon(lat2, lon2);
        }

        public static LatLon GCAddDistance(LatLon startPoint, double distanceInMiles, double heading)
        {
            return GCAddDistance(startPoint.Latitude, startPoint.Longitude, distanceInMiles, heading);
        }
        public static LatLon GCAddDistanceInMeters(double lat1, double lon1, double distanceInMeters, double heading)
        {
            return GCAddDistance(lat1, lon1, SzUtils.MetersToMiles(distanceInMeters), heading);
        }
        public static LatLon GCAddDistanceInMeters(LatLon startPoint, double distanceInMeters, double heading)
        {
            return GCAddDistance(startPoint, SzUtils.MetersToMiles(distanceInMeters), heading);
        }
        public static LatLon GCAddDistanceInFeet(double lat1, double lon1, double distanceInFeet, double heading)
        {
            return GCAddDistance(lat1, lon1, SzUtils.FeetToMiles(distanceInFeet), heading);
        }
        public static LatLon GCAddDistanceInFeet(LatLon startPoint, double distanceInFeet, double heading)
        {
            return GCAddDistance(startPoint, SzUtils.FeetToMiles(distanceInFeet), heading);
        }

        /// <summary>
        /// returns an absolute PosAbs, added to pPosStart with the difference info in pPosDiff (use GCAddDistance to add distance)
        /// </summary>
        /// <param name="pPosStart"></param>
        /// <param name="pPosDiff"></param>
        /// <returns></returns>
        public static PosAbs GCAddPosAbsRelative(PosAbs pPosStart, PosAbsRelative pPosDiff)
        {
            // a heading change needs to be calculated first
            LatLon newLatLon = GCAddDistanceInFeet(pPosStart.Latitude, pPosStart.Longitude, pPosDiff.DistanceInFt, SzDegreeHeading.Normalize(pPosStart.Heading + pPosDiff.DistanceHeading));

            // Angles are wrapped by the degree unit classes: heading into 0..360, bank into
            // -180..180, and pitch into -90..90 with a period of 180, so 80 + 20 becomes -80;
            // altitude is a plain sum in feet.
            PosAbs retPosAbs = new PosAbs()
            {
                Latitude = newLatLon.Latitude,
                Longitude = newLatLon.Longitude,
                Heading = SzDegreeHeading.Normalize(pPosStart.Heading + pPosDiff.DiffHeading),
                Pitch = SzDegreePitch.Normalize(pPosStart.Pitch + pPosDiff.DiffPitch),
                Bank = SzDegreeBank.Normalize(pPosStart.Bank + pPosDiff.DiffBank),
                Altitude = pPosStart.Altitude + pPosDiff.DiffAltutideInFt
            };
            return retPosAbs;
        }
        /// <summary>
        /// Produces the offset that GCAddPosAbsRelative applies to the same start; the attitude
        /// differences are wrapped with the same unit classes.
        /// </summary>
        public static PosAbsRelative GCGetDiffPosAbs(PosAbs pPosStart, PosAbs pPosEnd)
        {
            PosAbsRelative retPosAbsRelative = new PosAbsRelative();
            retPosAbsRelative.DistanceInFt = GCDistanceInFeet(pPosEnd.Latitude, pPosEnd.Longitude, pPosStart.Latitude, pPosStart.Longitude);

            // distance heading, we need to calculate from start heading
            double newH = GCHeading(pPosStart.Latitude, pPosStart.Longitude, pPosEnd.Latitude, pPosEnd.Longitude);
            // Stored relative to the start heading: with start heading 90 and a bearing of 45 to
            // the end point, Normalize(-45) gives 315.
            retPosAbsRelative.DistanceHeading = SzDegreeHeading.Normalize(newH - pPosStart.Heading);

            retPosAbsRelative.DiffHeading = SzDegreeHeading.Normalize(pPosEnd.Heading - pPosStart.Heading);
            retPosAbsRelative.DiffAltutideInFt = pPosEnd.Altitude - pPosStart.Altitude;
            retPosAbsRelative.DiffPitch = SzDegreePitch.Normalize(pPosEnd.Pitch - pPosStart.Pitch);
            retPosAbsRelative.DiffBank = SzDegreeBank.Normalize(pPosEnd.Bank - pPosStart.Bank);
            return retPosAbsRelative;
        }

        static double FlipHeading(double heading)
        {
            // Mirrors a heading: 90 becomes 270, and 0 becomes 360, which Normalize keeps.
            return SzDegreeHeading.Normalize(SzDegreeHeading.Max - heading);
        }

        /// <summary>
        /// The remainder takes the sign of x, unlike the % operator, whose result follows y:
        /// Modulo(-π/2, 2π) = 3π/2.
        /// </summary>
        public static double Modulo(double y, double x)
        {
            return (y - x * Math.Floor(y / x));
        }
        #endregion

        #region Geocoordinates

        /// <summary>
        /// Shared by all coordinate formatters below; the setter accepts exactly one character.
        /// </summary>
        static string _latLonDegreeChar = "*";
        static IFormatProvider _latLonFormatProvider = CultureInfo.CurrentUICulture;

        public static string LatLonDegreeString
        {
            get { return _latLonDegreeChar; }
            set
            {
                if (string.IsNullOrEmpty(value) || value.Length != 1)
                    throw new ArgumentException("String of length = 1 expected", "LatLonDegreeString");
                _latLonDegreeChar = value;
            }
        }

        public static IFormatProvider LatLonFormatProvider
        {
            get { return _latLonFormatProvider; }
            // Assigning null resets the provider to the current UI culture instead of storing
            // null.
            set { _latLonFormatProvider = value != null ? value : CultureInfo.CurrentUICulture; }
        }

        public static string latFltToStrDegMin(Double inLat)
        {
            string oLatHem;
            if (inLat < 0)
                oLatHem = "S";
            else
                oLatHem = "N";
            string outLatString;
            Int32 latDegs = (Int32)(Math.Abs(inLat));
            // Minutes rounded to 2 decimals: 48.8566 gives N48*51.40'. Minutes that round to 60.00
            // carry into the degrees.
            Double latMins = Math.Round((Math.Abs(inLat) - latDegs) * 60, 2);
            if (latMins >= 60)
            { latDegs++; latMins -= 60; }
            outLatString = oLatHem + latDegs.ToString(_latLonFormatProvider) + _latLonDegreeChar + (latMins).ToString("00.00", _latLonFormatProvider) + "'";
            return outLatString;
        }

        /// <summary>
        /// Same layout as the latitude version, with W and E: -2.3522 gives W2*21.13' with the
        /// default degree character, and the degrees are not padded.
        /// </summary>
        public static string lonFltToStrDegMin(Double inLon)
        {
            string oLonHem;
            if (inLon < 0)
                oLonHem = "W";
            else
                oLonHem = "E";
            string outLongString;
            Int32 lonDegs = (Int32)(Math.Abs(inLon));
            Double lonMins = Math.Round((Math.Abs(inLon) - lonDegs) * 60, 2);
            if (lonMins >= 60)
            { lonDegs++; lonMins -= 60; }
            outLongString = oLonHem + lonDegs.ToString(_latLonFormatProvider) + _latLonDegreeChar + (lonMins).ToString("00.00", _latLonFormatProvider) + "'";
            return outLongString;
        }

        /// <summary>
        /// Degrees are padded to three digits, minutes to two, and seconds get four decimals:
        /// 48.8566 gives N048* 51' 23.7600" with the default degree character.
        /// </summary>
        public static string latFltToStrDegMinSec(Double inLat)
        {
            string oLatHem;
            if (inLat < 0)
                oLatHem = "S";
            else
                oLatHem = "N";
            string outLatString;
            Int32 lat_deg = (Int32)(Math.Abs(inLat));
            Int32 lat_min;
            Double lat_decMin = (Math.Abs(inLat) - lat_deg) * 60;
            lat_min = (Int32)(Math.Abs(lat_decMin));
            Double lat_sec = Math.Round((Math.Abs(lat_decMin) - lat_min) * 60, 4);
            // Rounded seconds of 60 carry into the minutes, and then 60 minutes carry into the
            // degrees.
            if (lat_sec >= 60)
            { lat_min++; lat_sec -= 60; }
            if (lat_min >= 60)
            { lat_deg++; lat_min -= 60; }
            outLatString = oLatHem + lat_deg.ToString("D3", _latLonFormatProvider) + _latLonDegreeChar + " " + lat_min.ToString("D2", _latLonFormatProvider) + "' "
                + lat_sec.ToString("00.0000", _latLonFormatProvider) + @"""";
            return outLatString;
        }

        /// <summary>
        /// Longitude counterpart with W and E; three-digit degrees cover the full range up to 180.
        /// </summary>
        public static string lonFltToStrDegMinSec(Double inLon)
        {
            string oLonHem;
            if (inLon < 0)
                oLonHem = "W";
            else
                oLonHem = "E";
            string outLongString;
            Int32 lon_deg = (Int32)(Math.Abs(inLon));
            Int32 lon_min;
            Double lon_decMin = (Math.Abs(inLon) - lon_deg) * 60;
            lon_min = (Int32)(Math.Abs(lon_decMin));
            Double lon_sec = Math.Round((Math.Abs(lon_decMin) - lon_min) * 60, 4);
            // Seconds are rounded to 4 decimals; 60.0000 seconds carry into the minutes, and 60
            // minutes into the degrees.
            if (lon_sec >= 60)
            { lon_min++; lon_sec -= 60; }
            if (lon_min >= 60)
            { lon_deg++; lon_min -= 60; }
            outLongString = oLonHem + lon_deg.ToString("D3", _latLonFormatProvider) + _latLonDegreeChar + " " + lon_min.ToString("D2", _latLonFormatProvider) + "' "
                + lon_sec.ToString("00.0000", _latLonFormatProvider) + @"""";
            return outLongString;
        }

        #endregion
        #endregion
        #endregion class methods
    } // end of class SzUtils

} // end of namespace dorronor.Utils
