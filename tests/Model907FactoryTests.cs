using System.Text;
using Calvero.Model907.Diagnostics.Models;
using Xunit;

namespace Calvero.Tests
{
    public class Model907FactoryTests
    {
        [Fact]
        public void FactoriesBuildTheClassTheIdentifyingBytesName()
        {
            // FPGA: byte 0 of the table is the FpgaId; an undefined id gives no object.
            var fpgaTable = new byte[256];
            fpgaTable[0] = (byte)FpgaId.FPGA_907E2;
            var fpga = FpgaFactory.CreateFpga(fpgaTable);
            Assert.IsType<Fpga907E2>(fpga);
            Assert.Equal(FpgaId.FPGA_907E2, fpga.Id);
            Assert.Same(fpgaTable, ((FormattedData)fpga)["Main"]);
            Assert.Null(FpgaFactory.CreateFpga(new byte[256] /* id 0x00 */));

            // SFP: identifier A0[0] = 0x03 and connector A0[2] = 0x22 (RJ45) name the copper SFP.
            var a0 = new byte[256];
            a0[0] = 0x03;
            a0[2] = 0x22;
            var sfp = SfpMsaAndNonMsaFactory.CreateSfpNonMsa(a0, new byte[256], new byte[256]);
            Assert.IsType<SfpGbe>(sfp);
            Assert.Equal(SfpMsaAndNonMsaId.Gbe, sfp.Id);

            // Media converter: the assembly number (16 ASCII bytes at 32) less its two-digit suffix.
            var eeprom = new byte[128];
            Encoding.ASCII.GetBytes("90712").CopyTo(eeprom, 32);
            var mediaConverter = MediaConverterFactory.CreateMediaConverter(eeprom);
            Assert.IsType<MediaConverterSfpMsa>(mediaConverter);
            Assert.Equal(MediaConverterId.McFlex, mediaConverter.Id);
            Assert.Equal("90712", ((MediaConverterSfpMsa)mediaConverter).AssemblyNumber);
        }
    }
}
