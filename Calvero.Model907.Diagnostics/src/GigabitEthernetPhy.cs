/*
 * Decodes a 14-byte status block into readable Ethernet PHY link properties. The block is stored
 * under the single key "Main". The constructor passes the key-to-length map to the base class.
 * Each getter reads a 16-bit word at byte offset 0, 6 or 10 and tests individual bits of it.
 */
using System.Collections.Generic;
using System.ComponentModel;
using Calvero.Utilities;

namespace Calvero.Model907.Diagnostics.Models
{
	public class GigabitEthernetPhy : FormattedData
	{
		public GigabitEthernetPhy()
			: base(RawDataConfigs)
		{

		}

		[DisplayName("Name")]
		public string Name { get; set; }
		[DisplayName("Auto-negotiation Complete (Copper)")]
		public bool AutoNegotiationCompleteCopper {
			get
			{
				return _rawData[Main].ToUInt16(0, true).BitIsSet(5);
			}
			set
			{

			}
		}
		[DisplayName("Link Up (Copper)")]
		public bool LinkUpCopper { 
			get 
			{
				return _rawData[Main].ToUInt16(0, true).BitIsSet(2);
			}
			set
			{

			}
		}
		[DisplayName("Configuration Resolution")]
		public EthernetConfigurationResolution ConfigurationResolution {
			get
			{
				if (_rawData[Main].ToUInt16(6, true).BitIsSet(14))
				{
					return EthernetConfigurationResolution.Master;
				}
				else
				{
					return EthernetConfigurationResolution.Slave;
				}
			}
			set
			{

			}
		}

		[DisplayName("Receiver Ok (Local)")]
		public bool ReceiverOkLocal
		{
			get
			{
				return _rawData[Main].ToUInt16(6, true).BitIsSet(13);
			}
			set
			{

			}
		}

		[DisplayName("Receiver Ok (Remote)")]
		public bool ReceiverOkRemote
		{
			get
			{
				return _rawData[Main].ToUInt16(6, true).BitIsSet(12);
			}
			set
			{

			}
		}
		[DisplayName("Link Partner 1000BaseT Full Duplex Capable")]
		public bool LinkPartner1000BaseTFullDuplexCapable
		{
			get
			{
				return _rawData[Main].ToUInt16(6, true).BitIsSet(11);
			}
			set
			{

			}
		}
		[DisplayName("Link Partner 1000BaseT Half Duplex Capable")]
		public bool LinkPartner1000BaseTHalfDuplexCapable
		{
			get
			{
				return _rawData[Main].ToUInt16(6, true).BitIsSet(10);
			}
			set
			{

			}
		}
		[DisplayName("Link Speed")]
		public EthernetLinkSpeed LinkSpeed {
			get
			{
				// Bit 11 acts as the resolved flag, and when it is clear the link reports
				// disconnected whatever bits 15 and 14 hold. Example with bit 11 set: bits 15/14 =
				// 1/0 gives 1000BaseT, 0/1 gives 100BaseT and 0/0 gives 10BaseT, while 1/1 falls
				// to the last branch and also reports disconnected.
				bool speedResolved = _rawData[Main].ToUInt16(10, true).BitIsSet(11);
				bool speedBit1 = _rawData[Main].ToUInt16(10, true).BitIsSet(15);
				bool speedBit0 = _rawData[Main].ToUInt16(10, true).BitIsSet(14);

				if (!speedResolved)
				{
					return EthernetLinkSpeed.LinkDisconnected;
				}
				else if (speedBit1 && !speedBit0)
				{
					return EthernetLinkSpeed.Link1000BaseT;
				}
				else if (!speedBit1 && speedBit0)
				{
					return EthernetLinkSpeed.Link100BaseT;
				}
				else if (!speedBit1 && !speedBit0)
				{
					return EthernetLinkSpeed.Link10BaseT;
				}
				else
				{
					return EthernetLinkSpeed.LinkDisconnected;
				}
			}
			set
			{

			}
		}

		[DisplayName("Duplex Mode")]
		public EthernetDuplexMode DuplexMode
		{
			get
			{
				// Uses the same bit 11 resolved flag as LinkSpeed, and only when it is set does
				// bit 13 choose full over half duplex.
				if (_rawData[Main].ToUInt16(10, true).BitIsSet(11))
				{
					if (_rawData[Main].ToUInt16(10, true).BitIsSet(13))
					{
						return EthernetDuplexMode.FullDuplex;
					}
					else
					{
						return EthernetDuplexMode.HalfDuplex;
					}	
				}
				else
				{
					return EthernetDuplexMode.NotResolved;
				}
			}
			set
			{

			}
		}
		[DisplayName("Link Up")]
		public bool LinkUp
		{
			get
			{
				return _rawData[Main].ToUInt16(10, true).BitIsSet(10);
			}
			set
			{

			}
		}

		public string CableLength
		{
			get
			{
				// Takes bits 7 to 9 of the offset-10 word. Example: 0x0100 shifts to 2, giving
				// "80-110m", and values 5 to 7 return "Unknown".
				switch ((_rawData[Main].ToUInt16(10, true) >> 7) & 0x07)
				{
					case 0:
						return "<50m";
					case 1:
						return "50-80m";
					case 2:
						return "80-110m";
					case 3:
						return "110-140m";
					case 4:
						return ">140m";
					default:
						return "Unknown";
				}
			}
			set
			{

			}
		}

		public EthernetCrossoverStatus CrossoverStatus
		{
			get
			{
				// Bit 6 selects MDIX over MDI only once bit 11 marks the link resolved.
				if (_rawData[Main].ToUInt16(10, true).BitIsSet(11))
				{
					if (_rawData[Main].ToUInt16(10, true).BitIsSet(6))
					{
						return EthernetCrossoverStatus.MDIX;
					}
					else
					{
						return EthernetCrossoverStatus.MDI;
					}
				}
				else
				{
					return EthernetCrossoverStatus.NotResolved;
				}
			}
			set
			{

			}
		}

		/// <summary>
		/// The highest read is two bytes at offset 10, which ends within the 14-byte length.
		/// </summary>
		private const string Main = "Main";
		public const int RawDataLengthMain = 14;

		public override string ToString()
		{
			// A null Name formats as empty text.
			return string.Format("{0}: {1}", Name, LinkSpeed.Description());
		}

		/// <summary>
		/// The static initializer runs before any instance is built, so this map is ready when the
		/// constructor passes it to the base.
		/// </summary>
		private static readonly Dictionary<string, int> RawDataConfigs = 
			new Dictionary<string, int>
			{
				{Main, RawDataLengthMain},
			};
	}
}
