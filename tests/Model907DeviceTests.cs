/*
 * Checks that each FPGA and SFP object Model907 builds during discovery decodes the bytes
 * presented at its I2C address, and that its write methods land in the expected card registers.
 * The constructor presents a fixed stack before any refresh starts, so a test can still adjust
 * bytes before Discover. Discover then waits for the stack and a full pass, and the Fpga helper
 * fetches an object by its address. Tests read written bytes straight from card memory with
 * Card.Device or Registers, then call Refresh so the next poll shows them in the object's
 * properties. The Fpgas and Sfps tables hold both the bytes to present and the checks to run on
 * them.
 */
using System;
using System.Diagnostics;
using System.Linq;
using System.Text;
using Calvero.Model907.Diagnostics.Models;
using Calvero.Utilities;
using Xunit;

namespace Calvero.Tests
{
    using Model907 = Calvero.Model907.Diagnostics.Model907;

    /// <summary>
    /// The FPGA, SFP and media-converter classes as Model907 hands them out after discovery, against
    /// the 907 card stand-in. Every test presents the same stack (Present): the FPGA families on the
    /// master, media-converter and expansion addresses and SFP types in the media-converter and flex
    /// slots; writes go through each object's WriteData and are read back by the refresh poll.
    /// </summary>
    public class Model907DeviceTests : Model907Stack
    {
        /// <summary>
        /// The base constructor has already started the card and created Model, but polling begins
        /// only in Discover, so every byte written here is in place before the first read.
        /// </summary>
        public Model907DeviceTests()
        {
            Present();
        }

        [Fact]
        public void DevicesDecodeWhatTheirBytesSay()
        {
            // Each table row is checked against the object discovery built for that row's address
            // or slot.
            Discover();

            foreach (var row in Fpgas)
            {
                var fpga = Fpga<IFpga>(row.Address);
                // IsType runs before row.Check, so a wrong family fails here and not as an
                // InvalidCastException inside the typed check.
                Assert.IsType(row.Type, fpga);
                Assert.Equal(row.Id, fpga.Id);
                // Version is the version byte as two upper-case hex digits, so 0xB2 reads "B2".
                Assert.Equal(row.Version.ToString("X2"), fpga.Version);
                row.Check(fpga);
            }

            foreach (var row in Sfps)
            {
                var sfp = row.Find(Model);
                Assert.IsType(row.Type, sfp);
                row.Check(sfp);
            }

            // DiagSlaveCards[0] is media converter 1. The cast throws if discovery built another
            // converter type there.
            var converter = (MediaConverterSfpMsa)Model.DiagSlaveCards[0].MediaConverter;
            Assert.Equal(MediaConverterId.McFlex, converter.Id);
            Assert.Equal("MC9070000777", converter.SerialNumber);
            Assert.Equal("McFlex", Model.DiagSlaveCards[0].DetectedCardDescription);
        }

        [Fact]
        public void EthernetPhySettingsReachTheirRegisters()
        {
            // These presets go in before Discover so the first pass reads them.
            Card.Device(0x28)[0x90] = 0x8A;                                  // E2's saved port configuration
            Put(0x76, 0x0C, 0x25, 0x00, 0xC0, 0x13);                         // GEM B2: PHY status of ports 1-4
            // 0xFC starts with bit 0 set, so the check after the link-loss clear shows that only
            // bit 5 was pulsed.
            Card.Device(0x10)[0xFC] = 0x01;
            Discover();
            var e2 = Fpga<Fpga907E2>(0x28);
            var e3 = Fpga<Fpga907E3>(0x10);
            var e = Fpga<Fpga907E>(0x75);
            var gem = Fpga<Fpga907Gem>(0x76);
            var enet = Fpga<Fpga926EnetAdc>(0x77);
            Assert.Equal(FpgaId.Gem, gem.Id);                                // reading the id picks the B2 status registers

            // Each toggle returns true once the card has latched the write. In the asserts that
            // follow, GEM ports 1-4 map to 0xF0-0xF3, and the 926 card's port 4 lands in 0xF3.
            Assert.True(e2.TogglePhySettingsControl(1, true));
            Assert.True(e3.TogglePhyMasterSlave(1, false));
            Assert.True(e.TogglePhy1000BT(1, false));
            Assert.True(gem.TogglePhySettingsControl(1, true));
            Assert.True(gem.TogglePhy100BT(2, false));
            Assert.True(gem.TogglePhyDuplexMode(3, EthernetLinkSpeed.Link10BaseT, EthernetDuplexMode.HalfDuplex, false));
            Assert.True(enet.TogglePhyChangeMasterSlave(4, true));
            Assert.Equal(0x20, Card.Device(0x28)[0xF0]);
            Assert.Equal(0x08, Card.Device(0x10)[0xF0]);
            Assert.Equal(0x04, Card.Device(0x75)[0xF0]);
            Assert.Equal(new byte[] { 0x20, 0x02, 0x40, 0x00 }, Registers(0x76, 0xF0, 4));
            Assert.Equal(0x10, Card.Device(0x77)[0xF3]);

            // The Active arrays are zero-based, so index 0 is port 1 and index 3 is port 4.
            Refresh();
            Assert.True(e2.PhySettingsControlActive[0]);
            Assert.False(e3.PhySettingsMasterSlaveActive[0]);
            Assert.False(e.PhySettings1000BTActive[0]);
            Assert.True(gem.PhySettingsControlActive[0]);
            Assert.False(gem.PhySettings100BTActive[1]);
            Assert.False(gem.PhySettings10BTActiveHalf[2]);
            Assert.True(enet.PhySettingsChangeMasterSlaveActive[3]);

            // Worked: 0x8A & 0x7F = 0x0A; 0xF0 held 0x20, whose bit 7 is clear, so 0xF0 becomes
            // 0x0A.
            Assert.True(e2.CopyAllPortSettings());                          // 0x90 bits 0-6, 0xF0 bit 7
            // Per port, status without bit 5 plus control bit 5: 0x25 with 0x20 gives 0x25, 0x00
            // with 0x02 gives 0x00, 0xC0 with 0x40 gives 0xC0, 0x13 with 0x00 gives 0x13.
            Assert.True(gem.CopyAllPortSettings());                         // status bits but 5, control bit 5
            Assert.Equal(0x0A, Card.Device(0x28)[0xF0]);
            Assert.Equal(new byte[] { 0x25, 0x00, 0xC0, 0x13 }, Registers(0x76, 0xF0, 4));

            Assert.True(e3.ClearLinkLossErrorCounter());                    // bit 5 of 0xFC set, seen, cleared, seen
            Assert.Equal(0x01, Card.Device(0x10)[0xFC]);
        }

        [Fact]
        public void DipSwitchAndEepromSettingsAreWrittenAndSaved()
        {
            // Presets the saved bytes at 0x90-0x91, which ReloadDipSwSettingsFromEeprom later
            // copies to the live registers.
            Put(0x74, 0x90, 0x83, 0x21);                                     // serial card's saved SW1/SW2, SW3/SW4
            Discover();
            var e2 = Fpga<Fpga907E2>(0x28);
            var e3 = Fpga<Fpga907E3>(0x10);
            var serial = Fpga<Fpga907Serial>(0x74);

            // On E2 and E3, switch n of SW1 sets bit n of 0xDE and SW2 uses 0xDF, with a set bit
            // meaning on. The serial card instead sets a bit to turn a switch off.
            Assert.True(e2.WriteSwSetting(1, 5, true));
            Assert.True(e3.WriteSwSetting(2, 0, true));
            Assert.True(serial.WriteSwSetting(4, 1, false));                // SW4 switch 1 off: 0xF1 bit 5 (active low)
            Assert.Equal(0x20, Card.Device(0x28)[0xDE]);
            Assert.Equal(0x01, Card.Device(0x10)[0xDF]);
            Assert.Equal(0x20, Card.Device(0x74)[0xF1]);
            // Writes merge with the register: 0x20 | 0x40 = 0x60 and 0x01 | 0x02 = 0x03.
            Assert.True(e2.WriteSwSetting(1, 6, true));                     // a second pin keeps the first
            Assert.True(e3.WriteSwSetting(2, 1, true));
            Assert.Equal(0x60, Card.Device(0x28)[0xDE]);
            Assert.Equal(0x03, Card.Device(0x10)[0xDF]);
            Assert.True(e2.SaveAllSwSettings());                            // 0xDB bits 3 and 4 pulsed
            Assert.Equal(0x00, Card.Device(0x28)[0xDB]);
            Assert.True(e3.WriteSwitchTakeover(false));                     // 0xDD bit 0: on-board switches take over
            Assert.Equal(0x01, Card.Device(0x10)[0xDD]);

            // Sw1SettingControl[5] is switch 5, the same number passed to WriteSwSetting.
            Refresh();
            Assert.True(e2.Sw1SettingControl[5]);
            Assert.True(e2.EepromDipSwitchChanged);
            Assert.True(e3.Sw2SettingControl[0]);
            Assert.True(e3.SwitchTakeoverSelected);
            Assert.False(serial.Sw4SettingControl[1]);

            // The live bytes 0xF0-0xF1 now equal the saved 0x83, 0x21, and the channel modes are
            // decoded from them.
            Assert.True(serial.ReloadDipSwSettingsFromEeprom());
            Assert.Equal(new byte[] { 0x83, 0x21 }, Registers(0x74, 0xF0, 2));
            Assert.Equal(SerialProtocolMode.RS485, serial.SerialDataChannels[0].SerialMode);
            Assert.Equal(SerialProtocolMode.RS232, serial.SerialDataChannels[1].SerialMode);
            Assert.Equal(SerialProtocolMode.RS485, serial.SerialDataChannels[5].SerialMode);

            // The refresh lets the object work from the reloaded registers before the commands
            // edit them.
            Refresh();
            // SW3 is the low nibble of 0xF1, and switch 1 is its bit 1: 0x21 | 0x02 = 0x23.
            serial.SetSerialProtocolCommand.Execute("311");                 // "311": SW3 switch 1 off
            Assert.Equal(0x23, Card.Device(0x74)[0xF1]);
            // SW1 is the low nibble of 0xF0, and switch 3 is its bit 3: 0x83 | 0x08 = 0x8B.
            serial.PhysicalSwControlCommand.Execute(null);                  // SW1 switch 3 off
            Assert.Equal(0x8B, Card.Device(0x74)[0xF0]);
            // The channel modes (2A is wired RS422 by 0x04 bit 2), verified, then 0xF8 bits 0-1 pulsed.
            serial.SaveSerialProtocolCommand.Execute(null);
            Assert.Equal(0x25, Card.Device(0x74)[0xF1]);
            Assert.Equal(0x00, Card.Device(0x74)[0xF8]);
            Refresh();
            // The shift binds tighter than |, so entry 3 becomes the high nibble: SW3 nibble 5 and
            // SW4 nibble 2 make 0x25, the value just saved to 0xF1.
            Assert.Equal(0x25, serial.PreSavedEepromDipSw[2] | serial.PreSavedEepromDipSw[3] << 4);

            Assert.Equal(FpgaId.Serial, serial.Id);                         // as a property grid reads it
            Assert.True(serial.EepromDipSwitchChanged);                     // the first read loads the saved settings
            Assert.Equal(new byte[] { 0x83, 0x21 }, Registers(0x74, 0xF0, 2));
            Refresh();
            serial.SetSerialProtocolCommand.Execute("311");
            Refresh();
            Assert.Equal(FpgaId.Serial, serial.Id);
            Assert.True(serial.EepromDipSwitchChanged);                     // and later reads keep an unsaved edit
            Assert.Equal(0x23, Card.Device(0x74)[0xF1]);
        }

        [Fact]
        public void SerialChannelBackplaneAndVideoSettingsReachTheCard()
        {
            // Presets the saved SW1 nibble that WriteBpMode keeps below its mode bits.
            Card.Device(0x74)[0x90] = 0x03;                                  // serial card's saved SW1
            Discover();
            var e2 = Fpga<Fpga907E2>(0x28);
            var e3 = Fpga<Fpga907E3>(0x10);
            var serial = Fpga<Fpga907Serial>(0x74);
            var hdm2 = Fpga<Fpga907Hdm2>(0x6E);
            var dual = Fpga<Fpga907Hdm2DualMode>(0x6F);

            // Channel 2 uses 0xF9 and channel 1 uses 0xF8, as the timeout test checks. The pulse
            // bit reads 0 again once the write has finished.
            Assert.True(e2.WriteSerChProgrammableDelay(2, 0x85));           // 0xF9, then 0xFC bit 2 pulsed
            Assert.Equal(0x85, Card.Device(0x28)[0xF9]);
            Assert.Equal(0x00, Card.Device(0x28)[0xFC]);
            Assert.True(e3.WriteSerChTerminator(3, true));
            Assert.Equal(0x40, Card.Device(0x10)[0xDD]);
            // Index 5 is channel 6, the channel that WriteSerialProtocol(6) writes.
            serial.SerialDataChannels[5].SerialMode = SerialProtocolMode.RS485;
            Assert.True(serial.WriteSerialProtocol(6));                     // channel 3B: SW4 switch 1 off
            Assert.Equal(0x20, Card.Device(0x74)[0xF1]);
            Assert.True(serial.WriteBpMode(Fpga907Serial.SerBackplaneMode.BP_ModeA));
            // Worked: mode nibble 0xA over the saved 0x03 gives 0xA3.
            Assert.Equal(0xA3, Card.Device(0x74)[0xF0]);                    // mode over the saved SW1 nibble

            Assert.True(e3.WriteBpDuplexMode(4, true));
            Assert.Equal(0x08, Card.Device(0x10)[0xD9]);
            // The defaults overwrite 0xD8-0xDA, including the 0x08 just written, which is why
            // every BpDuplexModeSelected entry reads true after the refresh.
            Assert.True(e3.WriteBpDefaultSettings());
            Assert.Equal(new byte[] { 0x3F, 0x3F, 0x3F }, Registers(0x10, 0xD8, 3));

            Assert.True(e2.WriteIgnoreVideoClamp(false));                   // 1 = ignore the clamps
            Assert.Equal(0x02, Card.Device(0x28)[0xDD]);
            Assert.True(hdm2.SelectDeserializerInputVideoChannel(true));
            // 0xF8 = 0x00 reads back as "Channel 1", while the presented 0x01 reads "Channel 2".
            Assert.Equal(0x00, Card.Device(0x6E)[0xF8]);
            Assert.True(dual.AssignTestPatternFormat(2, Fpga907Hdm2DualMode.HdmTestPatternFormat.P720_60));
            Assert.True(dual.ToggleTestPatternGeneration(1, false));
            Assert.True(dual.SetVideoQualityMode2(Fpga907Hdm2DualMode.HdmVideoQualityMode.Ch1LowCh2High));
            Assert.Equal(new byte[] { 0x0E, 0x28, 0x03 }, Registers(0x6F, 0xF8, 3));

            Refresh();
            Assert.True(e3.SerChTerminationSelected[2]);
            Assert.True(e3.BpDuplexModeSelected.All(b => b));
            Assert.Equal(Fpga907Serial.SerBackplaneMode.BP_ModeA, serial.BackplaneModeActive);
            Assert.True(e2.IgnoreVideoClampSelected);
            Assert.Equal("Channel 1", hdm2.DeserializerVideoChannelSelect);
            // TestPatternFormat is zero-based, so index 1 is channel 2 as assigned above.
            Assert.Equal(Fpga907Hdm2DualMode.HdmTestPatternFormat.P720_60, dual.TestPatternFormat[1]);
            Assert.False(dual.TestPatternGenerationActive[0]);
            Assert.Equal(Fpga907Hdm2DualMode.HdmVideoQualityMode.Ch1LowCh2High, dual.VideoQualityMode2);
        }

        [Fact]
        public void AWriteTheCardNeverLatchesFailsWithinItsTimeout()
        {
            Discover();
            var e2 = Fpga<Fpga907E2>(0x28);
            // Set after Discover so discovery still reads E2 normally. From here on, the card
            // never latches writes to 0x28.
            Card.NonLatching = new byte[] { 0x28 };

            var watch = Stopwatch.StartNew();
            Assert.False(e2.WriteSerChProgrammableDelay(1, 0x40));          // verified for 1000 ms, pulse never sent
            watch.Stop();

            // The range shows the verify loop gives up after about 1000 ms, not at once and not
            // only at the test's own timeout.
            Assert.InRange(watch.ElapsedMilliseconds, 1000, 2000);
            // 0xF8 still holds the zero Present cleared it to.
            Assert.Equal(0x00, Card.Device(0x28)[0xF8]);
        }

        #region the presented stack

        /// <summary>
        /// One FPGA in the presented stack: its address, expected id, version and class, a writer
        /// for its extra bytes, and a check run on the discovered object.
        /// </summary>
        private sealed class FpgaRow
        {
            public byte Address, Version;
            public FpgaId Id;
            public Type Type;
            public Action<byte[]> Bytes;
            public Action<IFpga> Check;
        }

        /// <summary>
        /// Wraps a check typed for T as Action&lt;IFpga&gt; by casting. Type records typeof(T) so
        /// the test can assert the class before the cast can throw.
        /// </summary>
        private static FpgaRow Row<T>(byte address, FpgaId id, byte version, Action<byte[]> bytes, Action<T> check)
        {
            return new FpgaRow { Address = address, Id = id, Version = version, Type = typeof(T), Bytes = bytes, Check = f => check((T)f) };
        }

        /// <summary>An FPGA of each family: masters 0x28/0x10, media converters 0x74-0x77/0x6C-0x6F, expansions 0x3E-0x42.</summary>
        private static readonly FpgaRow[] Fpgas =
        {
            Row<Fpga907E2>(0x28, FpgaId.FPGA_907E2, 0xB2,
                m => { At(m, 3, 0x21, 0x80, 0, 0x0C); At(m, 24, 0x0C, 0x20, 0x08, 0x00, 0x0B, 0x90, 0x02, 0xF0); Phy(m, 0x98, 0x48); At(m, 0x98 + 42, 0x02, 0x01); At(m, 0x98 + 12, 0x10, 0x00); },
                f =>
                {
                    Assert.False(f.IsConsole);
                    Assert.True(f.OnboardDipSwitch1[5].SwOn && f.OnboardDipSwitch2[7].SwOn && !f.OnboardDipSwitch1[1].SwOn);
                    Assert.True(f.LinkReady && !f.LinkFault);
                    Assert.Equal(OpticalLinkSpeed.Link1G25, f.OpticalSpeed);
                    // Select keeps the array's order, so the measured readings are compared in the
                    // order 5 V, 3.3 V, 12 V input, 1.2 V.
                    Assert.Equal(new[] { 5.0, 3.3, 11.97, 1.21 }, new[] { f.Voltage5, f.Voltage33, f.Voltage12V, f.Voltage12 }.Select(v => v.Measured));
                    // Phy wrote register 1 as 0x0004, the link-status bit, and that gives
                    // LinkUpCopper. Register 31 values 0x48, 0x28 and 0x18 for E2, E3 and E decode
                    // as 1000, 100 and 10 BASE-T.
                    Assert.True(f.PhyStatus[0].LinkUpCopper);
                    Assert.Equal(EthernetLinkSpeed.Link1000BaseT, f.PhyStatus[0].LinkSpeed);
                    Assert.Equal(EthernetDuplexMode.FullDuplex, f.PhyStatus[0].DuplexMode);
                    // Register 21 at 0x98 + 42 holds 0x02, 0x01 little endian, which is 0x0102 =
                    // 258.
                    Assert.Equal("258", f.PhyStatus[0].RxerCounter);
                    // Register 6 at 0x98 + 12 is 0x0010. In the IEEE 802.3 layout, bit 4 is
                    // parallel detection fault and bit 0, clear here, is link partner
                    // auto-negotiation able.
                    Assert.True(f.PhyStatus[0].ParallelDetectionFault && !f.PhyStatus[0].LinkPartnerAutoNegotiationAble);
                }),
            Row<Fpga907E3>(0x10, FpgaId.FPGA_907E3, 0xB4,
                m => { At(m, 3, 0x01, 0x0A, 0, 0x01); At(m, 0x1C, 0x0B, 0x90); Phy(m, 0x98, 0x28); },
                f =>
                {
                    Assert.False(f.IsConsole);
                    Assert.True(f.OnboardDipSwitch2[1].SwOn && f.OnboardDipSwitch2[3].SwOn && !f.OnboardDipSwitch2[0].SwOn);
                    Assert.True(!f.LinkReady && f.LinkFault);
                    Assert.Equal(OpticalLinkSpeed.Link625M, f.OpticalSpeed);
                    Assert.Equal(11.97, f.Voltage12V.Measured);
                    Assert.Equal(EthernetLinkSpeed.Link100BaseT, f.PhyStatus[0].LinkSpeed);
                }),
            Row<Fpga907Serial>(0x74, FpgaId.Serial, 0xA5,
                m => { At(m, 4, 0x04); At(m, 8, 0x02, 0x02, 0xFE); At(m, 0x0C, 0x08); },
                f =>
                {
                    Assert.Equal(LinkSide.Remote, f.BoardMode);
                    Assert.Equal("4:4 Router", f.BackplaneMode);
                    Assert.Equal("2.5 MBaud", f.MaxBaudRate);
                    Assert.Equal(8, f.DipSw[0]);
                    Assert.True(f.IsBoardPhysicalSwCtr && !f.OnboardDipSw[0][3].SwOn && f.OnboardDipSw[0][0].SwOn);
                    var channels = f.OnboardSerialDataChannels;
                    Assert.True(channels[0].TxActivity && !channels[1].TxActivity);
                    Assert.Equal(OnboardSerialDataChannel.SerialCommunicationsMode.RS232, channels[0].SerialMode);
                    Assert.Equal(OnboardSerialDataChannel.SerialCommunicationsMode.RS485, channels[1].SerialMode);
                    Assert.Equal(OnboardSerialDataChannel.SerialCommunicationsMode.RS422, channels[2].SerialMode);
                }),
            Row<Fpga907E>(0x75, FpgaId.FPGA_907E, 0xA3,
                m => { At(m, 3, 0x14, 0, 0, 0x04); At(m, 0xD8, 0x0C, 0x20, 0x08, 0x00, 0x0B, 0x90, 0x02, 0xF0); Phy(m, 0x98, 0x18); },
                f =>
                {
                    Assert.Equal("500 Mb/s", f.OpticalLinkSpeed);
                    Assert.Equal("2.500 GBaud", f.OpticalSpeedIndicator);
                    Assert.True(f.LinkReady && !f.LinkFault);
                    Assert.Equal(new[] { 5.0, 3.3, 11.97, 1.21 }, new[] { f.Voltage5, f.Voltage33, f.Voltage12V, f.Voltage12 }.Select(v => v.Measured));
                    Assert.Equal(EthernetLinkSpeed.Link10BaseT, f.PhyStatus[0].LinkSpeed);
                }),
            Row<Fpga907Gem>(0x76, FpgaId.Gem, 0xB2,
                m => { At(m, 3, 0x02, 0, 0, 0x00, 0, 0, 0x5A); At(m, 208, 0x0C, 0x20, 0x08, 0x00, 0x06, 0x10, 0x02, 0xF0); At(m, 160, 0x00, 0x24); At(m, 170, 0xAC, 0x00); },
                f =>
                {
                    Assert.Equal("2 Gb/s", f.OpticalLinkSpeed);
                    Assert.True(f.LinkReady && f.LinkFault);
                    Assert.Equal(0x0A, f.DipSwitch1);
                    Assert.Equal(0x05, f.DipSwitch2);
                    Assert.Equal(new[] { 5.0, 3.3, 2.5, 1.21 }, new[] { f.Voltage5, f.Voltage33, f.Voltage25, f.Voltage12 }.Select(v => v.Measured));
                    // PortStatus is zero-based, so index 1 is the second port.
                    var port = f.PortStatus[1];
                    Assert.True(port.LinkUpCopper && port.AutoNegotiationCompleteCopper && port.LinkUp);
                    Assert.Equal(EthernetLinkSpeed.Link1000BaseT, port.LinkSpeed);
                    Assert.Equal(EthernetDuplexMode.FullDuplex, port.DuplexMode);
                }),
            Row<Fpga926EnetAdc>(0x77, FpgaId.EnetAdc926, 0xA1,
                m => { At(m, 3, 0x04, 0, 0, 0x05, 0, 0, 0x21); At(m, 0xD0, 0x0C, 0x20, 0x08, 0x00, 0x06, 0x10, 0x02, 0xF0); At(m, 0xA0, 0x04, 0x00); At(m, 0xAE, 0x28, 0x00); },
                f =>
                {
                    Assert.Equal("500 Mb/s", f.OpticalLinkSpeed);
                    Assert.True(!f.LinkReady && !f.LinkFault);
                    Assert.Equal(0x01, f.DipSwitch1);
                    Assert.Equal(0x02, f.DipSwitch2);
                    Assert.Equal(new[] { 5.0, 3.3, 2.5, 1.21 }, new[] { f.Voltage5, f.Voltage33, f.Voltage25, f.Voltage12 }.Select(v => v.Measured));
                    Assert.True(f.PortStatus[1].LinkUpCopper);
                    Assert.Equal(EthernetLinkSpeed.Link100BaseT, f.PortStatus[1].LinkSpeed);
                }),
            Row<Fpga907Plus>(0x6C, FpgaId.Plus, 0xA2,
                m => { At(m, 4, 0x0E, 0, 0x00, 0, 0, 0x0E, 0x07); },
                f =>
                {
                    Assert.True(f.LinkReady);
                    Assert.True(f.VideoChannels[0].VideoActive && !f.VideoChannels[1].VideoActive);
                    Assert.Equal(AnalogVideoMode.YC_Y, f.VideoChannels[0].VideoMode);
                    Assert.Equal(7, f.LossOfLockCounter);
                    Assert.Equal(OnboardSerialDataChannel.SerialCommunicationsMode.RS422, f.OnboardSerialDataChannels[0].SerialMode);
                }),
            Row<Fpga907Hdm>(0x6D, FpgaId.Hdm, 0xA4,
                m => { At(m, 6, 0x05, 0x02, 0, 0x06); At(m, 16 + 18, 0x3F); At(m, 0xFB, 0x01, 0x01, 0x2C); },
                f =>
                {
                    Assert.True(f.LinkReady && f.LinkReadyBackplane && f.NoLinkLed);
                    Assert.True(f.IsConsole && !f.UsbPort1Ok && f.UsbPort2Ok);
                    Assert.Equal(OnboardSerialDataChannel.SerialCommunicationsMode.RS485, f.OnboardSerialDataChannels[1].SerialMode);
                    // "Main" entry 18 comes from byte 16 + 18, which shows that the table starts
                    // at byte 16.
                    Assert.Equal(0x3F, f.Serializer["Main"][18]);
                    Assert.True(f.Rs485SoftwareTimeoutEnabledChannel1);
                    Assert.Equal(300, f.RS485TimeoutChannel1);
                }),
            Row<Fpga907Hdm2>(0x6E, FpgaId.Hdm2, 0xA0,
                m => { At(m, 3, 0x0B, 0x05); At(m, 0xF8, 0x01); },
                f =>
                {
                    Assert.Equal("Master", f.DiagnosticMode);
                    Assert.True(f.IsConsole && f.LinkReady);
                    Assert.True(!f.VideoChannelsSerializer[0].VideoActive && f.VideoChannelsSerializer[1].VideoActive);
                    Assert.True(!f.VideoChannelsDeserializer[0].VideoActive && f.VideoChannelsDeserializer[1].VideoActive);
                    // The 0x01 written at 0xF8 for this card reads back as "Channel 2".
                    Assert.Equal("Channel 2", f.DeserializerVideoChannelSelect);
                }),
            Row<Fpga907Hdm2DualMode>(0x6F, FpgaId.Hdm2DualMode, 0xA9,
                m => { At(m, 0x1E, 0xC8); At(m, 0xF9, 0x38); },
                f =>
                {
                    Assert.Equal(Fpga907Hdm2DualMode.HdmVideoQualityMode.Balanced, f.VideoQualityMode);
                    Assert.True(f.PixelAveragingActive[0] && f.PixelAveragingActive[1]);
                    Assert.Equal(Fpga907Hdm2DualMode.HdmTestPatternFormat.P1080_25, f.TestPatternFormat[0]);
                    Assert.True(f.TestPatternGenerationActive[0] && f.TestPatternFormatDisplayActive[0]);
                    Assert.True(f.VisibleIfNewVer);
                }),
            Row<Fpga907QuadGigabitEthernet>(0x3E, FpgaId.QuadGigabitEthernet, 0xA1,
                m => { At(m, 9, 0x07, 0x12); },
                f =>
                {
                    Assert.True(f.LinkReady);
                    Assert.Equal(0x07, f.DipSwitch2Status);
                    // The speeds are compared per port, in PortStatus order.
                    Assert.Equal(new[] { EthernetLinkSpeed.Link10BaseT, EthernetLinkSpeed.Link1000BaseT, EthernetLinkSpeed.Link100BaseT, EthernetLinkSpeed.Link100BaseT },
                        f.PortStatus.Select(p => p.LinkSpeed).ToArray());
                }),
            Row<Fpga907DualGigabitEthernet>(0x3F, FpgaId.DualGigabitEthernet, 0xA0,
                m => { At(m, 3, 0x04, 0, 0, 0x01, 0, 0, 0x31); At(m, 154, 0x6C, 0x00); },
                f =>
                {
                    Assert.Equal(OpticalLinkSpeed.Link625M, f.OpticalSpeed);
                    Assert.True(!f.LinkReady && f.LinkFault);
                    Assert.Equal(0x01, f.DipSwitch1);
                    Assert.Equal(0x03, f.DipSwitch2);
                    Assert.Equal(EthernetLinkSpeed.Link100BaseT, f.PortStatus[0].LinkSpeed);
                }),
            Row<Fpga907SerialPssl>(0x40, FpgaId.SerialPssl, 0xA1,
                m => { At(m, 3, 0x01); At(m, 7, 0x01, 0x08); },
                f =>
                {
                    Assert.Equal(LinkSide.Console, f.BoardMode);
                    Assert.Equal("3 (Slot 2)", f.BackplaneChannels);
                    Assert.Equal(OnboardSerialDataChannel.SerialCommunicationsMode.RS485, f.OnboardSerialDataChannels[3].SerialMode);
                }),
            Row<Fpga907PlusCustom>(0x41, FpgaId.PlusCustom, 0xA3,
                m => { At(m, 9, 0x31, 0x09); },
                f => Assert.True(f.DipSwitchSerdesMode == 3 && f.LossOfLockCounter == 9 && f.LinkReady)),
            Row<Fpga907PlusPssl>(0x42, FpgaId.PlusPssl, 0xA3,
                m => { At(m, 4, 0x0D, 0x00, 0x01); },
                f => Assert.True(f.VideoChannels[1].VideoActive && !f.VideoChannels[0].VideoActive && f.VideoChannels[0].OutOfRange && !f.LinkReady)),
        };

        /// <summary>
        /// One SFP slot: how to reach its object in the model, the expected class, and a check cast
        /// to that class like Row&lt;T&gt;.
        /// </summary>
        private sealed class SfpRow
        {
            public Func<Model907, object> Find;
            public Type Type;
            public Action<object> Check;
        }

        /// <summary>
        /// Casts the object inside the wrapper, after the test has asserted Type.
        /// </summary>
        private static SfpRow SfpAt<T>(Func<Model907, object> find, Action<T> check)
        {
            return new SfpRow { Find = find, Type = typeof(T), Check = s => check((T)s) };
        }

        /// <summary>Sfp on the console master (stack.txt), SFP types in media converters 1-4 each side and flex slots 0A/0B.</summary>
        private static readonly SfpRow[] Sfps =
        {
            SfpAt<Sfp>(m => m.DiagMasterCards[0].Sfp, s =>
            {
                // The master SFP's bytes come from stack.txt and are not written by Present. The
                // vendor name keeps its 16-character space padding.
                Assert.Equal("CALVERO OPTICS  ", s.VendorName);
                Assert.Equal(1310, s.Wavelength);
                Assert.Equal(new[] { 35.5, 3.3, 6.0, -3.01, -5.229 }, new[] { s.Temperature, s.Voltage, s.TxBias, s.TxPwr, s.RxPwr }.Select(v => v.Measured));
            }),
            SfpAt<SfpGbe>(m => m.DiagSlaveCards[0].Sfp, s =>
            {
                Assert.Equal("CALVERO COPPER  ", s.VendorName);
                // Tx 0x2710 = 10000 units of 0.1 µW = 1 mW = 0 dBm, and Rx 0x03E8 = 1000 = 0.1 mW
                // = −10 dBm, written by Present.
                Assert.Equal(new[] { 26.5, 0.0, -10.0 }, new[] { s.Temperature, s.TxPwr, s.RxPwr }.Select(v => v.Measured));
                // The speed comes from PHY register 17 written into device 0x31.
                Assert.Equal(EthernetLinkSpeed.Link1000BaseT, s.PortStatus[0].LinkSpeed);
            }),
            // externally calibrated: slope 1.5 and offset 256 for temperature, slope 2 for Tx power,
            // Rx power = 1.0 x counts (the linear coefficient at A2[68])
            SfpAt<SfpMsa>(m => m.DiagSlaveCards[1].Sfp, s =>
            {
                Assert.Equal(SfpMsaAndNonMsaId.Msa, s.Id);
                Assert.Equal("MSA VENDOR      ", s.VendorName);
                Assert.False(s.InternallyCalibrated);
                // Worked: temperature 6400 × 1.5 + 256 = 9856, and 9856 / 256 = 38.5. Tx 2500 × 2
                // = 5000 × 0.1 µW = 0.5 mW = −3.01 dBm. Rx 10000 × 1.0 = 1 mW = 0 dBm.
                Assert.Equal(new[] { 38.5, -3.01, 0.0 }, new[] { s.Temperature, s.TxPwr, s.RxPwr }.Select(v => v.Measured));
            }),
            SfpAt<SfpOpticalDualRx>(m => m.DiagSlaveCards[2].Sfp, s =>
            {
                Assert.Equal("DUAL RX         ", s.VendorName);
                // Port 2's 0x1388 = 5000 gives 0.5 mW, which is −3.01 dBm.
                Assert.Equal(new[] { 26.5, -10.0, -3.01 }, new[] { s.Temperature, s.RxPwr, s.RxPwrP2 }.Select(v => v.Measured));
            }),
            SfpAt<SfpOpticalDualTx>(m => m.DiagSlaveCards[3].Sfp, s =>
            {
                Assert.Equal("DUAL TX         ", s.VendorName);
                Assert.Equal(new[] { 26.5, 0.0, -3.01 }, new[] { s.Temperature, s.TxPwr, s.TxPwrP2 }.Select(v => v.Measured));
            }),
            SfpAt<SfpTxvrSdiVideo>(m => m.DiagSlaveCards[4].Sfp, s => Assert.True(s.VendorName == "SDI TXVR        " && s.Temperature.Measured == 26.5)),
            SfpAt<SfpDualTxReclockSdiVideo>(m => m.DiagSlaveCards[5].Sfp, s => Assert.True(s.VendorName == "SDI DUAL TX     " && s.Temperature.Measured == 26.5)),
            SfpAt<SfpDualRxVideoComposite>(m => m.DiagSlaveCards[6].Sfp, s => Assert.True(s.VendorName == "CVBS DUAL RX    " && s.Temperature.Measured == 26.5)),
            SfpAt<SfpDualTxVideoComposite>(m => m.DiagSlaveCards[7].Sfp, s => Assert.True(s.VendorName == "CVBS DUAL TX    " && s.Temperature.Measured == 26.5)),
            SfpAt<SfpSingleSdiToHdmiDviVideo>(m => m.DiagFlexCards[2].Sfps[1], s => Assert.True(s.VendorName == "SDI TO HDMI     " && s.Temperature.Measured == 26.5)),
            SfpAt<SfpDualRxVideoSdi>(m => m.DiagFlexCards[2].Sfps[2], s => Assert.True(s.VendorName == "SDI DUAL RX     " && s.Temperature.Measured == 26.5)),
        };

        /// <summary>Writes every row's FPGA and SFP bytes into the stand-in.</summary>
        private void Present()
        {
            // Card.Device hands back the memory the card serves, so these writes are what
            // discovery reads.
            foreach (var row in Fpgas)
            {
                var m = Card.Device(row.Address);
                // Clearing drops anything stack.txt loaded at this address, so only the row's
                // bytes remain.
                Array.Clear(m, 0, m.Length);
                // Byte 0 is the family id and byte 2 the version. The text fields follow, and
                // row.Bytes runs last, so its bytes win wherever they overlap.
                At(m, 0, (byte)row.Id, 0, row.Version);
                Text(m, 0x50, "SN-" + row.Address.ToString("X2"));
                Text(m, 0x60, "2024-06-11");
                Text(m, 0x70, "907-" + row.Address.ToString("X2"));
                Text(m, 0x80, "PCB907-R3");
                row.Bytes(m);
            }

            // media converters 1-4 each side: SfpGbe (as stack.txt), SfpMsa, optical dual Rx / dual Tx, video SFPs
            At(Module(Card.Device(0x29), Card.Device(0x2A), 0x03, 0x22, 0x00, "CALVERO COPPER"), 102, 0x27, 0x10, 0x03, 0xE8);
            // 34 = 2 × 17, following the two-bytes-per-register layout Phy uses.
            At(Card.Device(0x31), 34, 0xAC, 0x00);                            // B2: PHY register 17, 1000BASE-T
            var a2 = Module(Card.Device(0x2B), Card.Device(0x2C), 0x03, 0x07, 0x00, "MSA VENDOR");
            // Overwrites the A0 byte 92 that Module just set, so this line has to follow that
            // call.
            Card.Device(0x2B)[92] = 0x10;                                     // externally calibrated
            At(a2, 68, 0x3F, 0x80, 0x00, 0x00);                               // Rx power coefficient 1 = 1.0f
            At(a2, 80, 0x02, 0x00, 0x00, 0x00, 0x01, 0x80, 0x01, 0x00);       // Tx slope/offset, temperature slope/offset
            At(a2, 96, 0x19, 0x00, 0, 0, 0, 0, 0x09, 0xC4, 0x27, 0x10);     // 6400, Tx 2500, Rx 10000 counts
            // Rx 0x03E8 = 1000 gives −10 dBm for port 1.
            At(Module(Card.Device(0x2D), Card.Device(0x2E), 0x82, 0x07, 0x00, "DUAL RX"), 104, 0x03, 0xE8);
            At(Card.Device(0x33), 104, 0x13, 0x88);                           // port 2 in B2
            At(Module(Card.Device(0x2F), Card.Device(0x30), 0x81, 0x07, 0x00, "DUAL TX"), 102, 0x27, 0x10);
            At(Card.Device(0x34), 102, 0x13, 0x88);
            Module(Card.Device(0x11), Card.Device(0x12), 0x80, 0x22, 0x00, "SDI TXVR");
            Module(Card.Device(0x13), Card.Device(0x14), 0x81, 0x82, 0x00, "SDI DUAL TX");
            Module(Card.Device(0x15), Card.Device(0x16), 0x8C, 0x82, 0x00, "CVBS DUAL RX");
            Module(Card.Device(0x17), Card.Device(0x18), 0x8D, 0x82, 0x00, "CVBS DUAL TX");
            // 0x50 and 0x51 are the 7-bit forms of the A0 and A2 SFP addresses, used here in flex
            // slots 0A and 0B.
            Module(Card.FlexDevice(0x0A, 0x50), Card.FlexDevice(0x0A, 0x51), 0x90, 0x07, 0x00, "SDI TO HDMI");
            Module(Card.FlexDevice(0x0B, 0x50), Card.FlexDevice(0x0B, 0x51), 0x82, 0x82, 0x82, "SDI DUAL RX");
        }

        /// <summary>
        /// An internally calibrated SFP: A0 identifier, connector, first transceiver byte and vendor
        /// name; A2 temperature 26.5 °C (counts of 1/256 °C). Returns A2 for the other readings.
        /// </summary>
        private static byte[] Module(byte[] a0, byte[] a2, byte identifier, byte connector, byte transceiver, string vendor)
        {
            // Writes A0 bytes 0, 2 and 3, leaving byte 1 at zero.
            At(a0, 0, identifier, 0, connector, transceiver);
            // Padding to 16 characters is why the expected names end in spaces.
            Text(a0, 20, vendor.PadRight(16));
            a0[92] = 0x68;
            // Worked: 0x1A80 = 6784 counts, and 6784 / 256 = 26.5.
            At(a2, 96, 0x1A, 0x80);
            // Returning A2 lets callers chain At for the Tx and Rx counts at bytes 102 and 104.
            return a2;
        }

        /// <summary>A GigabitEthernetPhy2 image at offset: register 1 = link up, register 31 as given (little endian).</summary>
        private static void Phy(byte[] m, int offset, byte register31)
        {
            // Register n sits at offset + 2n, low byte first, so register 1 is at +2 and register
            // 31 at +62.
            At(m, offset + 2, 0x04, 0x00);
            At(m, offset + 62, register31, 0x00);
        }

        private static void At(byte[] memory, int register, params byte[] bytes)
        {
            // CopyTo throws ArgumentException if the bytes run past the end of memory.
            bytes.CopyTo(memory, register);
        }

        private static void Text(byte[] memory, int register, string text)
        {
            // ASCII bytes are written with no terminator, so the bytes after them keep their
            // values.
            Encoding.ASCII.GetBytes(text).CopyTo(memory, register);
        }

        private void Put(byte address, int register, params byte[] bytes)
        {
            At(Card.Device(address), register, bytes);
        }

        private byte[] Registers(byte address, int register, int count)
        {
            // Returns a copy, so later card writes don't change it. It returns fewer than count
            // bytes if the range runs past the end.
            return Card.Device(address).Skip(register).Take(count).ToArray();
        }

        #endregion

        /// <summary>The FPGA object discovery handed the card whose FPGA sits at address.</summary>
        private T Fpga<T>(byte address)
        {
            // Only master, slave and expansion cards are searched; flex cards are left out.
            var cards = Model.DiagMasterCards.Select(c => Tuple.Create(c.I2CDeviceAddresses, c.Fpga))
                .Concat(Model.DiagSlaveCards.Select(c => Tuple.Create(c.I2CDeviceAddresses, c.Fpga)))
                .Concat(Model.DiagExpansionCards.Select(c => Tuple.Create(c.I2CDeviceAddresses, c.Fpga)));
            // First throws if a card lists no "Fpga" address, and Single throws unless exactly one
            // card has its FPGA at address. The cast throws if T doesn't match.
            return (T)cards.Single(c => c.Item1.First(d => d.Value == "Fpga").Key == address).Item2;
        }
    }
}
