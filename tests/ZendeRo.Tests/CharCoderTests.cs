/*
 * Checks that CharacterProcess turns text into hex and back for each coding name the character
 * coder uses. It also checks hex input validation and parsing, and the GSM 7-bit rules for
 * packing, unknown characters and special symbols.
 */
using Xunit;
using ZendeRo.Common;

namespace ZendeRo.Tests
{
    public class CharCoderTests
    {
        // The coding names are the ones CharCoder/view.xaml.cs passes.
        [Theory]
        [InlineData("ASCII", "Hi!", "486921")]
        [InlineData("GSM", "hellohello", "E8329BFD4697D9EC37")]
        [InlineData("UTF-8", "Hé中", "48C3A9E4B8AD")]
        [InlineData("UNICODEFFFE", "Hé中", "004800E94E2D")]
        [InlineData("UTF-16", "Hé中", "4800E9002D4E")]
        [InlineData("UTF-32BE", "H中", "0000004800004E2D")]
        [InlineData("UTF-32", "H中", "480000002D4E0000")]
        [InlineData("GB2312", "A中", "41D6D0")] // an odd byte count: ASCII stays one byte
        public void TextEncodesToHexAndBack(string coding, string text, string hex)
        {
            // UNICODEFFFE expects big-endian UTF-16 and UTF-16 little-endian, so 'H' is 0048 in
            // the first and 4800 in the second. GSM packs ten characters into nine bytes: 70 bits
            // rounded up to whole bytes.
            Assert.Equal(hex, CharacterProcess.EncodeTextToHexString(text, coding));
            Assert.Equal(text, CharacterProcess.DecodeHexString2Text(hex, coding));
        }

        [Theory]
        [InlineData("ASCII")]
        [InlineData("GSM")]
        public void NonAsciiTextGivesNoHexInAsciiAndGsm(string coding)
        {
            // A non-ASCII character gives an empty result here. By contrast,
            // GsmDropsCharactersItLacks expects ASCII characters missing from the GSM alphabet to
            // be dropped one by one while the rest are kept.
            Assert.Equal("", CharacterProcess.EncodeTextToHexString("A中", coding));
        }

        [Fact]
        public void HexStringToArrayWritesOneItemAByte()
        {
            // Whitespace and line breaks are skipped and digits uppercased. Each byte becomes 0x
            // plus two digits, with ';' after each of three bytes but none after a single one.
            Assert.Equal("0x41;0x42;0x0C;", CharacterProcess.HexStringToArray("41 42\r\n0c"));
            Assert.Equal("0x4F", CharacterProcess.HexStringToArray("4f"));
        }

        [Fact]
        public void HexInputIsCheckedAndParsedWithoutWhitespace()
        {
            Assert.True(CharacterProcess.CheckHexString("4a 4B\t\r\n00"));
            // An odd digit count fails, since each byte needs two hex digits once whitespace is
            // skipped.
            Assert.False(CharacterProcess.CheckHexString("4A4"));
            Assert.False(CharacterProcess.CheckHexString("4G"));
            Assert.Equal(new byte[] { 0x4A, 0x4B, 0x00 }, CharacterProcess.HexStringToBytes("4a 4B\r\n00"));
            Assert.Null(CharacterProcess.HexStringToBytes("4G00"));
            Assert.Null(CharacterProcess.HexStringToBytes(""));
        }

        [Fact]
        public void GsmPacksEightCharactersInSevenBytes()
        {
            Assert.Equal("E8329BFD4697D9", CharacterProcess.EncodeTextToHexString("hellohel", "GSM"));
            Assert.Equal("hellohel", CharacterProcess.DecodeHexString2Text("E8329BFD4697D9", "GSM"));
            // Seven characters also take seven bytes; the zero bits after them are no '@'.
            Assert.Equal("E8329BFD469701", CharacterProcess.EncodeTextToHexString("hellohe", "GSM"));
            Assert.Equal("hellohe", CharacterProcess.DecodeHexString2Text("E8329BFD469701", "GSM"));
        }

        [Fact]
        public void GsmDropsCharactersItLacks()
        {
            // '[' and '~' are dropped, leaving septets 0x61 and 0x62. Packed, the first byte is
            // 0x61 plus the low bit of 0x62 (0) shifted to bit 7, giving 0x61. The second byte is
            // 0x62 >> 1 = 0x31.
            Assert.Equal("6131", CharacterProcess.EncodeTextToHexString("a[b~", "GSM"));
        }

        [Fact]
        public void GsmMapsAtDollarAndUnderscore()
        {
            // In the GSM alphabet '@', '$' and '_' are 0x00, 0x02 and 0x11. Packed: 0x00; then
            // 0x02>>1 | (0x11<<6 & 0xFF) = 0x01|0x40 = 0x41; then 0x11>>2 = 0x04.
            Assert.Equal("004104", CharacterProcess.EncodeTextToHexString("@$_", "GSM"));
            Assert.Equal("@$_", CharacterProcess.DecodeHexString2Text("004104", "GSM"));
        }
    }
}
