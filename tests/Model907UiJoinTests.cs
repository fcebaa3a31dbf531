/*
 * Drives the 907 UI view models against a Model907 and checks what lands in the card's bytes and
 * on disk. The first test edits network settings through the onboard view model, tries an invalid
 * and then a valid address, and compares the card's first twelve config bytes and the refreshed
 * model. The second test starts data logging before any folder is set, then sets one, refreshes,
 * stops, and reads back the single CSV file.
 */
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Threading;
using Calvero.Model907.Diagnostics.Models;
using Calvero.Model907.Diagnostics.UI.WPF.Common.ViewModels;
using Xunit;

namespace Calvero.Tests
{
    /// <summary>
    /// The 907 UI's network-config editor and data logging, through their view models and a
    /// Model907 against the card stand-in.
    /// </summary>
    public class Model907UiJoinTests : Model907Stack
    {
        [Fact]
        public void NetworkEditorWritesTheCardOnlyForValidEntries()
        {
            Discover();
            var onboard = new DiagCardOnboardViewModel(Model.DiagCardOnboardData, null);
            var saved = new ManualResetEvent(false);
            IPAddress savedIp = null;
            onboard.NetworkConfigSaved += (s, e) => { savedIp = e.Value; saved.Set(); };

            onboard.EditNetworkConfigCommand.Execute(null);
            Assert.Equal("192.168.0.100", onboard.NetConfig.IP);
            // A three-octet address must make SaveNetworkConfig return false, raise no
            // NetworkConfigSaved within 300 ms, and leave the card's first four bytes as they
            // were.
            onboard.NetConfig.IP = "10.20.30";
            Assert.False(onboard.SaveNetworkConfig());
            Assert.False(saved.WaitOne(300));
            Assert.Equal(new byte[] { 192, 168, 0, 100 }, Card.NetworkConfig.Take(4));

            onboard.NetConfig.IP = "10.20.30.40";
            onboard.NetConfig.Gateway = "10.20.30.1";
            Assert.True(onboard.SaveNetworkConfig());
            Assert.True(saved.WaitOne(5000));
            Assert.Equal(IPAddress.Parse("10.20.30.40"), savedIp);
            // The twelve bytes are IP, mask and gateway, four each; the mask 255,255,255,0 was not
            // edited here.
            Assert.Equal(new byte[] { 10, 20, 30, 40, 255, 255, 255, 0, 10, 20, 30, 1 }, Card.NetworkConfig.Take(12));
            // The gateway is checked on the model only after Refresh, which follows the card
            // write.
            Refresh();
            Assert.Equal(IPAddress.Parse("10.20.30.1"), Model.DiagCardOnboardData.NetworkConfig.Gateway);
        }

        [Fact]
        public void DataLogWritesAHeaderAndARowPerRefreshWhileStarted()
        {
            // Sets the device 0x10 byte to the 907E2 FPGA id before discovery.
            Card.Device(0x10)[0] = (byte)FpgaId.FPGA_907E2;
            var folder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString());
            Directory.CreateDirectory(folder);
            try
            {
                var globalCards = new GlobalCardsViewModel(Model);
                globalCards.StartDataLogButtonCommand.Execute(null);
                Discover();
                // Logging has started but no path is set yet, so no file may appear.
                Assert.Empty(Directory.GetFiles(folder));
                Assert.Equal(globalCards.SfpOpticalBudgetMb.UplinkLossPwr.Measured, globalCards.DataLoggerMb.UplinkLossPwr.Measured);

                globalCards.LogSelectedPath = folder;
                Refresh();
                Refresh();
                // With two refreshes while started and one after stop, the file must hold the
                // header plus at least two rows, and a read after a further Refresh must give the
                // same line count.
                globalCards.StopDataLogButtonCommand.Execute(null);
                Refresh();
                var file = Directory.GetFiles(folder).Single();
                var lines = File.ReadAllLines(file);
                Refresh();

                Assert.StartsWith("192.168.0.100_", Path.GetFileName(file));
                Assert.EndsWith(".csv", file);
                Assert.StartsWith("C_FPGA Link Ready,C_FPGA Link Fault,", lines[0]);
                Assert.Contains(",R_FPGA Link Ready,", lines[0]);
                // Exactly one header line, and every line, header included, has 20 comma-separated
                // fields.
                Assert.Equal(1, lines.Count(l => l.StartsWith("C_")));
                Assert.True(lines.Length >= 3);
                Assert.All(lines, l => Assert.Equal(20, l.Split(',').Length));
                Assert.Equal(lines.Length, File.ReadAllLines(file).Length);
            }
            finally
            {
                // The recursive delete removes the log file and the temporary folder even when an
                // assertion fails.
                Directory.Delete(folder, true);
            }
        }
    }
}
