/*
 * Computes CRCs of any width up to 64 bits in the usual parameter model: width, polynomial,
 * initial value, final XOR and input/output reflection, all given as strings. Hex strings are
 * parsed into 8-byte big-endian registers, so bit k lives in byte 7-(k>>3) under mask 1<<(k&7),
 * and Reflect and CRC index bits the same way. CRC shifts each data bit through such a register
 * and masks it to the width. It then reflects the register if asked, XORs in the final value and
 * packs the 8 bytes into a ulong.
 */
using System;
using System.Collections.Generic;

namespace ZendeRo.Common
{
    /// <summary>
    /// CRC校验工具类
    /// </summary>
    public static class CRCUtil
    {
        /// <summary>
        /// 倒置字节
        /// </summary>
        /// <param name="data"></param>
        /// <returns></returns>
        public static byte InvertUint8(byte data)
        {
            byte temp = 0x00;
            // Moves bit i to bit 7-i, so 0x01 becomes 0x80 and 0x03 becomes 0xC0.
            for (int i = 0; i < 8; ++i)
            {
                if ((data & (0x01 << i)) != 0)
                {
                    temp |= (byte)(0x01 << (7 - i));
                }
            }
            return temp;
        }

        /// <summary>
        /// Returns the bit length of the hex value, that is 64 minus its leading zero bits. For
        /// example, "1021" leaves 51 leading zeros in the 8-byte buffer and gives 13, and an
        /// all-zero value gives 0.
        /// </summary>
        public static int CalculatPloyWidth(string ploy)
        {
            int width = 0x00;//多项式的宽度
            byte[] tmpPloy = new byte[8];

            for (int i = 0; i < ploy.Length; i++)
            {
                // Convert.ToByte with base 16 throws FormatException on a non-hex character.
                byte v = Convert.ToByte(ploy.Substring(i, 1), 16);
                v &= 0x0F;
                // Shifts the 8-byte buffer left by one hex digit and appends v as the low nibble,
                // so digits before the last 16 fall off the top.
                for (int j = 0; j < tmpPloy.Length - 1; j++)
                {
                    tmpPloy[j] = (byte)(((tmpPloy[j] << 4) | (tmpPloy[j + 1] >> 4)) & 0xFF);
                }
                tmpPloy[7] = (byte)(((tmpPloy[7] << 4) | v) & 0xFF);
            }

            width = 64;

            for (int i = 0; i < tmpPloy.Length; i++)
            {
                byte msk = 0x80;
                // Counts down once per leading zero bit, and the check after this loop ends the
                // scan at the first byte holding a set bit.
                for (; msk > 0; msk >>= 1)
                {
                    if ((tmpPloy[i] & msk) != 0)
                    {
                        break;
                    }
                    width--;
                }
                if ((tmpPloy[i] & msk) != 0)
                {
                    break;
                }
            }

            return width;
        }

        /// <summary>
        /// hex string -> array
        /// </summary>
        /// <param name="input"></param>
        /// <returns></returns>
        private static byte[] HexStringToBytes(string input)
        {
            // Uses the same digit-by-digit parse, so "1021" gives 00 00 00 00 00 00 10 21 and only
            // the last 16 digits are kept.
            byte[] output = new byte[8];

            for (int i = 0; i < input.Length; i++)
            {
                byte v = Convert.ToByte(input.Substring(i, 1), 16);
                v &= 0x0F;
                for (int j = 0; j < output.Length - 1; j++)
                {
                    output[j] = (byte)(((output[j] << 4) | (output[j + 1] >> 4)) & 0xFF);
                }
                output[7] = (byte)(((output[7] << 4) | v) & 0xFF);
            }

            return output;
        }

        /// <summary>
        /// 字节镜像
        /// </summary>
        /// <param name="crc"></param>
        /// <param name="bitnum"></param>
        /// <param name="startLSB"></param>
        private static void Reflect(ref byte[] crc, int bitnum, int startLSB)
        {
            byte temp, pos;

            // Swaps bit i+startLSB with bit bitnum-1-i, moving inward until the two meet; with
            // bitnum 16 and startLSB 0, bits 0 and 15 are exchanged, then 1 and 14, and so on.
            for (byte i = 0; i + startLSB < (bitnum - 1) - i; ++i)
            {
                byte hi = (byte)(7 - ((i + startLSB) >> 3));
                byte lo = (byte)(1 << ((i + startLSB) & 0x07));

                temp = (byte)(7 - ((bitnum - 1 - i) >> 3));
                pos = (byte)(1 << ((bitnum - 1 - i) & 0x07));

                // The low bit is saved before it is overwritten, so it can be written into the
                // high position afterwards.
                byte tval = (byte)(crc[hi] & lo);

                if ((crc[temp] & pos) > 0)
                {
                    crc[hi] |= lo;
                }
                else
                {
                    crc[hi] &= (byte)(0xFF - lo);
                }

                if (tval > 0)
                {
                    crc[temp] |= pos;
                }
                else
                {
                    crc[temp] &= (byte)(0xFF - pos);
                }

            }
        }

        /// <summary>
        /// CRC计算
        /// </summary>
        /// <param name="data"></param>
        /// <param name="width"></param>
        /// <param name="ploy"></param>
        /// <param name="init"></param>
        /// <param name="xor"></param>
        /// <param name="refIn"></param>
        /// <param name="refOut"></param>
        public static ulong CRC(byte[] data, string width, string ploy, string init, string xor, bool refIn, bool refOut)
        {
            byte[] p = HexStringToBytes(ploy);//多项式
            byte[] i = HexStringToBytes(init);//初始化值
            byte[] x = HexStringToBytes(xor);//异或结果

            //数据进行处理
            byte[] crc = new byte[i.Length + 1];
            // msk keeps only the low widthInt bits of the register; width 12 gives msk[7]=0xFF,
            // msk[6]=0x0F and zero for bytes 0 to 5.
            byte[] msk = new byte[8];

            // The ninth byte stays zero so that the shift below can read crc[l+1] when l is 7.
            crc[i.Length] = 0;//高位
            i.CopyTo(crc, 0);//低位

            // The width is a decimal string, and Convert.ToInt32 throws on anything else.
            int widthInt = Convert.ToInt32(width);

            int tmpWidth = widthInt;

            for (int j = 7; j >= 0; j--)
            {
                if (tmpWidth >= 8)
                {
                    msk[j] = 0xFF;
                }
                else
                {
                    msk[j] = (byte)((1 << tmpWidth) - 1);
                }
                tmpWidth -= 8;
                if (tmpWidth < 0)
                {
                    tmpWidth = 0;
                }
            }

            //算法部分AP模型
            for (int j = 0; j < data.Length; ++j)
            {
                byte b = refIn ? InvertUint8(data[j]) : data[j];
                for (int k = 0; k < 8; ++k)
                {
                    byte accum = 0;
                    // accum is the register's top bit, bit widthInt-1, XORed below with the next
                    // data bit taken from the most significant end.
                    if ((crc[7 - ((widthInt - 1) >> 3)] & (1 << ((widthInt - 1) & 0x07))) > 0)
                    {
                        accum = 1;
                    }
                    if ((b & 0x80) > 0)
                    {
                        accum ^= 1;
                    }
                    b <<= 1;
                    // Bytes are handled from most to least significant, so crc[l+1] is still
                    // unshifted when byte l borrows its top bit; running this loop backwards would
                    // carry in the wrong bit.
                    for (int l = 0; l < 8; ++l)
                    {
                        // Traced example: with width 8, poly "07", init "00" and data {0x01}, the
                        // first seven bits leave the register at 0, and the eighth bit sets accum
                        // so the XOR leaves 0x07, which is the result.
                        crc[l] = (byte)((crc[l] << 1 | crc[l + 1] >> 7) & msk[l]);
                        if (accum > 0)
                        {
                            crc[l] ^= p[l];
                        }
                    }
                }
            }

            // Output reflection runs on the masked register and touches only its low widthInt
            // bits.
            if (refOut)
            {
                Reflect(ref crc, widthInt, 0);
            }
            for (int l = 0; l < 8; ++l)
            {
                crc[l] ^= x[l];
            }

            ulong result = 0x0;

            //取出最终结果来
            for (int l = 0; l < 7; ++l)
            {
                // Packs crc[0] to crc[7] big-endian: each of the first seven bytes is ORed in and
                // shifted up 8 bits, then crc[7] fills the lowest byte.
                result |= crc[l];
                result <<= 8;
            }
            result |= ((ulong)crc[7] & 0xFF);

            //返回结果一定要按照长度的方式进行返回，返回ulong会被自动截段
            return result;
        }
    }
}
