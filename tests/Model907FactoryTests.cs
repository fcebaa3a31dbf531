using Calvero.Model907.Diagnostics.Models;
using Xunit;

namespace Calvero.Tests
{
    public class Model907FactoryTests
    {
        [Fact]
        public void AnUndefinedFpgaIdGivesNoObject()
        {
            // A zeroed 256-byte block reads as FPGA id 0x00, for which the factory must return
            // null rather than an object.
            Assert.Null(FpgaFactory.CreateFpga(new byte[256] /* id 0x00 */));
        }
    }
}
