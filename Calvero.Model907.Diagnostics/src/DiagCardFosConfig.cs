using System;
using System.Collections.Generic;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
    /// <summary>
    /// Represents the 2 bytes of data that configure and display the settings and information for the card FOS.
    /// </summary>
    public class DiagCardFosConfig : FormattedData, ICloneable
    {
        /// <summary>
        /// This configuration object defines this FPGA's Main register's data storage object.
        /// </summary>
        private static readonly Dictionary<string, int> RawDataConfigs = new Dictionary<string, int>
        {
            {Main, RawDataLengthMain}
        };

        #region Reg 0x81 data (FOS status)
        /// <summary>
        /// Contains name of this FPGA's main register's data object.
        /// </summary>
        private const string Main = "Main";

        /// <summary>
        /// Defines the length of this FPGA's main register's data object.
        /// </summary>
        public const int RawDataLengthMain = 0x0002;

        /// <summary>
        /// Gets whether a card FOS is connected.
        /// </summary>
        public bool FosPresence
        {
            // Bit 0 of byte 0 reports presence. Most other status getters fall back to false or a
            // "not detected" text when it is clear.
            get { return _rawData[Main][0x00].BitIsSet(0); }

            private set { }
        }
        /// <summary>
        /// Gets the connected state of the FOS.
        /// </summary>
        public string FosStatus
        {
            get { return FosPresence ? "Connected" : "Disconnected"; }

            private set { }
        }
        /// <summary>
        /// Gets the hardware switch position.
        /// </summary>
        public bool FosSwPosition
        {
            // Reports false whenever no FOS is present, regardless of bit 1.
            get { return FosPresence ? _rawData[Main][0x00].BitIsSet(1) ? true : false : false; }

            private set { }
        }
        /// <summary>
        /// Gets the type of switching configured.
        /// </summary>
        public string FosMode
        {
            get
            {
                // Bit 2 only matters when the switch position bit is set; otherwise the FOS itself
                // controls switching.
                return FosPresence
                            ? (FosSwPosition
                                ? (_rawData[Main][0x00].BitIsSet(2)
                                    ? "Auto (DIAG-E Control)"
                                    : "Force (DIAG-E Control)")
                                : "Manual (FOS Control)")
                            : "Card Not Detected";
            }

            private set { }
        }
        /// <summary>
        /// Gets whether fiber 1 is actively being used on a card FOS that supplies a fiber for redundancy.
        /// </summary>
        public bool FosF1Selected
        {
            get { return FosPresence && _rawData[Main][0x00].BitIsSet(3); }

            private set { }
        }
        /// <summary>
        /// Gets whether fiber 2 is actively being used on a card FOS that supplies a fiber for redundancy.
        /// </summary>
        public bool FosF2Selected
        {
            get { return FosPresence && _rawData[Main][0x00].BitIsSet(4); }

            private set { }
        }

        /// <summary>
        /// Gets whether the selected fiber is connected.
        /// </summary>
        public bool FosFoLink
        {
            // Not gated on presence, unlike the selection flags.
            get { return _rawData[Main][0x00].BitIsSet(5); }

            private set { }
        }
        /// <summary>
        /// Gets whether fiber 1 is faulted.
        /// </summary>
        public bool FosF1Fault
        {
            // A fault means fiber 1 is selected but the link bit is clear. With nothing selected
            // no fault is reported.
            get { return FosF1Selected & !FosFoLink ? true : false; }

            private set { }
        }

        /// <summary>
        /// Reports a fault when fiber 2 is selected and the link bit is clear.
        /// </summary>
        public bool FosF2Fault
        {
            get { return FosF2Selected & !FosFoLink ? true : false; }

            private set { }
        }

        /// <summary>
        /// Empty text when there is no fault, so the display cell is blank.
        /// </summary>
        public string FosF1FaultStatus
        {
            get { return FosF1Fault ? "Link Fault" : ""; }

            private set { }
        }

        public string FosF2FaultStatus
        {
            get { return FosF2Fault ? "Link Fault" : ""; }

            private set { }
        }
        /// <summary>
        /// FOS Change of State counter suggests the number of transitions detected of the fiber optic switch, wrapping at 0xFF.
        /// </summary>
        public string FosCounter
        {
            // Decimal text of the byte, from 0 to 255.
            get { return _rawData[Main][0x01].ToString(); }

            private set { }
        }
        #endregion

        #region Reg 0x81 data (FOS Config)
        /// <summary>
        /// Holds the byte which defines the DIS Card FOS configuration.
        /// </summary>
        private byte cfgNum;

        /// <summary>
        /// Gets or sets the byte which defines the DIS Card FOS configuration.
        /// </summary>
        public byte ConfigByte
        {
            // Kept separate from the raw bytes, so status reads never alter the outgoing
            // configuration.
            get { return cfgNum; }

            set
            {
                cfgNum = value;
                // Every bit setter below goes through this property, so each real change raises a
                // notification for ConfigByte.
                OnPropertyChanged("ConfigByte");
            }
        }
        /// <summary>
        /// Gets or sets whether the DIS Card is in Auto switching mode.
        /// </summary>
        public bool FosAuto
        {
            get { return ConfigByte.BitIsSet(0); }

            set
            {
                // Writes only on an actual change, which avoids a notification when the value is
                // unchanged. The same pattern holds for bits 1 to 3.
                if (value != ConfigByte.BitIsSet(0))
                {
                    if (value)
                        ConfigByte |= 0x01;
                    else
                        ConfigByte &= 0xFE;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the DIS Card is in Force Fiber 1 switching mode.
        /// </summary>
        public bool FosForceF1
        {
            // Bit 1 of the config byte; the setter clears it with mask 0xFD.
            get { return ConfigByte.BitIsSet(1); }

            set
            {
                if (value != ConfigByte.BitIsSet(1))
                {
                    if (value)
                        ConfigByte |= 0x02;
                    else
                        ConfigByte &= 0xFD;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the DIS Card is in Force Fiber 2 switching mode.
        /// </summary>
        public bool FosForceF2
        {
            // Bit 2; the setter clears it with mask 0xFB.
            get { return ConfigByte.BitIsSet(2); }

            set
            {
                if (value != ConfigByte.BitIsSet(2))
                {
                    if (value)
                        ConfigByte |= 0x04;
                    else
                        ConfigByte &= 0xFB;
                }
            }
        }

        /// <summary>
        /// Gets or sets whether the card FOS is counting.
        /// </summary>
        public bool FosResetCount
        {
            // Bit 3; the setter clears it with mask 0xF7.
            get { return ConfigByte.BitIsSet(3); }

            set
            {
                if (value != ConfigByte.BitIsSet(3))
                {
                    if (value)
                        ConfigByte |= 0x08;
                    else
                        ConfigByte &= 0xF7;
                }
            }
        }
        #endregion

        /// <summary>
        /// IClonable interface implementation.
        /// Creates a duplicate of this instance with the exception of the rawData property, which is always a deep copy.
        /// </summary>
        /// <param name="doDeepCopy">Flag indicating whether to return a deep copy of this object.</param>
        /// <returns>A cloned object</returns>
        public object Clone(bool doDeepCopy)
        {
            // A deep copy builds a fresh instance and copies the raw bytes into it.
            // The config byte is carried over as well, so the clone keeps the configured
            // switching mode.
            if (doDeepCopy)
            {
                var clonedItem = new DiagCardFosConfig();
                Array.Copy(_rawData[Main], clonedItem[Main], _rawData[Main].Length);
                clonedItem.cfgNum = cfgNum;
                return clonedItem;
            }

            // A shallow copy shares the raw byte arrays with this instance.
            return MemberwiseClone();
        }

        /// <summary>
        /// default IClonable does a deep copy.
        /// </summary>
        /// <returns></returns>
        public object Clone()
        {
            // The parameterless Clone always returns the deep variant.
            return Clone(true);
        }


        public DiagCardFosConfig() : base(RawDataConfigs) { }
    }
}
