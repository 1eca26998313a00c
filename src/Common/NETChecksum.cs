/*
 * Computes the TCP checksum of a whole IPv4 packet given as bytes. ChecksumTCP finds the IP and
 * TCP headers from their length fields and clears the checksum field in a copy of the TCP header.
 * It builds the 12-byte pseudo-header and pads the payload to an even length. summing adds each
 * part as big-endian 16-bit words into one running ones' complement sum, and the result is its
 * complement. Lengths that do not fit give 0.
 */
using System;

namespace ZendeRo.Common
{
    /// <summary>
    /// TCP校验和计算
    /// </summary>
    public static class NETChecksum
    {
        /// <summary>
        /// TCP校验和计算
        /// </summary>
        /// <param name="ipPkt">TCP报文</param>
        /// <returns>checksum</returns>
        public static ushort ChecksumTCP(byte[] ipPkt)
        {
            //一维数组赋值
            //构建TCP校验和PseudoHeader格式
            byte[] pseudoHeader = new byte[12];

            //12位for TCP:
            //IP地址 各32
            //协议号 16  为0006；附录
            //长度 16  为整个TCP报文长度
            //之后40位为TCP报文
            //最外层 为奇数补全一个0

            byte[] tcpPayload;

            // 40 bytes is the smallest IPv4 header plus the smallest TCP header, 20 bytes each.
            if (ipPkt.Length < 40)
            {
                return 0x0000;
            }

            // The low nibble of the first byte counts 32-bit words, so 0x45 gives a 20-byte IP
            // header.
            int ipLen = (ipPkt[0] & 0x0f) * 4;

            byte[] ipHeader = new byte[ipLen];
            CharacterProcess.Memcpy(ipPkt, 0, ref ipHeader, 0, ipLen);

            DebugOutput.WriteLine("IP Header: " + CharacterProcess.BytesToHexString(ipHeader));

            // At least 20 bytes must follow the IP header to hold a minimal TCP header.
            if (ipLen > (ipPkt.Length - 20))
            {
                return 0x000;
            }

            //高4位是包头的长度
            int tcpHeaderLen = ((ipPkt[ipLen + 12] >> 4) & 0x0f) * 4;
            // When that byte is 0x50, tcpHeaderLen is 5 words, or 20 bytes.
            byte[] tcpHeader = new byte[tcpHeaderLen];

            if (tcpHeaderLen > (ipPkt.Length - ipLen))
            {
                return 0x000;
            }

            CharacterProcess.Memcpy(ipPkt, ipLen, ref tcpHeader, 0, tcpHeaderLen);
            // Bytes 16 and 17 of the TCP header hold the checksum itself, which must count as zero
            // while summing.
            tcpHeader[0x10] = 0x00;
            tcpHeader[0x11] = 0x00;

            DebugOutput.WriteLine("TCP Header: " + CharacterProcess.BytesToHexString(tcpHeader));

            // The pseudo-header holds the source and destination addresses from IP header offset
            // 12, a zero byte, protocol 6, and then the TCP length, taken as the array length
            // minus the IP header length.
            CharacterProcess.Memcpy(ipHeader, 0x0c, ref pseudoHeader, 0, 8);
            pseudoHeader[0x08] = 0x00;
            pseudoHeader[0x09] = 0x06;
            pseudoHeader[0x0a] = (byte)(((ipPkt.Length - ipLen) >> 8) & 0xff);
            pseudoHeader[0x0b] = (byte)((ipPkt.Length - ipLen) & 0xff);

            DebugOutput.WriteLine("TCP pseudo: " + CharacterProcess.BytesToHexString(pseudoHeader));

            int tcpPayloadLen = ipPkt.Length - ipLen - tcpHeaderLen;
            // One zero byte is added to an odd payload because summing returns 0 for odd lengths.
            tcpPayload = new byte[tcpPayloadLen + (tcpPayloadLen % 2)];
            CharacterProcess.Memcpy(ipPkt, ipLen + tcpHeaderLen, ref tcpPayload, 0, tcpPayloadLen);

            DebugOutput.WriteLine("TCP payload: " + CharacterProcess.BytesToHexString(tcpPayload));

            uint cksum = 0x0000; //返回结果 int32

            // The order of the three parts does not affect a ones' complement sum, and each call
            // folds its carries and passes the 16-bit sum on.
            cksum = summing(tcpHeader, 0x0000);

            DebugOutput.WriteLine("TCP Header Checksum: 0x" + cksum.ToString("X4"));

            cksum = summing(pseudoHeader, (UInt16)(cksum & 0xffff));
            DebugOutput.WriteLine("TCP pseudo Checksum: 0x" + cksum.ToString("X4"));

            if (tcpPayloadLen > 0)
            {
                cksum = summing(tcpPayload, (UInt16)(cksum & 0xffff));
                DebugOutput.WriteLine("TCP Payload: " + CharacterProcess.BytesToHexString(tcpPayload));
                DebugOutput.WriteLine("TCP tcpPayload Checksum: 0x" + cksum.ToString("X4"));
            }

            // "~" be applied to checksum （对总和求反码）
            return (UInt16)(~(cksum) & 0xffff);
        }

        /// <summary>
        /// checksum计算
        /// </summary>
        /// <param name="data">数据</param>
        /// <param name="prior_cksum">之前的累加和</param>
        /// <returns>checksum</returns>
        public static ushort summing(byte[] data, UInt16 prior_cksum)
        {
            // Odd-length data returns 0, whatever prior_cksum was.
            uint cksum = prior_cksum; // checksum
            uint i = 0x0000;
            if (data.Length % 2 != 0)
            {
                return 0;
            }

            while (i < data.Length)
            {
                // Byte i is the high half of each word and byte i+1 the low half.
                cksum += ((UInt32)data[i + 1] & 0xff);
                cksum += (((UInt32)data[i] << 8) & 0xff00);
                i += 0x02;
            }

            while (cksum > 0xffff)
            {
                // Carries above 16 bits are added back in, so 0x1FFFE folds to 0xFFFF.
                cksum = (cksum >> 16) + (cksum & 0xffff);
            }

            return (UInt16)(cksum & 0xffff);
        }
    }
}
