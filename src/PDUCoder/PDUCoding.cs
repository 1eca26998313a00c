/*
 * Converts between SMS PDU hex strings and readable text in both directions. PDUDecoding.Decoding
 * reads the leading service-centre length and picks one of four layout parsers: submit or deliver,
 * each with or without a service-centre address. Each parser walks the hex string two characters
 * per octet through the bounds-checked Substring helper and builds a labelled multi-line report in
 * the public Result field. AnalysisSMSContent then decodes the user data. PDUEncoding.Encoding
 * checks its inputs and splits long content into parts, and PackageTPDU assembles an SMS-SUBMIT
 * for each part from the address, UD and header helpers. The two sides mirror each other: the
 * decoder reads back the nibble-swapped address format and the long-message header with the
 * shifted first GSM character that PackageUD writes.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

using ZendeRo;
using ZendeRo.Common;
using ZendeRo.MessageDialog;

namespace ZendeRo.PDUCoder
{
    /// <summary>
    /// Result holds this PDU's report only after Decoding returns true. A false return may leave it
    /// empty or still holding text from an earlier call, because early field failures return before
    /// Result is touched.
    /// </summary>
    public class PDUDecoding
    {
        /// <summary>
        /// Report text built up by the decoders: one line per field from PackageLine, then the
        /// decoded message text, each ending in CRLF.
        /// </summary>
        public string Result = "";

        /// <summary>
        /// Only three classes are told apart, from bits 2 and 3 of the DCS octet; AnalysisDCS maps
        /// both the 8-bit pattern and the remaining pattern to OTHER.
        /// </summary>
        public enum DCS
        {
            GSM = 0,
            UCS2 = 1,
            OTHER = 2
        }

        // first OCTETS (SMS-SUBMIT) 
        const int SENDER_RP_BIT = 7;
        const int SENDER_UDHI_BIT = 6;
        const int SENDER_SRR_BIT = 5;
        const int SENDER_VPF_BIT = 3;
        const int SENDER_RD_BIT = 2;
        const int SENDER_MTI_BIT = 0;

        // first OCTETS (SMS-DELIVER) 
        const int RECEIVER_RP_BIT = 7;
        const int RECEIVER_UDHI_BIT = 6;
        const int RECEIVER_SRI_BIT = 5;
        const int RECEIVER_MMS_BIT = 2;
        const int RECEIVER_MTI_BIT = 0;

        /// <summary>
        /// Warnings raised through this do not stop decoding; the callers in this class carry on
        /// after showing one.
        /// </summary>
        private void ShowWarningMessage(string msg)
        {
            ZendeRo.MessageDialog.Message.Show("警告", msg, ZendeRo.MessageDialog.MessageButton.OK);
        }

        /// <summary>
        /// Headers of 11 or more characters get a tab, backspace, colon, tab, backspace sequence
        /// before the value; shorter headers are joined to the value directly. For example
        /// SCA(短信中心号码) has 11 characters and gets the separator, while MR(消息基准值) has 9 and does
        /// not.
        /// </summary>
        private string PackageLine(string header , string content)
        {
            return header + (header.Length >= 11 ? "\t\u0008:\t\u0008" : "") + content + "\r\n";
        }

        /// <summary>
        /// A null address, as passed by the layouts without a service centre, is shown with a
        /// placeholder instead of a number.
        /// </summary>
        private string PackageSCA(string sca)
        {
            return PackageLine("SCA(短信中心号码)", (sca == null ? "未知" : sca));
        }

        /// <summary>
        /// Splits the first octet into its flag fields with fixed masks: bit 7 reply path, bit 6
        /// UDHI, bit 5 status report, bits 3-4 VPF or bit 2 more-messages, and bits 0-1 MTI. For
        /// submit octet 0x31 the lines read RP 0, UDHI 0, SRR 1, VPF 2 (relative), RD 0, MTI 1.
        /// </summary>
        private string PackageFirstOctet(byte octet, bool isSender)
        {
            string line = "";
            if (isSender)
            {
                line += PackageLine("RP(回复路径)", (((octet & 0x80) >> 7) + ((octet & 0x80) == 0x80 ? "(设置回复路径)" : "(没有设置回复路径)")));
                line += PackageLine("UDHI(用户数据头标示)", ((octet & 0x40) >> 6) + ((octet & 0x40) == 0x40 ? "(包含用户数据头)" : "(不包含用户数据头)"));
                line += PackageLine("SRR(状态报告要求)", ((octet & 0x20) >> 5) + ((octet & 0x20) == 0x20 ? "(需要)" : "(不需要)"));
                // The number printed is the field shifted down (0 to 3), while the label tests the
                // masked value, so 0x08 (value 1) falls through to the reserved label.
                line += PackageLine("VPF(有效期格式)", ((octet & 0x18) >> 3) + ((octet & 0x18) == 0x00 ? "(不提供)" : ((octet & 0x18) == 0x10 ? "(相对格式)" : ((octet & 0x18) == 0x18 ? "(绝对格式)" : "(保留)"))));
                line += PackageLine("RD(是否拒绝重复消息)", ((octet & 0x4) >> 2) + ((octet & 0x4) == 0x4 ? "(拒绝)" : "(不拒绝)"));
                // MTI 3 prints its number with an empty label.
                line += PackageLine("MTI(消息类型指示符)", ((octet & 3) + ((octet & 3) == 0x01 ? "(提交)" : ((octet & 3) == 0x00 ? "(读出)" : ((octet & 3) == 0x02 ? "(状态报告)" : "")))));
            }
            else
            {
                // The deliver layout reports only RP, UDHI, SRI, MMS and MTI; bits 3 and 4 are not
                // shown.
                line += PackageLine("RP(回复路径)", (((octet & 0x80) >> 7) + ((octet & 0x80) == 0x80 ? "(设置回复路径)" : "(没有设置回复路径)")));
                line += PackageLine("UDHI(用户数据头标示)", ((octet & 0x40) >> 6) + ((octet & 0x40) == 0x40 ? "(包含用户数据头)" : "(不包含用户数据头)"));
                line += PackageLine("SRI(状态报告标示)", ((octet & 0x20) >> 5) + ((octet & 0x20) == 0x20 ? "(需要)" : "(不需要)"));
                // MMS为0表示短信中心还有更多消息等待发送，为1表示没有
                line += PackageLine("MMS(更多消息)", ((octet & 0x4) >> 2) + ((octet & 0x4) == 0x0 ? "(有)" : "(无)"));
                line += PackageLine("MTI(消息类型指示符)", ((octet & 3) + ((octet & 3) == 0x01 ? "(提交)" : ((octet & 3) == 0x00 ? "(读出)" : ((octet & 3) == 0x02 ? "(状态报告)" : "")))));
            }
            return line;
        }

        private string PackageMR(string mr)
        {
            return PackageLine("MR(消息基准值)", mr);
        }

        private string PackageDA(string da)
        {
            return PackageLine("DA(目的号码)", da);
        }

        private string PackagePID(string pid)
        {
            // Only PID 00 gets a label; any other value is shown as its raw hex.
            return PackageLine("PID(协议标识)", (pid == "00" ? "00(GSM，点对点)" : pid));
        }

        private string PackageDCS(string dcs)
        {
            // The DCS hex string is parsed twice through AnalysisDCS, and a string that is not
            // valid hex throws from Convert.ToByte. For example 08 prints as UCS2, 00 as GSM 7 bit
            // and 04 as 8 bit.
            return PackageLine(
                              "DCS(编码方式)",
                                  dcs +
                                  (AnalysisDCS(Convert.ToByte(dcs, 16)) == DCS.GSM ? "(GSM 7Bit)" : (AnalysisDCS(Convert.ToByte(dcs, 16)) == DCS.UCS2 ? "(UCS2)" : "(8 Bit)"))
                              );
        }

        private string PackageVP(string vp)
        {
            // VP is shown as its raw hex octets and is not turned into a duration or a time.
            return PackageLine("VP(有效期)", (vp == null ? "" : vp));
        }

        private string PackageOA(string oa)
        {
            return PackageLine("OA(发送者号码)", oa);
        }

        private string PackageSCTS(string scts)
        {
            // Expects the 14-digit string already put in reading order by PDUSCTSToString and cuts
            // it into seven two-digit groups: abcdefghijklmn becomes ab-cd-ef gh:ij:kl GMT +mn.
            // The zone digits are printed as they stand, and a shorter string throws from
            // Substring.
            return PackageLine(
                               "SCTS(短信中心时间)",
                                        scts.Substring(0, 2) + "-" +
                                        scts.Substring(2, 2) + "-" +
                                        scts.Substring(4, 2) + " " +
                                        scts.Substring(6, 2) + ":" +
                                        scts.Substring(8, 2) + ":" +
                                        scts.Substring(10, 2) + " GMT +" +
                                        scts.Substring(12, 2)
                               );
        }

        /// <summary>
        /// Any nonzero VPF counts, including 0x08. The parsers then read 2 hex digits only for 0x10
        /// and 14 for every other nonzero value.
        /// </summary>
        private bool IsHaveVP(byte octet)
        {
            // VPF (Validity Period Format):  1 有效期  0 没有有效期 
            if ((octet & 0x18) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// The parsers pass this result to AnalysisSMSContent as its isLongSMS flag, so any UDH is
        /// handled as a concatenation header.
        /// </summary>
        private bool IsHaveUDHI(byte octet)
        {
            // UDHI (User Data Header Indicator):  1 UDH  0 没有UDH 
            if ((octet & 0x40) > 0)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Only bits 2 and 3 are looked at (mask 0x0C), so higher coding-group bits are ignored.
        /// For example 0x18 &amp; 0x0C = 0x08 gives UCS2, 0xF0 &amp; 0x0C = 0 gives GSM, and 0x04
        /// and 0x0C both give OTHER.
        /// </summary>
        private DCS AnalysisDCS(byte _dcs)
        {
            DCS res = DCS.OTHER;
            switch (_dcs & 0xc)
            {
                case 0x00:   // bit 2 and 3 to 0 00 for the GSM 7 bit default 
                {
                    res = DCS.GSM;
                }break;
                case 0x08:   // 10 for UCS2 (ISO/IEC-10646) 
                {
                    res = DCS.UCS2;
                }break;
                default:     //01 8bit data 
                    {
                        res = DCS.OTHER;
                    }break;
            }
            return res;
        }

        /// <summary>
        /// Expects pdu to start at the UDL octet and run to the end of the PDU. With isLongSMS the
        /// UD is split into UDHL, UDH and the rest, and total and index are read from the last two
        /// UDH octets, so the header is taken to end with a concatenation element. Length
        /// mismatches only raise a warning and decoding carries on. False means the string was too
        /// short. DCS values other than GSM and UCS2 show only the raw hex.
        /// </summary>
        private bool AnalysisSMSContent(string pdu, string dcs, bool isLongSMS)
        {
            string Content = "";
            int start = 0;
            string tmp = "";
            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            // UDL counts septets for GSM and octets for UCS2, so it is only compared with the
            // decoded length and is never used to slice the hex.
            int SMSContentLen = Convert.ToByte(tmp, 16);
            start += 2;

            Result += PackageLine("短信内容长度(UDL)", (SMSContentLen).ToString());

            if (!Substring(pdu, ref Content, start, pdu.Length - start))
            {
                return false;
            }

            if (isLongSMS)
            {
                string UDH = "";
                int UDHLen = 0;
                start = 0;

                // get UDHL
                if (!Substring(Content, ref tmp, start, 2))
                {
                    Result = "";
                    return false;
                }
                UDHLen = Convert.ToByte(tmp, 16);
                start += 2;

                // get UDH
                if (!Substring(Content, ref UDH, start, UDHLen * 2))
                {
                    Result = "";
                    return false;
                }
                start += UDHLen * 2;

                // For UDHL 05 and UDH 0003FF0302, the last two octets give total 3 and index 2;
                // the header shown includes the UDHL byte still held in tmp.
                int SMS_Total = Convert.ToByte(UDH.Substring(UDH.Length - 4, 2), 16);
                int SMS_Idx = Convert.ToByte(UDH.Substring(UDH.Length - 2, 2), 16);
                Result += PackageLine("长短信头", (tmp + UDH + "；第" + SMS_Idx.ToString() + "条，共" + SMS_Total.ToString() + "条"));

                // get Content
                if (!Substring(Content, ref tmp, start, Content.Length - (UDHLen * 2 + 2)))
                {
                    Result = "";
                    return false;
                }
                // tmp holds everything after UDHL and UDH, because the length read was the UD
                // length less UDHL * 2 + 2 characters.
                Content = tmp;

                Result += PackageLine("短信内容(UD)", Content);

                // decode content
                if (AnalysisDCS(Convert.ToByte(dcs, 16)) == DCS.UCS2)
                {
                    byte[] Contentbytes = CharacterProcess.HexStringToBytes(Content);
                    DebugOutput.WriteLine("短信内容，编码字节流: " + CharacterProcess.BytesToHexString(Contentbytes));
                    // For UCS2 the UDL counts octets: the text octets plus the UDH and its length
                    // byte. UDHL 05 with 128 text octets expects UDL 134.
                    if (SMSContentLen != Contentbytes.Length + UDHLen + 1)
                    {
                        ShowWarningMessage("短信内容编码可能错误。");
                    }

                    try
                    {
                        // unicodeFFFE is the big-endian UTF-16 code page, the same byte order
                        // PDUEncoding writes for UCS2. A decoding exception is only logged, and
                        // the report then lacks the text line.
                        Encoding unicode = System.Text.Encoding.GetEncoding("unicodeFFFE");
                        Result += unicode.GetString(Contentbytes) + "\r\n";
                    }
                    catch (Exception ex)
                    {
                        DebugOutput.WriteLine("触发异常：" + ex.ToString());
                    }
                }
                else if (AnalysisDCS(Convert.ToByte(dcs, 16)) == DCS.GSM)
                {
                    byte[] ContentBytes;

                    // GSM编码字节流
                    byte[] hexContent = CharacterProcess.HexStringToBytes(Content);

                    // The first octet is handled apart from the rest. PackageUD writes the first
                    // character alone in that octet, shifted left one bit, so the shift of 7 -
                    // (UDHL + 1) undoes it; with UDHL 5 that is 1, and octet 0xD0 gives back 0x68.
                    DebugOutput.WriteLine("短信内容，编码字节流: " + CharacterProcess.BytesToHexString(hexContent));

                    // 填充位不定长
                    byte suffix = (byte)(hexContent[0] >> (7 - (UDHLen + 1)));
                    DebugOutput.WriteLine("填充字节: " + Convert.ToString(suffix, 16));

                    byte[] outBytes = new byte[hexContent.Length * 2];
                    // The first octet is left out so that the remaining octets start on a fresh
                    // septet boundary for GsmDecode7bit.
                    byte[] inBytes = new byte[hexContent.Length - 1];

                    CharacterProcess.Memcpy(hexContent, 1, ref inBytes, hexContent.Length - 1);
                    DebugOutput.WriteLine("GSM编码字节流: " + CharacterProcess.BytesToHexString(inBytes));

                    int outLen = CharacterProcess.GsmDecode7bit(ref inBytes, ref outBytes, inBytes.Length);

                    DebugOutput.WriteLine("解码后: " + CharacterProcess.BytesToHexString(outBytes));

                    // Index 0 is kept for the recovered first character, ahead of the decoded
                    // rest.
                    ContentBytes = new byte[outLen + 1];
                    CharacterProcess.Memcpy(outBytes, ref ContentBytes, 1, outLen);
                    ContentBytes[0] = suffix;

                    DebugOutput.WriteLine("ASCII编码字节流: " + CharacterProcess.BytesToHexString(ContentBytes));

                    if (null == ContentBytes)
                    {
                        ShowWarningMessage("无法解析短信内容，编码可能错误。");
                        return true ;
                    }

                    // The expected UDL counts septets: the decoded characters plus UDHL, plus the
                    // header's length byte, plus 7 - (UDHL + 1). With UDHL 5 this is characters +
                    // 7, the same value PackageUD writes as data.Length + 7.
                    if (SMSContentLen != ContentBytes.Length + UDHLen + 1 + (7 - (UDHLen + 1)))
                    {
                        ShowWarningMessage("短信内容编码可能错误。");
                    }

                    try
                    {
                        ASCIIEncoding ascii = new ASCIIEncoding();
                        // The decoded septet values are turned into text as ASCII, and
                        // ASCIIEncoding replaces bytes above 0x7F with '?'.
                        Result += ascii.GetString(ContentBytes) + "\r\n";
                    }
                    catch (Exception ex)
                    {
                        DebugOutput.WriteLine("触发异常：" + ex.ToString());
                    }
                }
                
            }
            else
            {
                // Unlike the other report lines, this one is joined without the PackageLine
                // separator.
                Result += "短信内容(UD)" + Content + "\r\n";
                // decode content
                if (AnalysisDCS(Convert.ToByte(dcs, 16)) == DCS.UCS2)
                {
                    try
                    {
                        Encoding unicode = System.Text.Encoding.GetEncoding("unicodeFFFE");
                        byte[] Contentbytes = CharacterProcess.HexStringToBytes(Content);
                        Result += unicode.GetString(Contentbytes) + "\r\n";
                    }
                    catch (Exception ex)
                    {
                        DebugOutput.WriteLine("触发异常：" + ex.ToString());
                    }
                }
                else if (AnalysisDCS(Convert.ToByte(dcs, 16)) == DCS.GSM)
                {
                    byte[] ContentBytes;
                    byte[] hexContent = CharacterProcess.HexStringToBytes(Content);
                    byte[] outBytes = new byte[hexContent.Length * 2];
                    // Without a header the whole UD is packed septets from the first octet, so
                    // there is no first character to recover.
                    int outLen = CharacterProcess.GsmDecode7bit(ref hexContent, ref outBytes, hexContent.Length);

                    ContentBytes = new byte[outLen];
                    CharacterProcess.Memcpy(outBytes, ref ContentBytes, outLen);

                    if (null == ContentBytes)
                    {
                        ShowWarningMessage("无法解析短信内容，编码可能错误。");
                        return true;
                    }

                    // Here UDL is compared with the decoded character count directly.
                    if (SMSContentLen != ContentBytes.Length)
                    {
                        ShowWarningMessage("短信内容编码可能错误。");
                    }

                    try
                    {
                        ASCIIEncoding ascii = new ASCIIEncoding();
                        Result += ascii.GetString(ContentBytes) + "\r\n";
                    }
                    catch (Exception ex)
                    {
                        DebugOutput.WriteLine("触发异常：" + ex.ToString());
                    }
                }
            }
            return true ;
        }

        /// <summary>
        /// Bounds-checked reader the parsers use for each field. It returns false instead of
        /// throwing when start is negative or fewer than len characters remain, and writes
        /// substring only on success.
        /// </summary>
        private bool Substring(string src , ref string substring , int start , int len)
        {
            if (start < 0 || src.Length - start < len)
            {
                return false;
            }

            substring = src.Substring(start, len);

            return true;
        }

        /// <summary>
        /// Parses an SMS-SUBMIT whose SCA length octet has already been removed, so pdu starts at
        /// the first octet. Result is set only after every header field has been read, so an early
        /// false return leaves it unchanged.
        /// </summary>
        private bool DecodeSendWithoutSCA(string pdu)
        {
            string tmp = "";
            int start = 0;

            // 获取第一字节
            byte firstOctet = 0;
            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            firstOctet = Convert.ToByte(tmp, 16);
            start += 2;

            // 获取MR
            string mr = "";
            if (!Substring(pdu, ref mr, start, 2))
            {
                return false;
            }
            start += 2;

            // 获取号码长度
            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            start += 2;

            // 获取号码类型
            start += 2;

            // 获取号码
            int daLen = Convert.ToByte(tmp, 16);
            // The DA length counts digits, so it is also the number of hex characters, rounded up
            // to even for the F padding: 11 digits read 12 characters. More than 20 characters is
            // refused.
            daLen = (daLen % 2 == 0 ? daLen : daLen + 1);
            string daNumber = "";
            if (!Substring(pdu, ref daNumber, start, daLen) || daLen > 20)
            {
                return false;
            }
            daNumber = PDUAddrToStringNumber(daNumber);
            start += daLen;

            // PID
            string pid = "";
            if (!Substring(pdu, ref pid, start, 2))
            {
                return false;
            }
            start += 2;

            // DCS
            string dcs = "";
            if (!Substring(pdu, ref dcs, start, 2))
            {
                return false;
            }
            start += 2;

            // VP：相对格式1个字节，绝对格式及增强格式7个字节
            string vp = "无";
            if (IsHaveVP(firstOctet))
            {
                // A relative VP (VPF 0x10) is one octet, 2 hex characters; any other nonzero VPF
                // is read as 7 octets, 14 characters.
                if (!Substring(pdu, ref vp, start, (firstOctet & 0x18) == 0x10 ? 2 : 14))
                {
                    return false;
                }
                start += vp.Length;
            }

            // 获取短信内容
            if (!Substring(pdu, ref tmp, start, pdu.Length - start))
            {
                return false;
            }

            // 解析短信内容
            Result = PackageSCA(null);
            Result += PackageFirstOctet(firstOctet, true);
            Result += PackageMR(mr);
            Result += PackageDA(daNumber);
            Result += PackagePID(pid);
            Result += PackageDCS(dcs);
            if (IsHaveVP(firstOctet))
            {
                Result += PackageVP(vp);
            }

            if (!AnalysisSMSContent(tmp, dcs, IsHaveUDHI(firstOctet)))
            {
                Result = "";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses an SMS-SUBMIT that starts with its SCA. The first octet counts the SCA octets
        /// including the type octet, so start jumps 4 characters past length and type, and SCALen -
        /// 1 digit octets follow: length 07 reads 6 octets, 12 characters. Decoding tries this
        /// layout first for any nonzero SCA length.
        /// </summary>
        private bool DecodeSendWithSCA(string pdu)
        {
            string tmp = "";
            int start = 0;

            // 获取PDU总长
            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            start += 4;

            int SCALen = Convert.ToByte(tmp, 16);
            SCALen -= 1;

            // 获取短信中心号码
            string SCANumber = "";
            if (!Substring(pdu, ref SCANumber, start, SCALen * 2))
            {
                return false;
            }
            start += SCALen * 2;
            SCANumber = PDUAddrToStringNumber(SCANumber);

            // 获取第一字节
            byte firstOctet = 0;
            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            firstOctet = Convert.ToByte(tmp, 16);
            start += 2;

            // 获取MR
            string mr = "";
            if (!Substring(pdu, ref mr, start, 2))
            {
                return false;
            }
            start += 2;

            // 获取号码长度
            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            // Skips both the DA length octet just read and the type-of-address octet after it.
            start += 4;

            int daLen = Convert.ToByte(tmp, 16);
            daLen = (daLen % 2 == 0 ? daLen : daLen + 1);

            // 获取号码
            string daNumber = "";
            if (!Substring(pdu, ref daNumber, start, daLen) || daLen > 20)
            {
                return false;
            }
            daNumber = PDUAddrToStringNumber(daNumber);
            start += daLen;

            // PID
            string pid = "";
            if (!Substring(pdu, ref pid, start, 2))
            {
                return false;
            }
            start += 2;

            // DCS
            string dcs = "";
            if (!Substring(pdu, ref dcs, start, 2))
            {
                return false;
            }
            start += 2;

            // VP：相对格式1个字节，绝对格式及增强格式7个字节
            string vp = "无";
            if (IsHaveVP(firstOctet))
            {
                if (!Substring(pdu, ref vp, start, (firstOctet & 0x18) == 0x10 ? 2 : 14))
                {
                    return false;
                }
                start += vp.Length;
            }

            // 获取短信内容
            if (!Substring(pdu, ref tmp, start, pdu.Length - start))
            {
                return false;
            }

            // 解析短信内容
            Result = PackageSCA(SCANumber);
            Result += PackageFirstOctet(firstOctet, true);
            Result += PackageMR(mr);
            Result += PackageDA(daNumber);
            Result += PackagePID(pid);
            Result += PackageDCS(dcs);
            if (IsHaveVP(firstOctet))
            {
                Result += PackageVP(vp);
            }

            if (!AnalysisSMSContent(tmp, dcs, IsHaveUDHI(firstOctet)))
            {
                Result = "";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Parses an SMS-DELIVER with a leading SCA; Decoding reaches it only when the submit parse
        /// returns false. A zero SCA length is accepted and leaves the number empty. This layout
        /// has no MR or VP, and SCTS follows the DCS.
        /// </summary>
        private bool DecodeReceiveWithSCA(string pdu)
        {
            string tmp = "";
            int start = 0;

            // 获取SCA本身长度
            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            start += 2;

            int SCALen = Convert.ToByte(tmp, 16);

            string SCANumber = "";
            if (SCALen > 0)
            {
                // SCALen includes the type octet, so one less gives the digit octets. The digits
                // are read from start + 2, past the type, and start then moves past both.
                SCALen--;

                // 获取短信中心号码（跳过号码类型）
                if (!Substring(pdu, ref SCANumber, start + 2, SCALen * 2))
                {
                    return false;
                }
                start += SCALen * 2 + 2;
                SCANumber = PDUAddrToStringNumber(SCANumber);
            }


            // 获取第一字节
            byte firstOctet = 0;
            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            firstOctet = Convert.ToByte(tmp, 16);
            start += 2;

            // 获取号码长度
            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            start += 4;

            // The OA length counts digits, rounded up to even to give the hex characters to read;
            // more than 20 is refused.
            int PhoneNumberLen = Convert.ToByte(tmp, 16);
            PhoneNumberLen = (PhoneNumberLen % 2 == 0 ? PhoneNumberLen : PhoneNumberLen + 1);
            // 获取发送者号码
            string PhoneNumber = "";
            if (!Substring(pdu, ref PhoneNumber, start, PhoneNumberLen) || PhoneNumberLen > 20)
            {
                return false;
            }
            PhoneNumber = PDUAddrToStringNumber(PhoneNumber);
            start += PhoneNumberLen;

            // PID
            string pid = "";
            if (!Substring(pdu, ref pid, start, 2))
            {
                return false;
            }
            start += 2;

            // DCS
            string dcs = "";
            if (!Substring(pdu, ref dcs, start, 2))
            {
                return false;
            }
            start += 2;

            // SCTS
            string scts = "";
            if (!Substring(pdu, ref scts, start, 14))
            {
                return false;
            }
            // SCTS is a fixed 7 octets (14 hex characters) of nibble-swapped digits, put back in
            // order here before PackageSCTS formats it.
            scts = PDUSCTSToString(scts);
            start += 14;

            // 编码
            if (!Substring(pdu, ref tmp, start, pdu.Length - start))
            {
                return false;
            }

            Result = PackageSCA(SCANumber);
            Result += PackageFirstOctet(firstOctet, false);
            Result += PackageOA(PhoneNumber);
            Result += PackagePID(pid);
            Result += PackageDCS(dcs);
            Result += PackageSCTS(scts);

            if (!AnalysisSMSContent(tmp, dcs, IsHaveUDHI(firstOctet)))
            {
                Result = "";
                return false;
            }
            
            return true;
        }

        /// <summary>
        /// Same deliver layout as DecodeReceiveWithSCA, but starting at the first octet, because
        /// Decoding strips the 00 SCA length beforehand.
        /// </summary>
        private bool DecodeReceiveWithoutSCA(string pdu)
        {
            string tmp = "";
            int start = 0;

            // 获取第一字节
            byte firstOctet = 0;
            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            firstOctet = Convert.ToByte(tmp, 16);
            start += 2;

            // 获取号码长度
            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            start += 4;

            int PhoneNumberLen = Convert.ToByte(tmp, 16);
            PhoneNumberLen = (PhoneNumberLen % 2 == 0 ? PhoneNumberLen : PhoneNumberLen + 1);
            // 获取发送者号码
            string PhoneNumber = "";
            if (!Substring(pdu, ref PhoneNumber, start, PhoneNumberLen) || PhoneNumberLen > 20)
            {
                return false;
            }
            PhoneNumber = PDUAddrToStringNumber(PhoneNumber);
            start += PhoneNumberLen;

            // PID
            string pid = "";
            if (!Substring(pdu, ref pid, start, 2))
            {
                return false;
            }
            start += 2;

            // DCS
            string dcs = "";
            if (!Substring(pdu, ref dcs, start, 2))
            {
                return false;
            }
            start += 2;

            // SCTS
            string scts = "";
            if (!Substring(pdu, ref scts, start, 14))
            {
                return false;
            }
            scts = PDUSCTSToString(scts);
            start += 14;

            // 编码
            if (!Substring(pdu, ref tmp, start, pdu.Length - start))
            {
                return false;
            }

            Result = PackageSCA(null);
            Result += PackageFirstOctet(firstOctet, false);
            Result += PackageOA(PhoneNumber);
            Result += PackagePID(pid);
            Result += PackageDCS(dcs);
            Result += PackageSCTS(scts);

            if (!AnalysisSMSContent(tmp, dcs, IsHaveUDHI(firstOctet)))
            {
                Result = "";
                return false;
            }

            return true;
        }

        /// <summary>
        /// Public entry point. With a nonzero SCA length it tries the submit layout and falls back
        /// to deliver. With SCA length 00 it chooses by the MTI bits of the next octet, 1 for
        /// submit and 0 for deliver, and passes the PDU without its first two characters; other MTI
        /// values return false. Non-hex fields throw FormatException from Convert.ToByte, which is
        /// not caught here.
        /// </summary>
        public bool Decoding(string pdu)
        {
            bool res = false;

            // 获取SCA本身长度
            string tmp = "";
            int start = 0;

            if (!Substring(pdu, ref tmp, start, 2))
            {
                return false;
            }
            byte SCALen = Convert.ToByte(tmp, 16);
            start += 2;
            if (SCALen > 0)
            {
                // 带短信中心号码的PDU
                res = DecodeSendWithSCA(pdu);
                if (!res)
                {
                    res = DecodeReceiveWithSCA(pdu);
                }
            }
            else
            {
                if (!Substring(pdu, ref tmp, start, 2))
                {
                    return false;
                }
                byte firstOctet = Convert.ToByte(tmp, 16);
                start += 2;

                int mti = firstOctet & 0x03;

                // 不带短信中心号码的PDU
                if (1 == mti)
                {
                    res = DecodeSendWithoutSCA(pdu.Substring(2));
                }
                else if (0 == mti)
                {
                    res = DecodeReceiveWithoutSCA(pdu.Substring(2));
                }
            }

            return res;
        }

        /// <summary>
        /// Reverses the nibble-swapped address digits and drops F padding: 2143F5 becomes 12345. An
        /// odd trailing character is ignored, and null or empty input returns null.
        /// </summary>
        public static string PDUAddrToStringNumber(string pdu)
        {
            string number = "";
            if (null == pdu || pdu.Length == 0)
            {
                return null;
            }

            char[] tmp = pdu.ToArray<char>();
            for (int i = 0; i < tmp.Length - 1; i += 2)
            {
                char val = tmp[i + 1];
                if (val != 'F')
                {
                    number += val.ToString();
                }
                val = tmp[i];
                if (val != 'F')
                {
                    number += val.ToString();
                }
            }
            return number;
        }

        /// <summary>
        /// Same pair swap as PDUAddrToStringNumber but keeps every character, so 14 characters in
        /// give 14 out; null or empty input returns null.
        /// </summary>
        public static string PDUSCTSToString(string pdu)
        {
            string sctsTimeStr = "";
            if (null == pdu || pdu.Length == 0)
            {
                return null;
            }

            char[] tmp = pdu.ToArray<char>();
            for (int i = 0; i < tmp.Length - 1; i += 2)
            {
                char val = tmp[i + 1];
                sctsTimeStr += val.ToString();
                val = tmp[i];
                sctsTimeStr += val.ToString();
            }
            return sctsTimeStr;
        }
    }

    /// <summary>
    /// Builds SMS-SUBMIT PDUs. Each Encoding call returns one PDUEnCodingResult per message part,
    /// or null after a warning when an input check fails.
    /// </summary>
    public class PDUEncoding
    {
        /// <summary>
        /// Checks the content and both numbers, then turns the text into bytes: ASCII for GSM,
        /// big-endian UTF-16 otherwise, or the given hex. GSM content over 160 bytes is cut into
        /// 153-byte parts, and other content over 140 bytes into 134-byte parts, leaving room for
        /// the concatenation header. For 400 GSM bytes, total is 400 / 153 = 2 plus 1 for the
        /// remainder, giving parts of 153, 153 and 94. A single message passes total 0 and index 0,
        /// which means no header.
        /// </summary>
        public List<PDUEnCodingResult> Encoding(string smsContent, string scaNumber, string phoneNumber, string dcs, bool isNeedReport , bool isHexContent)
        {
            List<PDUEnCodingResult> tpdus = null;

            #region 参数检查

            if (string.IsNullOrEmpty(smsContent))
            {
                ShowWarningMessage("请输入短信内容.");
                return tpdus;
            }

            if (!CheckPhoneNumber(scaNumber))
            {
                ShowWarningMessage("短信中心号码非法.");
                return tpdus;
            }

            if (!CheckPhoneNumber(phoneNumber))
            {
                ShowWarningMessage("目的号码号码非法.");
                return tpdus;
            }

            #endregion

            tpdus = new List<PDUEnCodingResult>();

            // 打包消息
            if (dcs.ToUpper() == DCSNameGSM)
            {
                byte[] contentByteUD = new byte[0];
                if (isHexContent)
                {
                    contentByteUD = CharacterProcess.HexStringToBytes(smsContent);
                }
                else
                {
                    contentByteUD = new ASCIIEncoding().GetBytes(smsContent);
                }

                // 判断是否多条长短信
                if (contentByteUD.Length > 160)
                {
                    int offset = 0;
                    int total = contentByteUD.Length / 153;
                    total += (contentByteUD.Length % 153 == 0 ? 0 : 1);
                    int idx = 1;
                    while (offset < contentByteUD.Length)
                    {
                        int partLen = (contentByteUD.Length - offset > 153 ? 153 : contentByteUD.Length - offset);
                        byte[] part = new byte[partLen];
                        CharacterProcess.Memcpy(contentByteUD, offset, ref part, partLen);
                        tpdus.Add(PackageTPDU(part, scaNumber, phoneNumber, dcs, isNeedReport, total, idx));
                        offset += partLen;
                        idx++;
                    }
                }
                else
                {
                    tpdus.Add(PackageTPDU(contentByteUD, scaNumber, phoneNumber, dcs, isNeedReport, 0, 0));
                }
            }
            else
            {
                // 直接转换为Hex
                byte[] contentByteUD = isHexContent ? CharacterProcess.HexStringToBytes(smsContent) : System.Text.Encoding.GetEncoding("unicodeFFFE").GetBytes(smsContent);

                // 判断是否多条长短信
                if (contentByteUD.Length > 140)
                {
                    int offset = 0;
                    // 134 is even, so an even-length UTF-16 byte stream is never split inside a
                    // character. 300 bytes give 2 full parts plus 32 bytes, total 3.
                    int total = contentByteUD.Length / 134;
                    total += (contentByteUD.Length % 134 == 0 ? 0 : 1);
                    int idx = 1;
                    while (offset < contentByteUD.Length)
                    {
                        int partLen = (contentByteUD.Length - offset > 134 ? 134 : contentByteUD.Length - offset);
                        byte[] part = new byte[partLen];
                        CharacterProcess.Memcpy(contentByteUD, offset, ref part, partLen);
                        tpdus.Add(PackageTPDU(part, scaNumber, phoneNumber, dcs, isNeedReport, total, idx));
                        offset += partLen;
                        idx++;
                    }
                }
                else
                {
                    tpdus.Add(PackageTPDU(contentByteUD, scaNumber, phoneNumber, dcs, isNeedReport, 0, 0));
                }
            }
            
            return tpdus;
        }


        /// <summary>
        /// Same as the other overload but with no SCA. Parts are built with a null SCA so
        /// PackageTPDU prefixes each PDU with 00, and only the destination number is checked.
        /// </summary>
        public List<PDUEnCodingResult> Encoding(string smsContent, string phoneNumber, string dcs, bool isNeedReport, bool isHexContent)
        {
            List<PDUEnCodingResult> tpdus = null;

            #region 参数检查

            if (string.IsNullOrEmpty(smsContent))
            {
                ShowWarningMessage("请输入短信内容.");
                return tpdus;
            }

            if (!CheckPhoneNumber(phoneNumber))
            {
                ShowWarningMessage("目的号码号码非法.");
                return tpdus;
            }

            #endregion

            tpdus = new List<PDUEnCodingResult>();

            // 打包消息
            if (dcs.ToUpper() == DCSNameGSM)
            {
                byte[] contentByteUD = new byte[0];

                if (isHexContent)
                {
                    contentByteUD = CharacterProcess.HexStringToBytes(smsContent);
                }
                else
                {
                    contentByteUD = new ASCIIEncoding().GetBytes(smsContent);
                }

                // 判断是否多条长短信
                if (contentByteUD.Length > 160)
                {
                    int offset = 0;
                    int total = contentByteUD.Length / 153;
                    total += (contentByteUD.Length % 153 == 0 ? 0 : 1);
                    int idx = 1;
                    while (offset < contentByteUD.Length)
                    {
                        int partLen = (contentByteUD.Length - offset > 153 ? 153 : contentByteUD.Length - offset);
                        byte[] part = new byte[partLen];
                        CharacterProcess.Memcpy(contentByteUD, offset, ref part, partLen);
                        tpdus.Add(PackageTPDU(part, null, phoneNumber, dcs, isNeedReport, total, idx));
                        offset += partLen;
                        idx++;
                    }
                }
                else
                {
                    tpdus.Add(PackageTPDU(contentByteUD, null, phoneNumber, dcs, isNeedReport, 0, 0));
                }
            }
            else
            {
                byte[] contentByteUD = new byte[0];

                if (isHexContent)
                {
                    contentByteUD = CharacterProcess.HexStringToBytes(smsContent);
                }
                else
                {
                    contentByteUD = System.Text.Encoding.GetEncoding("unicodeFFFE").GetBytes(smsContent);
                }

                // 判断是否多条长短信
                if (contentByteUD.Length > 140)
                {
                    int offset = 0;
                    int total = contentByteUD.Length / 134;
                    total += (contentByteUD.Length % 134 == 0 ? 0 : 1);
                    int idx = 1;
                    while (offset < contentByteUD.Length)
                    {
                        int partLen = (contentByteUD.Length - offset > 134 ? 134 : contentByteUD.Length - offset);
                        byte[] part = new byte[partLen];
                        CharacterProcess.Memcpy(contentByteUD, offset, ref part, partLen);
                        tpdus.Add(PackageTPDU(part, null, phoneNumber, dcs, isNeedReport, total, idx));
                        offset += partLen;
                        idx++;
                    }
                }
                else
                {
                    tpdus.Add(PackageTPDU(contentByteUD, null, phoneNumber, dcs, isNeedReport, 0, 0));
                }
            }

            return tpdus;
        }

        private void ShowWarningMessage(string msg)
        {
            ZendeRo.MessageDialog.Message.Show("警告", msg, ZendeRo.MessageDialog.MessageButton.OK);
        }

        /// <summary>
        /// Requires at least two characters, optionally starting with +, and everything after the +
        /// must pass IsNumberic; +8 checks just 8.
        /// </summary>
        private bool CheckPhoneNumber(string number)
        {
            if (string.IsNullOrWhiteSpace(number) || number.Length < 2)
            {
                return false;
            }
            if (number.Substring(0, 1) == "+")
            {
                return CharacterProcess.IsNumberic(number.Substring(1, number.Length - 1));
            }
            else
            {
                return CharacterProcess.IsNumberic(number);
            }


        }

        /// <summary>
        /// Encoding and PackageTPDU compare dcs.ToUpper() against these, so gsm or ucs2 in any case
        /// match. PackageTPDU gives any other value the 8-bit DCS octet.
        /// </summary>
        public static string DCSNameGSM = "GSM";
        public static string DCSNameUCS2 = "UCS2";
        public static string DCSName8Bit = "8-BIT";

        /// <summary>
        /// Swaps each pair of digits and pads an odd count with F before the last digit: 12345
        /// becomes 2143F5. Null or empty input returns null.
        /// </summary>
        public static string StringNumberToPDUAddr(string number)
        {
            string pdu = "";
            if (null == number || number.Length == 0)
            {
                return null;
            }

            char[] tmp = number.ToArray<char>();

            int i=0;
            for (  ; i < tmp.Length - 1; i += 2)
            {
                pdu += tmp[i+1].ToString();
                pdu += tmp[i].ToString();
            }

            // 奇数位, 添加'F'
            if (i < tmp.Length)
            {
                pdu += "F";
                pdu += tmp[i].ToString();
            }

            return pdu;
        }

        /// <summary>
        /// Prefixes the swapped digits with type 91 when the number starts with + and 81 otherwise.
        /// The length octet counts digit octets plus the type octet: +12345 gives 04 91 2143F5.
        /// </summary>
        private string PackageSCA(string number)
        {
            string typeStr , pdu;

            string numberPDU = "";
            if (number.Substring(0 , 1) == "+")
            {
                numberPDU = number.Substring(1, number.Length - 1);
                typeStr = "91";
            }
            else
            {
                numberPDU = number;
                typeStr = "81";
            }
                        

            pdu = StringNumberToPDUAddr(numberPDU);

            string scaLen = string.Format("{0:X2}" , pdu.Length / 2 + 1);

            return scaLen + typeStr + pdu;
        }

        /// <summary>
        /// Unlike the SCA, the DA length octet counts digits, not octets: 12345 gives 05 81 2143F5.
        /// </summary>
        private string PackageDA(string number)
        {
            string phoneNumber = "";
            string numberType;
            if (number.Substring(0, 1) == "+")
            {
                phoneNumber = number.Substring(1 , number.Length - 1);
                numberType = "91";
            }
            else
            {
                phoneNumber = number;
                numberType = "81";
            }

            string numberLen = string.Format("{0:X2}", phoneNumber.Length);
            string numberPDU = StringNumberToPDUAddr(phoneNumber);

            return numberLen + numberType + numberPDU;
        }

        /// <summary>
        /// Builds the UD for one part of a long message behind a 6-octet header. For GSM the first
        /// character is shifted left one bit and written as its own octet after the header, and the
        /// rest is packed by GsmEncode7Bit. UDL then counts 7 septets for header and fill plus one
        /// per character, so 153 characters give 160. For other codings UDL is the octet count with
        /// the header included, so 134 data bytes give 140.
        /// </summary>
        private int PackageUD(byte[] data, ref string ud, string dcs, int longSMSTotal, int longSMSIdx)
        {
            int UD_Len = 0;
            if (dcs.ToUpper() == DCSNameGSM)
            {
                byte firstChar = data[0];
                firstChar <<= 1;
                byte[] dataRest = new byte[data.Length - 1];
                CharacterProcess.Memcpy(data, 1, ref dataRest, dataRest.Length);
                byte[] dataU = new byte[dataRest.Length];
                byte[] dataEncoded = new byte[CharacterProcess.GsmEncode7Bit(ref dataRest, ref dataU)];
                CharacterProcess.Memcpy(dataU, ref dataEncoded, dataEncoded.Length);
                // 长短信头: 050003 FF 总条数 序号
                ud = string.Format("050003FF{0:X2}{1:X2}{2:X2}", longSMSTotal, longSMSIdx, firstChar) + CharacterProcess.BytesToHexString(dataEncoded);
                UD_Len = data.Length + 7;
            }
            else
            {
                ud = string.Format("050003FF{0:X2}{1:X2}", longSMSTotal, longSMSIdx) + CharacterProcess.BytesToHexString(data);
                UD_Len = (ud.Length / 2);
            }
            return UD_Len;
        }

        /// <summary>
        /// Single-message UD with no header. GSM packs all characters and reports their count as
        /// UDL; other codings copy the bytes as hex and report the octet count.
        /// </summary>
        private int PackageUD(byte[] data , ref string ud , string dcs )
        {
            int UD_Len = 0;
            if (dcs.ToUpper() == DCSNameGSM)
	        {
	            byte[] dataU = new byte[data.Length];
                byte[] dataEncoded = new byte[CharacterProcess.GsmEncode7Bit(ref data , ref dataU)];
                CharacterProcess.Memcpy(dataU, ref dataEncoded, dataEncoded.Length);
                ud = CharacterProcess.BytesToHexString(dataEncoded);
                UD_Len = data.Length;
	        }
            else
            {
                ud = CharacterProcess.BytesToHexString(data);
                UD_Len = (ud.Length / 2);
            }
            return UD_Len;
        }

        /// <summary>
        /// Assembles one SMS-SUBMIT. The first octet is 0x01, plus 0x20 for a status report and
        /// 0x40 when a concatenation header is present, so a reported long part gives 0x61. MR and
        /// PID are fixed at 00 and VPF stays 0, so no VP field is written; the DCS octet is 00 for
        /// GSM, 08 for UCS2 and 04 otherwise. TPDU_Len counts the octets after the SCA, while the
        /// returned string starts with the SCA or 00.
        /// </summary>
        private PDUEnCodingResult PackageTPDU(byte[] data, string scaNumber, string daNumber, string _dcs, bool needReport , int longSMSTotal, int longSMSIdx)
        {
            // SCA
            string tpdu_sca = null;
            if (!string.IsNullOrEmpty(scaNumber))
            {
                tpdu_sca = PackageSCA(scaNumber);
            }
            
            string tpdu = "";

            // 包含第一字节、MR、DA、pid、DCS。
            string mr = "00";

            // DA
            string da = PackageDA(daNumber);

            // pid
            string pid = "00";

            // 第一字节, 0[是否长短信][是否状态报告]00001
            byte firstByte = 0x01;
            if (needReport)
            {
                firstByte |= 0x20;
            }
            if (longSMSTotal > 0)
            {
                firstByte |= 0x40;
            }

            // DCS
            byte _dcsHex;
            if (_dcs.ToUpper() == DCSNameGSM)
            {
                _dcsHex = 0x00;
            }
            else if (_dcs.ToUpper() == DCSNameUCS2)
            {
                _dcsHex = 0x08;
            }
            else
            {
                _dcsHex = 0x04;
            }

            // UD
            string ud = "";
            int UD_Len = 0;
            if (longSMSTotal > 0)
            {
                UD_Len = PackageUD(data, ref ud, _dcs, longSMSTotal, longSMSIdx);
            }
            else
            {
                UD_Len = PackageUD(data, ref ud, _dcs);
            }

            tpdu = string.Format("{0:X2}", firstByte) + mr + da + pid + string.Format("{0:X2}", _dcsHex) + string.Format("{0:X2}", UD_Len) + ud;

            return new PDUEnCodingResult(tpdu.Length / 2, (string.IsNullOrEmpty(tpdu_sca) ? "00" : tpdu_sca) + tpdu);
        }
    }

    /// <summary>
    /// TPDU_Len is the octet count of the PDU without its SCA part; TPDU is the full hex string,
    /// starting with the SCA or its 00 placeholder.
    /// </summary>
    public struct PDUEnCodingResult
    {
        public int TPDU_Len;
        public string TPDU;

        public PDUEnCodingResult(int len, string tpdu)
        {
            TPDU_Len = len;
            TPDU = tpdu;
        }
    }
}
