/*
 * Wraps one integer of light flags, one bit per light, and exposes each bit as a boolean property
 * plus the raw value and its hex text. Every property reads or writes the same field, so setting
 * one light leaves the others as they were.
 */
using System;
using System.Runtime.InteropServices;

namespace dorronor.Utils
{
    /// <summary>
    /// light indices in FSX:
    ///   0: AC_LIGHT_ON_0: Nav
    ///   1: AC_LIGHT_ON_1: Beacon
    ///   2: AC_LIGHT_ON_2: Landing
    ///   3: AC_LIGHT_ON_3: Taxi
    ///   4: AC_LIGHT_ON_4: Strobe
    ///   5: AC_LIGHT_ON_5: Panel
    ///   6: AC_LIGHT_ON_6: Recognition
    ///   7: AC_LIGHT_ON_7: Wing
    ///   8: AC_LIGHT_ON_8: Logo
    ///   9: AC_LIGHT_ON_9: Cabin
    ///  
    /// See also: http://www.avsim.com/pages/0212/fsx_aircraft_sdk.pdf
    /// </summary>
    [System.Diagnostics.DebuggerDisplay("Lights = {HexValueString}")]
    [Serializable]
    [StructLayout(LayoutKind.Sequential, CharSet = CharSet.Ansi)]
    public struct SzLightStateFS
    {
        /// <summary>
        /// Bit n holds light n in the index list above; bit 0 is the lowest.
        /// </summary>
        private int _fsLightFlags;

        /// <summary>
        /// Raw access to all flags at once, with no masking on set.
        /// </summary>
        public int HexVal
        {
            get { return _fsLightFlags; }
            set { _fsLightFlags = value; }
        }

        public bool IsNavOn {
            // Tests bit 0; e.g. flags 0x5 give true for Nav and Landing and false for Beacon.
            get { return (_fsLightFlags & (1 << 0)) != 0; }
            set {
                // Setting ORs the bit in; clearing ANDs with the inverted bit limited to 0xFFFF,
                // so clearing also zeroes every bit above bit 15, while setting leaves them.
                if (value)
                    _fsLightFlags |= (1 << 0);
                else
                    _fsLightFlags &= 0xFFFF & ~(1 << 0);
            }
        }

        public bool IsBeaconOn {
            get { return (_fsLightFlags & (1 << 1)) != 0; }
            set {
                if (value)
                    _fsLightFlags |= (1 << 1);
                else
                    _fsLightFlags &= 0xFFFF & ~(1 << 1);
            }
        }

        public bool IsLandingOn {
            // Bit 2 has value 4: switching landing on turns flags 0x1 into 0x5, switching it off
            // turns 0x5 back into 0x1.
            get { return (_fsLightFlags & (1 << 2)) != 0; }
            set {
                if (value)
                    _fsLightFlags |= (1 << 2);
                else
                    _fsLightFlags &= 0xFFFF & ~(1 << 2);
            }
        }

        public bool IsTaxiOn {
            get { return (_fsLightFlags & (1 << 3)) != 0; }
            set {
                if (value)
                    _fsLightFlags |= (1 << 3);
                else
                    _fsLightFlags &= 0xFFFF & ~(1 << 3);
            }
        }

        public bool IsStrobeOn {
            get { return (_fsLightFlags & (1 << 4)) != 0; }
            set {
                if (value)
                    _fsLightFlags |= (1 << 4);
                else
                    _fsLightFlags &= 0xFFFF & ~(1 << 4);
            }
        }

        public bool IsPanelOn {
            get { return (_fsLightFlags & (1 << 5)) != 0; }
            set {
                if (value)
                    _fsLightFlags |= (1 << 5);
                else
                    _fsLightFlags &= 0xFFFF & ~(1 << 5);
            }
        }

        public bool IsRecognitionOn {
            get { return (_fsLightFlags & (1 << 6)) != 0; }
            set {
                if (value)
                    _fsLightFlags |= (1 << 6);
                else
                    _fsLightFlags &= 0xFFFF & ~(1 << 6);
            }
        }

        public bool IsWingOn {
            get { return (_fsLightFlags & (1 << 7)) != 0; }
            set {
                if (value)
                    _fsLightFlags |= (1 << 7);
                else
                    _fsLightFlags &= 0xFFFF & ~(1 << 7);
            }
        }

        public bool IsLogoOn {
            get { return (_fsLightFlags & (1 << 8)) != 0; }
            set {
                if (value)
                    _fsLightFlags |= (1 << 8);
                else
                    _fsLightFlags &= 0xFFFF & ~(1 << 8);
            }
        }

        public bool IsCabinOn {
            // Bit 9 has value 0x200, the highest light flag handled here.
            get { return (_fsLightFlags & (1 << 9)) != 0; }
            set {
                if (value)
                    _fsLightFlags |= (1 << 9);
                else
                    _fsLightFlags &= 0xFFFF & ~(1 << 9);
            }
        }

        public string HexValueString
        {
            // Uppercase hex without leading zeros, e.g. Nav and Cabin on give "201"; the debugger
            // display shows this string.
            get { return _fsLightFlags.ToString("X"); }
        }
    }
}
