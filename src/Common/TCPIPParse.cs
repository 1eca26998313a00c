/*
 * Turns a raw IPv4 packet into a readable multi-line report. ParseTCPIP maps the leading bytes
 * onto an IPHeader struct, recomputes the header checksum, checks the version and prints the
 * fields. When the protocol number is 6, it passes the bytes after the IP header to _ParseTCP.
 * _ParseTCP maps those bytes onto a TCPHeader, recomputes the checksum over a pseudo header, the
 * header and the payload, and appends its own section. Multi-byte fields are read as stored and
 * byte-swapped by _ntohs or _ntohl before display, and both checksums come from _Checksum.
 */
namespace ZendeRo.Common
{
    using System;
    using System.Net;
    using System.Security.Policy;

    /// <summary>
    /// parese tcpip data from downloading data
    /// 创建TCP 20字节头，IP 20字节头，同时被计算校验和
    /// </summary>
    public static class TCPIPParse
    {
        /// <summary>
        /// Swaps the two bytes whatever the machine's byte order, so 0x1234 becomes 0x3412.
        /// Applying it twice restores the value.
        /// </summary>
        private static ushort _ntohs(ushort n)
        {
            byte[] byts = BitConverter.GetBytes(n);
            Array.Reverse(byts);
            return BitConverter.ToUInt16(byts, 0);
        }

        /// <summary>
        /// Reverses all four bytes, so 0x12345678 becomes 0x78563412.
        /// </summary>
        private static uint _ntohl(uint n)
        {  //高低字节交换  
            byte[] byts = BitConverter.GetBytes(n);
            Array.Reverse(byts);
            return BitConverter.ToUInt32(byts, 0);
        }
        
        //奇数长度的数据末尾补一个0字节.
        private static ushort _Checksum(byte[] data)
        {
            // Internet checksum: the ones' complement of the sum of big-endian 16-bit words.
            // Example: words 0x4500 and 0x0073 sum to 0x4573, giving 0xBA8C.
            uint cksum = 0;
            uint idx = 0;

            // For an odd length, the last byte goes into the high half of a word, which equals
            // padding with a zero byte. The loop below stops before that byte because idx + 1
            // would reach the length.
            if (data.Length % 2 != 0)
                cksum = (uint)data[data.Length - 1] << 8;

            for (; idx + 1 < data.Length; idx += 2)
            {
                cksum += ((uint)(data[idx]) << 8 & 0xff00) | (uint)(data[idx + 1] & 0xff);
            }

            // Folds carries back into the low 16 bits until none remain: 0x1FFFE becomes 0xFFFE +
            // 0x1 = 0xFFFF. An empty array sums to 0 and returns 0xFFFF.
            while ((cksum >> 16) > 0)
                cksum = (cksum & 0xffff) + (cksum >> 16);

            return (ushort)(~cksum);
        }

        private static string _ParseICMP(byte[] data)
        {
            string strOut = "解析ICMP失败";
            ICMPHeader icmpHeader = new ICMPHeader();
            icmpHeader.Type = 0;
            icmpHeader.Code = 0;
            icmpHeader.Checksum = 0;
            return strOut;
        }

        /// <summary>
        /// Takes the bytes that follow the IP header, together with the parsed IPHeader, whose
        /// addresses feed the checksum pseudo header. Returns the TCP section of the report or a
        /// failure text.
        /// </summary>
        private static string _ParseTCP(byte[] data,IPHeader ipHeader)
        {
            ushort checksum = 0;
            ushort cksum = 0;
            ushort flagLen = 0;
            uint u32 = 0;

            string strOut = "解析TCP失败";

            byte[] bufData = null;
            byte[] bufCks = null;
            int tcpLen = 0;
            TCPPseudoHeader ckSumHeader = new TCPPseudoHeader();
            ckSumHeader.SrcAddr = ipHeader.SrcAddr;
            ckSumHeader.DstAddr = ipHeader.DstAddr;
            ckSumHeader.Zero = (char)0;
            ckSumHeader.Protocol = (char)0x6;
            // The pseudo header length covers the whole segment, header plus payload, swapped to
            // network order. The protocol byte is fixed at 6.
            ckSumHeader.TCPLen = _ntohs((ushort)(data.Length));
            int iLen = 0;
            TCPHeader tcpHeader = new TCPHeader();
            tcpHeader.SrcPort = 0;
            DebugOutput.WriteBytes(data);

            BytesStructConverter converter = new BytesStructConverter();

            // Segments shorter than the 20-byte minimum TCP header are rejected.
            if ((null == data) || (20 > data.Length))
            {
                return strOut;
            }

            if (data.Length < 24) //exten len to copy
            {
                // Short segments are copied into a zero-filled 24-byte buffer, so the struct
                // conversion always has at least 24 bytes to read.
                bufData = new byte[24];
            }
            else
            {
                bufData = new byte[data.Length];
            }
            Array.Copy(data, bufData, data.Length);
            tcpHeader = (TCPHeader)converter.BytesToStruct(bufData, tcpHeader.GetType());

            // A source port of zero ends parsing with the failure text.
            if (0 == tcpHeader.SrcPort)
            {
                return strOut;
            }

            DebugOutput.WriteLine(string.Format("\r\nSrcPort:{0:x}\r\nDstPort:{1:X}\r\nSequence:{2:X}\r\nConfirmSenquence{3:X}\r\nHeaderlen&Flag:{4:X}\r\nWindowSize:{5:X}\r\nChecksum:{6:X}\r\nUrgentPtr:{7:X}\r\nOption:{8:X}\r\n",
                tcpHeader.SrcPort, tcpHeader.DstPort, tcpHeader.Sequence, tcpHeader.ConfirmSenquence, tcpHeader.FlagAndLen, tcpHeader.WindowSize, tcpHeader.Checksum, tcpHeader.UrgentPtr, tcpHeader.Option));
            // The data offset is the top four bits of the swapped field, counted in 4-byte words.
            // If FlagAndLen holds 0x1850, _ntohs gives 0x5018, so the header is 5 × 4 = 20 bytes
            // and the low bits 0x18 are the PSH and ACK flags.
            flagLen = _ntohs(tcpHeader.FlagAndLen);
            tcpLen = ((flagLen >> 12) & 0x0f) * 4; //obtain the TCP package length
            // Headers with more than one 4-byte option word, or longer than the segment itself,
            // are rejected.
            if (tcpLen > 24 || tcpLen > data.Length) //4 * 6 = 24 bytes
            {
                return strOut + "(TCP 包头长度错误)";
            }

            //cksum tcp & converting endian
            bufData = converter.StructToBytes(ckSumHeader);
            if(null == bufData)
            {
                return strOut;
            }
            // The checksum buffer holds the serialized pseudo header followed by a copy of the
            // segment, so its length is the pseudo header size plus the segment length.
            iLen = bufData.Length;
            bufCks = new byte[data.Length + iLen];
            Array.Copy(bufData, bufCks, iLen);

            // The received checksum is saved and the field is zeroed before serializing, because
            // the sum must be computed with that field set to zero.
            cksum = tcpHeader.Checksum;
            tcpHeader.Checksum = 0;
            bufData = converter.StructToBytes(tcpHeader);
            if (null == bufData)
            {
                return strOut;
            }

            // The first tcpLen bytes come from the re-serialized header with its zeroed checksum.
            // The rest is copied from the original segment after the header.
            Array.Copy(bufData, 0, bufCks, iLen, tcpLen);
            Array.Copy(data, tcpLen , bufCks, iLen+tcpLen, data.Length- tcpLen);
            DebugOutput.WriteBytes(bufCks);
            
            checksum = _Checksum(bufCks);

            strOut = "\r\nTCP:\r\n";
            // From here on, flagLen holds each swapped 16-bit field in turn, and u32 each 32-bit
            // one.
            flagLen = _ntohs(tcpHeader.SrcPort);
            strOut += String.Format("\t\b" + "源端口： {0:d}\r\n", flagLen);
            flagLen = _ntohs(tcpHeader.DstPort);
            strOut += String.Format("\t\b" + "目的端口： {0:d}\r\n", flagLen);
            u32 = _ntohl(tcpHeader.Sequence);
            strOut += String.Format("\t\b" + "序号： 0x{0:X8}\r\n", u32);
            u32 = _ntohl(tcpHeader.ConfirmSenquence);
            strOut += String.Format("\t\b" + "确认序号： 0x{0:X8}\r\n", u32);
            flagLen = _ntohs(tcpHeader.FlagAndLen);
            strOut += String.Format("\t\b" + "首部长度： {0:d} 字\r\n", (flagLen >> 12) & 0xf);
            // Bits 0 to 5 of the swapped field stand for FIN, SYN, RST, PSH, ACK and URG, and each
            // set bit adds its name.
            strOut = strOut + "\t\b" + "标志： " + ((1 == ((flagLen) & 1)) ? "FIN=1; " : "")
                                             + ((1 == ((flagLen >> 1) & 1)) ? "SYN=1; " : "")
                                             + ((1 == ((flagLen >> 2) & 1)) ? "RST=1; " : "")
                                             + ((1 == ((flagLen >> 3) & 1)) ? "PSH=1; " : "")
                                             + ((1 == ((flagLen >> 4) & 1)) ? "ACK=1; " : "")
                                             + ((1 == ((flagLen >> 5) & 1)) ? "URG=1; " : "") + "\r\n";
            flagLen = _ntohs(tcpHeader.WindowSize);
            strOut += String.Format("\t\b" + "窗口大小： {0:d}\r\n", flagLen);
            flagLen = _ntohs(cksum);
            // The stored checksum is swapped before it is compared with the computed one. On a
            // mismatch both are printed, the stored value first.
            if (flagLen != checksum)
                strOut += String.Format("\t\b" + "校验和错误： 0x{0:X4}(0x{1:X4})\r\n", flagLen, checksum);
            else
                strOut += String.Format("\t\b" + "校验和： 0x{0:X4}\r\n", flagLen);
            flagLen = _ntohs(tcpHeader.UrgentPtr);
            strOut += String.Format("\t\b" + "紧急指针： 0x{0:X4}\r\n", flagLen);

            // The option is printed as one 32-bit value, and only when the header is longer than
            // 20 bytes.
            if (tcpLen > 20)
            {
                u32 = _ntohl(tcpHeader.Option);
                strOut += String.Format("\t\b" + "选项： 0x{0:X8}\r\n", u32);
            }
            // Any bytes after the header are appended as hex by CharacterProcess.BytesToHexString,
            // starting at offset tcpLen.
            if (data.Length > tcpLen)
            {
                strOut += string.Format("\t\b" + "{0:d}字节数据：\r\n", data.Length - tcpLen);
                strOut = strOut + CharacterProcess.BytesToHexString(data, tcpLen, data.Length - tcpLen);
            }
            return strOut;
        }

        /// <summary>
        /// Expects a packet that starts at the IP header and is at least 40 bytes long, so that a
        /// minimal IP header and a minimal TCP header both fit.
        /// </summary>
        public static string ParseTCPIP(byte[] data)
        {
            string strOut = "解析IP失败";
            byte[] bufOrg = null;
            byte[] bufIp = null;
            ushort checksum = 0;
            ushort cksum = 0;
            ushort protocol = 0;
            uint u32 = 0;
            BytesStructConverter converter = new BytesStructConverter();
            IPHeader ipHeader = new IPHeader();
            ipHeader.VerTOS = 0;
            
            if ((null == data) || (40 > data.Length)) //IP 20 bytes , tcp 20bytes
            {
                return strOut;
            }

            ipHeader = (IPHeader)converter.BytesToStruct(data, ipHeader.GetType());
            DebugOutput.WriteLine(string.Format("\r\nVerTos:{0:x}\r\nTotalLen:{1:X}\r\nID:{2:X}\r\nFlagOffset:{3:X}\r\nTTLProtocol{4:X}\r\nChecksum:{5:X}\r\nSrcAddr:{6:X}\r\nDstAddr:{7:X}\r\nOption:{8:X}\r\n",
                ipHeader.VerTOS, ipHeader.TotalLen, ipHeader.ID, ipHeader.FlagOffset,ipHeader.TTLProtocol,ipHeader.Checksum,ipHeader.SrcAddr,ipHeader.DstAddr, ipHeader.Option));
            // A zero first field ends parsing with the plain failure text.
            if (0 == ipHeader.VerTOS)
            {
                return strOut;
            }

            // The header length comes from the low nibble of the unswapped VerTOS. If it holds
            // 0x0045, the length is 5 × 4 = 20 bytes, and after _ntohs (0x4500) the version nibble
            // is 4. Lengths over 24 bytes are rejected.
            int iHeader = (ipHeader.VerTOS & 0xf) * 4;
            if (iHeader > 24) //IP BYTES : 4*6
            {
                return strOut + "(IP包头长度错误)";
            }
            // The checksum is computed over the first iHeader bytes of the re-serialized header
            // with the checksum field zeroed. The result is compared below with the saved stored
            // value.
            cksum = ipHeader.Checksum;

            ipHeader.Checksum = 0;
            bufOrg = converter.StructToBytes(ipHeader);
            if(null == bufOrg)
            {
                return strOut;
            }
            DebugOutput.WriteBytes(bufOrg);
            bufIp = new byte[iHeader];
            Array.Copy(bufOrg, bufIp, iHeader);
            checksum = _Checksum(bufIp);

            //converting endian 
            u32 = _ntohs(ipHeader.VerTOS);
            
            // Only version 4 is parsed. This check runs after the checksum is computed, and any
            // other version returns the plain failure text.
            if ((((u32 >> 12) & 0x0f) != 4))
            {
                return strOut;
            }
            
            strOut = "IP:\r\n";
            // The version is the top nibble of the swapped value, the header length in words is
            // the next nibble, and the service type is the low byte.
            strOut += String.Format("\t\b" + "协议版本： IPV{0:d}\r\n\t\b" + "首部长度： {1:d} 字\r\n\t\b" + "服务类型： {2:d}\r\n", (u32 >> 12) & 0x0f, (u32 >> 8) & 0x0f, u32 & 0xff);
            u32 = _ntohs(ipHeader.TotalLen);
            strOut += String.Format("\t\b" + "总长度： {0:d} 字节\r\n", u32);
            u32 = _ntohs(ipHeader.ID);
            strOut += String.Format("\t\b" + "标识： 0x{0:X4} \r\n", u32);
            u32 = _ntohs(ipHeader.FlagOffset);
            // The flag bits are the value shifted right by 13, and the fragment offset is the low
            // 13 bits. For 0x4000 the flags are 2 and the offset is 0.
            strOut += String.Format("\t\b" + "偏移标志： {0:d} \r\n\t\b" + "片偏移： {1:d}\r\n", (u32 >> 13) & 0x0f, u32 & 0x1fff);
            u32 = _ntohs(ipHeader.TTLProtocol);
            // TTL is the high byte and the protocol number the low byte. The protocol number is
            // kept to choose the transport parser below.
            strOut += String.Format("\t\b" + "生存时间： {0:d} \r\n\t\b" + "协议： {1:d}\r\n", (u32 >> 8) & 0xff, u32 & 0xff);
            protocol = (ushort)(u32 & 0xff);

            u32 = _ntohs(cksum);
            if (u32 != checksum)
                strOut += String.Format("\t\b" + "首部校验和错误： 0x{0:X4}(0x{1:X4})\r\n", u32, checksum);
            else
                strOut += String.Format("\t\b" + "首部校验和： 0x{0:X4}\r\n", checksum);

            // The hex form uses the swapped value, while the dotted form passes the raw stored
            // value to IPAddress.
            u32 = _ntohl(ipHeader.SrcAddr);
            IPAddress ip = new IPAddress(ipHeader.SrcAddr);
            strOut = strOut + String.Format("\t\b" + "源地址： 0x{0:x8}", u32) 
                            + "(" + ip.ToString() + ")\r\n";
            u32 = _ntohl(ipHeader.DstAddr);
            ip = new IPAddress(ipHeader.DstAddr);
            strOut = strOut + String.Format("\t\b" + "目的地址： 0x{0:x8}", u32)
                            + "(" + ip.ToString() + ")\r\n";

            // Options are shown only for headers over 20 bytes, as a single 32-bit value.
            if (iHeader > 20) //IPHEADER LEN 
            {
                u32 = _ntohl(ipHeader.Option);
                strOut = strOut + "\t\b" + "选项： " + u32.ToString("X8") + "\r\n";
            }

            //将数据发送到传输层
            bufIp = new byte[data.Length - iHeader];
            // Everything after the IP header is passed on as the segment. TotalLen is not used to
            // limit it.
            Array.Copy(data, iHeader, bufIp, 0, data.Length - iHeader);

            //根据协议号发送到传输层解析
            if (6 == protocol)
            {
                strOut = strOut + "\r\n" + _ParseTCP(bufIp, ipHeader);
            }
            return strOut;

        }
    }
}
