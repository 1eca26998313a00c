/*
 * Checks PDUEncoding against exact SMS PDUs for GSM 7-bit, UCS2 and 8-bit text, with and without a
 * service centre number. It also checks the status-report flag and splitting long text into
 * concatenated parts. PDUDecoding must read these PDUs and one received SMS-DELIVER back into text
 * fields, and return false on a cut-off PDU.
 */
using System.Collections.Generic;
using System.Linq;
using Xunit;
using ZendeRo.PDUCoder;

namespace ZendeRo.Tests
{
    public class PDUTests
    {
        private const string Sca = "+8613800100500";
        private const string Da = "13912345678";
        /// <summary>
        /// 08 is the SCA length in octets and 91 marks an international number. The digits are
        /// nibble-swapped, so 68 31 08 10 00 05 F0 reads 8613800100500 with F as filler. In the
        /// TPDU, DCS 00 is GSM 7-bit and UDL 0A is 10 septets.
        /// </summary>
        private const string GsmWithSca = "0891683108100005F0" + "01000B813119325476F800000AE8329BFD4697D9EC37";
        private const string Ucs2WithoutSca = "00" + "01000B813119325476F8000804" + "4F60597D";
        private const string EightBitWithSca = "0891683108100005F0" + "01000B813119325476F8000403" + "0102FF";
        private const string Deliver = "07917283010010F5040BC87238880900F10000993092516195800AE8329BFD4697D9EC37";

        private static string Decode(string pdu)
        {
            PDUDecoding decoding = new PDUDecoding();
            Assert.True(decoding.Decoding(pdu));
            return decoding.Result;
        }

        [Fact]
        public void EncodingGivesExactPdusAndTpduLengths()
        {
            PDUEncoding encoding = new PDUEncoding();
            PDUEnCodingResult gsm = encoding.Encoding("hellohello", Sca, Da, PDUEncoding.DCSNameGSM, false, false).Single();
            Assert.Equal(GsmWithSca, gsm.TPDU);
            // TPDU_Len counts only the octets after the SCA: 1+1+1+1+6+1+1+1 header octets plus 9
            // text octets make 22. The UCS2 case is 13+4 = 17 and the 8-bit case 13+3 = 16.
            Assert.Equal(22, gsm.TPDU_Len);

            PDUEnCodingResult ucs2 = encoding.Encoding("你好", Da, PDUEncoding.DCSNameUCS2, false, false).Single();
            Assert.Equal(Ucs2WithoutSca, ucs2.TPDU);
            Assert.Equal(17, ucs2.TPDU_Len);

            PDUEnCodingResult eightBit = encoding.Encoding("0102FF", Sca, Da, PDUEncoding.DCSName8Bit, false, true).Single();
            Assert.Equal(EightBitWithSca, eightBit.TPDU);
            Assert.Equal(16, eightBit.TPDU_Len);
        }

        [Fact]
        public void StatusReportSetsSrrNotReplyPath()
        {
            string pdu = new PDUEncoding().Encoding("hi", Da, PDUEncoding.DCSNameGSM, true, false).Single().TPDU;
            // The first octet 0x21 is the SMS-SUBMIT value 01 plus the status-report-request bit
            // 0x20. The reply-path bit 0x80 stays clear, which the decoded text reports as 0.
            Assert.Equal("00" + "21000B813119325476F8000002E834", pdu);
            string result = Decode(pdu);
            Assert.Contains("0(没有设置回复路径)", result);
            Assert.Contains("1(需要)", result);
        }

        [Fact]
        public void LongGsmTextSplitsInPartsWithHeader()
        {
            string text = string.Concat(Enumerable.Repeat("The quick brown fox jumps over the lazy dog ", 4)).Substring(0, 170);
            List<PDUEnCodingResult> parts = new PDUEncoding().Encoding(text, Da, PDUEncoding.DCSNameGSM, false, false);
            Assert.Equal(2, parts.Count);
            // The first octet 0x41 adds the UDHI bit 0x40. The header 05 00 03 FF 02 01 means an
            // IE of length 3 with reference FF, 2 parts, part 1. UDL A0 = 160 septets: the 6-octet
            // header plus fill bit takes 7 septets, plus 153 characters. Part two has 7+17 = 24 =
            // 0x18.
            Assert.StartsWith("0041000B813119325476F80000A0050003FF0201", parts[0].TPDU);
            Assert.StartsWith("0041000B813119325476F8000018050003FF0202", parts[1].TPDU);
            Assert.Contains("第1条，共2条", Decode(parts[0].TPDU));
            Assert.Contains(text.Substring(0, 153) + "\r\n", Decode(parts[0].TPDU));
            Assert.Contains(text.Substring(153) + "\r\n", Decode(parts[1].TPDU));
        }

        [Fact]
        public void LongUcs2TextSplitsInPartsWithHeader()
        {
            string text = new string('中', 71);
            List<PDUEnCodingResult> parts = new PDUEncoding().Encoding(text, Da, PDUEncoding.DCSNameUCS2, false, false);
            Assert.Equal(2, parts.Count);
            // DCS 08 is UCS2. Each part holds (140-6)/2 = 67 characters, so 71 splits into 67 and
            // 4. The UDL is 6+134 = 140 = 0x8C and 6+8 = 14 = 0x0E octets.
            Assert.StartsWith("0041000B813119325476F800088C050003FF0201", parts[0].TPDU);
            Assert.StartsWith("0041000B813119325476F800080E050003FF0202", parts[1].TPDU);
            Assert.Contains("第2条，共2条", Decode(parts[1].TPDU));
            Assert.Contains(new string('中', 67) + "\r\n", Decode(parts[0].TPDU));
            Assert.Contains(new string('中', 4) + "\r\n", Decode(parts[1].TPDU));
        }

        [Fact]
        public void EncodedPdusDecodeBackToTheirFields()
        {
            string gsm = Decode(GsmWithSca);
            Assert.Contains("8613800100500", gsm);
            Assert.Contains("DA(目的号码)13912345678", gsm);
            Assert.Contains("hellohello\r\n", gsm);

            Assert.Contains("你好\r\n", Decode(Ucs2WithoutSca));

            string eightBit = Decode(EightBitWithSca);
            Assert.Contains("04(8 Bit)", eightBit);
            Assert.Contains("0102FF", eightBit);
        }

        [Fact]
        public void DeliverDecodesScaSenderTimeAndText()
        {
            string result = Decode(Deliver);
            // Nibble-swapped 72 83 01 00 10 F5 gives the SCA 27381000015. The sender 72 38 88 09
            // 00 F1 gives 27838890001.
            Assert.Contains("\b27381000015\r\n", result);
            Assert.Contains("27838890001", result);
            // The timestamp octets 99 30 92 51 61 95, swapped, read year 99, month 03, day 29,
            // 15:16:59.
            Assert.Contains("99-03-29 15:16:59", result);
            Assert.Contains("hellohello\r\n", result);
        }

        [Fact]
        public void CutOffPduGivesFalse()
        {
            // The first 30 characters end inside the sender address, so decoding must report
            // failure rather than throw.
            Assert.False(new PDUDecoding().Decoding(Deliver.Substring(0, 30)));
        }
    }
}
