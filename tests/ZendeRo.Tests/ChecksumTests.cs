/*
 * Checks the checksum utilities against known values. Each CRC preset from the settings list is
 * run on the nine ASCII digits, and LRC, BCC, byte checksum and one CRC on a small byte array. The
 * TCP/IP parser's text output is checked on one SYN-ACK packet and variants with bad checksums, a
 * missing byte, another protocol and a longer TCP header.
 */
using System.Linq;
using System.Text;
using Xunit;
using ZendeRo.Checksum;
using ZendeRo.Common;

namespace ZendeRo.Tests
{
    public class ChecksumTests
    {
        /// <summary>
        /// The conventional CRC check input, the ASCII digits 1 to 9, for which each preset's
        /// expected value is listed.
        /// </summary>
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
            // Single throws unless exactly one module name starts with the given text. The
            // trailing space in "CRC-8 " and "CRC-32 " keeps them from also matching "CRC-8/ITU"
            // or "CRC-32/MPEG-2".
            CRCParameterSetting s = new CRCSettingViewModule().CRCSettingList.Single(p => p.Module.StartsWith(module));
            Assert.Equal(check, CRCUtil.CRC(Check, s.BitWidth, s.Ploy, s.INIT, s.XOROut, s.ReverseIn, s.ReverseOut));
        }

        [Theory]
        [InlineData("8005", 16)]
        [InlineData("0", 0)]
        public void PloyWidthIsTheHighestSetBit(string ploy, int width)
        {
            // 0x8005 has bit 15 as its highest set bit, giving width 16; "0" has no set bit and
            // gives 0.
            Assert.Equal(width, CRCUtil.CalculatPloyWidth(ploy));
        }

        [Fact]
        public void LrcBccChecksumAnd55AAAsTheButtonsCallThem()
        {
            byte[] data = CharacterProcess.HexStringToBytes("0102FE");
            // For 01 02 FE the byte sum is 0x101, whose low byte is 0x01. LRC 0xFF is its two's
            // complement and the checksum 0xFE its ones' complement. BCC is 01^02^FE = 0xFD.
            Assert.Equal(0xFF, LRCUtil.ComputeLRC(data));
            Assert.Equal(0xFD, BCCUtil.ComputeBCC(data));
            Assert.Equal(0xFE, ChecksumUtil.ComputeChecksum(data));
            Assert.Equal(0xB151UL, CRCUtil.CRC(data, "16", "1021", "FFFF", "FFFF", true, true));
        }

        private const string Packet = "450000281C46400040060A880A0000010A000002" + "3039005000000001000000005012FFFF6B460000";

        private static string Parse(string hex)
        {
            return TCPIPParse.ParseTCPIP(CharacterProcess.HexStringToBytes(hex));
        }

        [Fact]
        public void WellFormedPacketShowsPortsFlagsAndRightChecksums()
        {
            string result = Parse(Packet);
            Assert.Contains("源地址： 0x0a000001(10.0.0.1)", result);
            Assert.Contains("首部校验和： 0x0A88", result);
            Assert.Contains("源端口： 12345", result);
            Assert.Contains("目的端口： 80", result);
            Assert.Contains("标志： SYN=1; ACK=1; ", result);
            Assert.Contains("\t\b校验和： 0x6B46", result);

            // One payload byte: the odd segment is summed with a zero byte after it.
            string odd = Parse("450000291C46400040060A870A0000010A000002" + "3039005000000001000000005018FFFF2A3F000041");
            Assert.Contains("\t\b校验和： 0x2A3F", odd);
            Assert.Contains("1字节数据：\r\n41", odd);
        }

        [Fact]
        public void WrongChecksumsShowTheComputedValue()
        {
            // Characters 20-23 are IP bytes 10-11, the header checksum, set to 1234. Characters
            // 72-75 are packet bytes 36-37, TCP bytes 16-17 after the 20-byte IP header, set to
            // 0000.
            string result = Parse(Packet.Substring(0, 20) + "1234" + Packet.Substring(24, 48) + "0000" + Packet.Substring(76));
            Assert.Contains("首部校验和错误： 0x1234(0x0A88)", result);
            Assert.Contains("\t\b校验和错误： 0x0000(0x6B46)", result);
        }

        [Fact]
        public void ShortPacketOtherProtocolAndLongTcpHeaderHaveTheirOwnOutput()
        {
            // 78 hex characters are 39 bytes, one short of the 40-byte total length in the header.
            Assert.Equal("解析IP失败", Parse(Packet.Substring(0, 78)));

            // Characters 18-19 are IP byte 9, the protocol, changed from 06 to 0x11 = 17.
            string udp = Parse(Packet.Substring(0, 18) + "11" + Packet.Substring(20));
            Assert.Contains("协议： 17", udp);
            Assert.DoesNotContain("TCP", udp);

            // Packet byte 32 is the TCP data-offset byte. Setting it to 70 declares a 28-byte
            // header, and four zero bytes are appended.
            Assert.EndsWith("解析TCP失败(TCP 包头长度错误)", Parse(Packet.Substring(0, 64) + "70" + Packet.Substring(66) + "00000000"));
        }
    }
}
