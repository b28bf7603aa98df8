/*
 * Reads two positions from the command line and prints the great-circle distance and heading
 * between them, with each position as degree text. It then saves the four numbers to an ini file
 * in the temp folder and reads them back. Last, it runs one AddPointCommand through UndoBuffer
 * with Do, Undo and Redo, printing the route size and the buffer's action texts after each step.
 * The route list is shared: Main creates it and the command changes it. Parsing, saving and
 * coordinate text all use the invariant culture, so the output does not depend on the machine's
 * locale.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using dorronor.TIniFile;
using dorronor.Undo;
using dorronor.Utils;

namespace dorronor.Example
{
    /// <summary>
    /// Uses the library as a caller would: great-circle distance, heading and coordinate text for
    /// two positions, saving them with TIni, and one command through UndoBuffer.
    /// </summary>
    public class Program
    {
        #region Class AddPointCommand
        /// <summary>
        /// The command this example hands to UndoBuffer: adds a point to a route.
        /// </summary>
        private class AddPointCommand : UndoableCommand
        {
            /// <summary>
            /// The list Main holds, not a copy, so the counts Main prints show what Do and Undo
            /// changed.
            /// </summary>
            private List<LatLon> _route;
            private LatLon _point;

            public AddPointCommand(List<LatLon> pRoute, LatLon pPoint)
            {
                _route = pRoute;
                _point = pPoint;
            }

            public override void Do()
            {
                _route.Add(_point);
            }

            public override void Undo()
            {
                // List.Remove drops only the first element equal to _point, which takes back the
                // one element Do appended.
                _route.Remove(_point);
            }

            public override void Redo()
            {
                // Adds the same point again, so Redo after Undo gives the same count as the first
                // Do.
                Do();
            }

            public override string Action
            {
                // The latitude is formatted with SzUtils' shared format provider, which Main sets
                // before any command exists.
                get { return "add point " + SzUtils.latFltToStrDegMin(_point.Latitude); }
            }
        }
        #endregion Class AddPointCommand

        /// <summary>
        /// Takes two positions as four numbers: latitude and longitude of each, in degrees.
        /// </summary>
        public static int Main(string[] pArgs)
        {
            // Any count other than four prints the usage line to standard error and exits with
            // code 1.
            if (pArgs.Length != 4)
            {
                Console.Error.WriteLine("usage: Example.exe lat1 lon1 lat2 lon2");
                return 1;
            }
            // Static and shared by every later coordinate-text call, so it must be set before the
            // first one.
            SzUtils.LatLonFormatProvider = CultureInfo.InvariantCulture;
            // With the invariant culture, "48.8566" parses the same way on any machine; text that
            // is not a number makes double.Parse throw.
            LatLon from = new LatLon(double.Parse(pArgs[0], CultureInfo.InvariantCulture), double.Parse(pArgs[1], CultureInfo.InvariantCulture));
            LatLon to = new LatLon(double.Parse(pArgs[2], CultureInfo.InvariantCulture), double.Parse(pArgs[3], CultureInfo.InvariantCulture));

            // GCDistance gives nautical miles (1852 metres each, as the tests check); the heading
            // is in degrees.
            Console.WriteLine("distance: {0:F1} NM, heading: {1:F1}", SzUtils.GCDistance(from, to), SzUtils.GCHeading(from, to));
            Console.WriteLine("from: {0} {1}", SzUtils.latFltToStrDegMin(from.Latitude), SzUtils.lonFltToStrDegMin(from.Longitude));
            Console.WriteLine("to:   {0} {1}", SzUtils.latFltToStrDegMinSec(to.Latitude), SzUtils.lonFltToStrDegMinSec(to.Longitude));

            TIni ini = new TIni(Path.Combine(Path.GetTempPath(), "example.ini"));
            // Saved as invariant text; ReadFloat reads "1.5" back as 1.5 under other cultures too,
            // so the round trip holds.
            ini.WriteValue("from", "lat", from.Latitude.ToString(CultureInfo.InvariantCulture));
            ini.WriteValue("from", "lon", from.Longitude.ToString(CultureInfo.InvariantCulture));
            ini.WriteValue("to", "lat", to.Latitude.ToString(CultureInfo.InvariantCulture));
            ini.WriteValue("to", "lon", to.Longitude.ToString(CultureInfo.InvariantCulture));
            // A key that cannot be read gives the default 0 here.
            Console.WriteLine("read back from {0}: from {1} {2}, to {3} {4}", ini.IniFile,
                ini.ReadFloat("from", "lat", 0), ini.ReadFloat("from", "lon", 0), ini.ReadFloat("to", "lat", 0), ini.ReadFloat("to", "lon", 0));

            // The route starts with one point, so the three printed counts should read 2, 1 and 2.
            List<LatLon> route = new List<LatLon>() { from };
            UndoBuffer undoBuffer = new UndoBuffer();
            undoBuffer.Do(new AddPointCommand(route, to));
            Console.WriteLine("done:   {0} points, UndoAction [{1}], RedoAction [{2}]", route.Count, undoBuffer.UndoAction, undoBuffer.RedoAction);
            undoBuffer.Undo();
            Console.WriteLine("undone: {0} points, UndoAction [{1}], RedoAction [{2}]", route.Count, undoBuffer.UndoAction, undoBuffer.RedoAction);
            undoBuffer.Redo();
            Console.WriteLine("redone: {0} points, UndoAction [{1}], RedoAction [{2}]", route.Count, undoBuffer.UndoAction, undoBuffer.RedoAction);
            return 0;
        }
    }
}
