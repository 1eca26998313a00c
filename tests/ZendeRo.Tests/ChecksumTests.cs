using System.Linq;
using System.Text;
using Xunit;
using ZendeRo.Checksum;
using ZendeRo.Common;

namespace ZendeRo.Tests
{
    public class ChecksumTests
    {
        private static readonly byte[] Check = Encoding.ASCII.GetBytes("123456789");

        [Theory]
        [InlineData("CRC-4/ITU", 0x7UL)]
        [InlineData("CRC-5/EPC", 0x00UL)]
        [InlineData("CRC-5/ITU", 0x07UL)]
        [InlineData("CRC-5/USB", 0x19UL)]
        [InlineData("CRC-6/ITU", 0x06UL)]
        [InlineData("CRC-7/MMC", 0x75UL)]
        [InlineData("CRC-8 ", 0xF4UL)]
        [InlineData("CRC-8/ITU", 0xA1UL)]
        [InlineData("CRC-8/ROHC", 0xD0UL)]
        [InlineData("CRC-8/MAXIM", 0xA1UL)]
        [InlineData("CRC-16/IBM", 0xBB3DUL)]
        [InlineData("CRC-16/MAXIM", 0x44C2UL)]
        [InlineData("CRC-16/USB", 0xB4C8UL)]
        [InlineData("CRC-16/MODBUS", 0x4B37UL)]
        [InlineData("CRC-16/CCITT ", 0x2189UL)]
        [InlineData("CRC-16/CCITT-FALSE", 0x29B1UL)]
        [InlineData("CRC-16/X25", 0x906EUL)]
        [InlineData("CRC-16/XMODEM", 0x31C3UL)]
        [InlineData("CRC-16/DNP", 0xEA82UL)]
        [InlineData("CRC-32 ", 0xCBF43926UL)]
        [InlineData("CRC-32/MPEG-2", 0x0376E6E7UL)]
        public void PresetGivesPublishedCheckValue(string module, ulong check)
        {
            CRCParameterSetting s = new CRCSettingViewModule().CRCSettingList.Single(p => p.Module.StartsWith(module));
            Assert.Equal(check, CRCUtil.CRC(Check, s.BitWidth, s.Ploy, s.INIT, s.XOROut, s.ReverseIn, s.ReverseOut));
        }
    }
}
