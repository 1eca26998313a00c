/*
 * Builds SMS command packets in this order: a fixed four-byte header, a type byte, a two-byte
 * length, three Tag-Length-Value records (number, format, body), then a two-byte CRC.
 * PacketSMSCommand calls AddTLVToList once per record and sums the sizes it returns, then writes
 * that total into the length field it had left as zeros.
 */
using System.Collections.Generic;
using ZendeRo.Common;

namespace ZendeRo.ObbeZaCommand
{
    /// <summary>
    /// 短信命令标识类
    /// </summary>
    public static class ObbeZaCommand
    {
        /// <summary>
        /// 固定的短信命令读请求
        /// </summary>
        public const uint ReadHeader = 0xAA55AA55;
        /// <summary>
        /// 固定的短信命令写命令
        /// </summary>
        public const uint WriteHeader = 0x55AA55AA;

        /// <summary>
        /// 将Tag-Length-Value组装添加到List中
        /// </summary>
        /// <returns>组装后字节长度</returns>
        /// <param name="list">存储位置</param>
        /// <param name="tag">标签</param>
        /// <param name="value">对应前面标签的值</param>
        private static int AddTLVToList(ref List<byte> list, Tag tag, byte[] value)
        {
            // Tag and length are each written high byte first, followed by the raw value. The
            // return is 4 plus the value length; a 3-byte phone number, for example, yields 7.
            // Lengths above 65535 keep only their low 16 bits.
            int np = 0;
            list.Add((byte)((uint)tag >> 8 & 0xFF));
            np++;
            list.Add((byte)((uint)tag & 0xFF));
            np++;
            list.Add((byte)((uint)value.Length >> 8 & 0xFF));
            np++;
            list.Add((byte)((uint)value.Length & 0xFF));
            np++;
            foreach (byte b in value)
            {
                list.Add(b);
                np++;
            }

            return np;
        }

        /// <summary>
        /// 组装短信命令
        /// </summary>
        /// <param name="phone">目的电话号超转换后字节</param>
        /// <param name="format">短信内容格式</param>
        /// <param name="smsBody">短信内容转换后的字节数组</param>
        /// <returns>返回组装好的短信命令，为字节数组</returns>
        public static byte[] PacketSMSCommand(byte[] phone, SMSFormat format, byte[] smsBody)
        {
            List<byte> packet = new List<byte>();
            int n = 0;//每次组装的长度
            // These four bytes equal WriteHeader read high byte first.
            packet.Add(0x55);
            packet.Add(0xAA);
            packet.Add(0x55);
            packet.Add(0xAA);
            packet.Add(0x13);//固定值0x13 ，2字节长度值，先预留出来，后面计算
            packet.Add(0);
            packet.Add(0);//长度
            n = n + AddTLVToList(ref packet, Tag.SMSNumber, phone);
            byte[] formatBytes = { (byte)format };
            n = n + AddTLVToList(ref packet, Tag.SMSFormat, formatBytes);
            n = n + AddTLVToList(ref packet, Tag.SMSBody, smsBody);
            // The length counts only the TLV records, not the header or CRC. For example, a 3-byte
            // number, 1-byte format and 2-byte body give 7+5+6=18, stored as 0x00 0x12.
            packet[5] = (byte)((uint)n >> 8 & 0xFF);
            packet[6] = (byte)((uint)n & 0xFF);

            // The CRC covers every byte added so far, header included, and is appended low byte
            // first.
            ulong crc = CRCUtil.CRC(packet.ToArray(), "16", "1021", "FFFF", "FFFF", true, true);

            packet.Add((byte)(crc & 0xFF));
            packet.Add((byte)((crc >> 8) & 0xFF));

            return packet.ToArray();
        }
    }
}
