/*
 * Converts between text, hex strings and byte arrays, and checks hex input. Text goes to hex
 * through a .NET Encoding or, for "gsm", through ASCII bytes that GsmEncode7Bit maps and packs at
 * 7 bits per character. Hex goes back to text through HexStringToBytes and then either a named
 * encoding or GsmDecode7bit, and any whitespace in hex input is removed first. The
 * BytesToHexString overloads format bytes as uppercase two-digit hex. The Memcpy overloads copy
 * bytes with the count clamped to both arrays and return the count used.
 */
using System;
using System.Reflection;
using System.Text;
using System.Text.RegularExpressions;

namespace ZendeRo.Common
{
    /// <summary>
    /// 字符处理类，主要处理输入字符
    /// </summary>
    public static class CharacterProcess
    {
        /// <summary>
        /// debug输出
        /// </summary>
        /// <param name="method"></param>
        /// <param name="log"></param>
        private static void DebugOutput(string method, string log)
        {
        }

        /// <summary>
        /// 判断是否为全数字
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        public static bool IsNumberic(string _string)
        {
            // Null or empty input gives false, and char.IsDigit also accepts Unicode decimal
            // digits such as full-width ones, not only '0' to '9'.
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }

            foreach (char c in _string)
            {
                if (!char.IsDigit(c))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 判断是否为16进制数
        /// </summary>
        /// <param name="_string"></param>
        /// <returns></returns>
        public static bool IsHexNumber(string _string)
        {
            // Only ASCII hex digits pass, so whitespace or a "0x" prefix gives false, as do null
            // and empty input.
            if (string.IsNullOrEmpty(_string))
            {
                return false;
            }
            foreach (char c in _string)
            {
                if (!(c >= '0' && c <= '9'
                   || c >= 'a' && c <= 'f'
                   || c >= 'A' && c <= 'F'))
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// 检测十六进制字符串的合法性
        /// 去除所有空格，“回车”之后是不是everything go well！
        /// </summary>
        /// <param name="hexString"></param>
        /// <returns></returns>
        public static bool CheckHexString(string hexString)
        {            
            //删除所有空格  "\\s分别为制表符，退格，换行，回车，换页
            string hexAfterTrim = Regex.Replace(hexString, @"\s", "");

            DebugOutput(MethodBase.GetCurrentMethod().Name, "hexAfterTrim after remove space:" + hexAfterTrim);

            //检查十六进制字符串是否合法
            foreach (char s in hexAfterTrim.ToCharArray())
            {
                if (!((s >= '0' && s <= '9') || (s >= 'A' && s <= 'F') || (s >= 'a' && s <= 'f')))
                {
                    return false;
                }
            }

            // Digits must come in pairs: "0A 1b" becomes "0A1b" and gives true, while "0A1" gives
            // false. A blank string passes both checks and gives true, and a null argument makes
            // Regex.Replace throw.
            if (hexAfterTrim.Length % 2 != 0 )
            {
                return false;
            }

            return true;
        }

        /// <summary>
        ///  16进制字符串转字节数组
        /// </summary>
        /// <param name="hexString">16进制字符串</param>
        /// <returns>bytes 字节数组</returns>
        public static byte[] HexStringToBytes(string hexString)
        {
            try
            {
                // Null or empty input gives null, and any parse exception is caught below and also
                // gives null, as for "0G".
                if (hexString != null && hexString.Length > 0)
                {
                    //删除所有空格  "\\s分别为制表符，退格，换行，回车，换页
                    string hexAfterTrim = Regex.Replace(hexString, @"\s", "");

                    byte[] returnBytes;
                    // One or two digits, whitespace aside, give one byte, so " A" gives 0x0A.
                    if (hexAfterTrim.Length <= 2)
                    {
                        returnBytes = new byte[1];
                        returnBytes[0] = Convert.ToByte(hexAfterTrim, 16);
                    }
                    else
                    {
                        // An odd digit count above two drops the last digit, so "ABCDE" gives
                        // {0xAB, 0xCD}.
                        returnBytes = new byte[hexAfterTrim.Length / 2];
                        for (int i = 0; i < hexAfterTrim.Length && (i / 2) < returnBytes.Length; i += 2)
                        {
                            string temp = hexAfterTrim.Substring(i, 2);
                            returnBytes[i / 2] = Convert.ToByte(temp, 16);
                        }
                    }
                    return returnBytes;
                }
                else
                {
                    return null;
                }
            }
            catch
            {
                return null;
            }
        }

        /// <summary>
        /// 根据指定编码格式将文本转换为hex字符串
        /// </summary>
        /// <param name="text">源文本</param>
        /// <param name="codingName">指定编码方式（Encoding类中的方法名字）</param>
        /// <returns>hex字符串</returns>
        public static string EncodeTextToHexString(string text, string codingName)
        {
            // Null or empty text gives an empty string, and so does any failed check below.
            if (text == null  || text.Length == 0)
            {
                return "";
            }

            byte[] encodedBytes = null;
            if (codingName == "gsm" || codingName == "GSM")
            {
                char[] letter = text.ToCharArray();
                for (int i = 0; i < letter.Length; ++i)
                {
                    // A single character above 127 empties the whole result rather than being
                    // dropped.
                    if(letter[i] < 0 || letter[i] > 127) //如果输入ASCII字符之外，编码为空
                    {
                        return "";
                    }
                }

                // outBytes can be sized to the character count because packing n septets never
                // needs more than n bytes.
                byte[] asciiBytes = System.Text.Encoding.GetEncoding("ascii").GetBytes(text);
                byte[] outBytes = new byte[asciiBytes.Length];
                // In GSM, "AB" has the septets 0x41 and 0x42, which pack into 0x41 and 0x21, so
                // the method returns "4121".
                int retLen = GsmEncode7Bit(ref asciiBytes, ref outBytes);
                encodedBytes = new byte[retLen];

                for (int i = 0; i < retLen; ++i)
                {
                    encodedBytes[i] = outBytes[i];
                }
            }
            else
            {
                // codingName must not be null here, since ToUpper is called on it, and a name
                // Encoding.GetEncoding does not know makes it throw.
                if(codingName.ToUpper() == "ASCII" && IsContainNoneASCII(text))
                {
                    return "";
                }
                encodedBytes = Encoding.GetEncoding(codingName).GetBytes(text);
            }
            

            StringBuilder builder = new StringBuilder();
            // Bytes are written as uppercase pairs with no separator, so UTF-8 "A" gives "41".
            for (int i = 0; i < encodedBytes.Length; i++)
            {
                builder.AppendFormat("{0:X2}", encodedBytes[i]);
            }

            return builder.ToString();
        }

        /// <summary>
        /// 根据指定编码格式将hex字符串转换为文本
        /// takes ISO-88591(IBM ASCII Ext) utf-8 UTF-16 GB2312 gsm DMT8BIT
        /// </summary>
        /// <param name="hex"></param>
        /// <param name="codeName"></param>
        /// <returns></returns>
        public static string DecodeHexString2Text(string hex, string codeName)
        {
            // A null from HexStringToBytes, which comes from null, empty or bad hex, skips
            // decoding, and the method returns null.
            byte[] bytes = HexStringToBytes(hex);
            string returnStr = null;

            if (bytes != null)
            {
                try
                {
                    ASCIIEncoding ascii = new ASCIIEncoding();
                    byte[] srcBytes = bytes;
                    int byteCnt = 0;
                    // Names are compared uppercased; a name with no case here, or an exception
                    // while decoding, leaves the result null.
                    switch (codeName.ToUpper())
                    {
                        case "ASCII":
                            // ASCIIEncoding turns each byte above 0x7F into '?'.
                            returnStr = ascii.GetString(bytes);
                            break;
                        case "GSM":
                            // The buffer is sized from the hex text length, which is at least
                            // twice the byte count, so it has room for the up to 8 characters that
                            // every 7 bytes unpack into.
                            srcBytes = new byte[hex.Length * 2];
                            byteCnt = GsmDecode7bit(ref bytes, ref srcBytes, bytes.Length);
                            byte[] tmp1 = new byte[byteCnt];
                            Memcpy(srcBytes, ref tmp1, byteCnt);
                            returnStr = ascii.GetString(tmp1);
                            break;
                        case "UTF-8":
                            returnStr = Encoding.GetEncoding("utf-8").GetString(srcBytes);
                            break;
                        // unicodeFFFE is big-endian UTF-16, and a trailing odd byte is dropped so
                        // only whole 2-byte units are decoded; 3 bytes decode as 2.
                        case "UNICODEFFFE":
                            Encoding unicodeffe = Encoding.GetEncoding("unicodeFFFE");
                            byteCnt = (bytes.Length / 2) * 2;
                            srcBytes = new byte[byteCnt];
                            Memcpy(bytes, ref srcBytes, byteCnt);
                            returnStr = unicodeffe.GetString(srcBytes);
                            break;
                        // The .NET name utf-16 means little-endian, and odd trailing bytes are
                        // dropped as above.
                        case "UTF-16":
                            Encoding utf16 = Encoding.GetEncoding("utf-16");
                            byteCnt = (bytes.Length / 2) * 2;
                            srcBytes = new byte[byteCnt];
                            Memcpy(bytes, ref srcBytes, byteCnt);
                            returnStr = utf16.GetString(srcBytes);
                            break;
                        case "UTF-32BE":
                            Encoding utf32be = Encoding.GetEncoding("utf-32BE");
                            // Only whole 4-byte units are kept, so 6 bytes decode as 4.
                            byteCnt = (bytes.Length / 4) * 4;
                            srcBytes = new byte[byteCnt];
                            Memcpy(bytes, ref srcBytes, byteCnt );
                            returnStr = utf32be.GetString(srcBytes);
                            break;
                        case "UTF-32":
                            Encoding utf32 = Encoding.GetEncoding("utf-32");
                            byteCnt = (bytes.Length / 4) * 4;
                            srcBytes = new byte[byteCnt];
                            Memcpy(bytes, ref srcBytes, byteCnt );
                            returnStr = utf32.GetString(srcBytes);
                            break;
                        case "GB2312":
                            // ASCII stays one byte in GB2312, so every byte is decoded.
                            returnStr = Encoding.GetEncoding("gb2312").GetString(bytes);
                            break;
                    }
                }
                catch (Exception ex)
                {
                    DebugOutput(MethodBase.GetCurrentMethod().Name, "触发异常:" + ex.ToString());
                }
            }

            return returnStr;
        }

        /// <summary>
        /// 转换到GSM字符类型
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        public static byte ConvertASCIIToGSM(byte character)
        {
            byte converted = character;
            // Maps '$', '@' and '_' to 0x02, 0x00 and 0x11, and passes every other byte through
            // unchanged.
            switch (converted)
            {
                case 0x24: converted = 0x02; break;
                case 0x40: converted = 0x00; break;
                case 0x5F: converted = 0x11; break;
            }
            return converted;
        }

        /// <summary>
        /// 转换到ASCII字符类型
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        public static byte ConvertGSMToASCII(byte character)
        {
            byte converted = character;
            // Reverses ConvertASCIIToGSM, so raw ASCII bytes 0x02, 0x00 and 0x11 also come back as
            // '$', '@' and '_'.
            switch (converted)
            {
                case 0x02: converted = 0x24; break;
                case 0x00: converted = 0x40; break;
                case 0x11: converted = 0x5F; break;
            }
            return converted;
        }

        /// <summary>
        /// 判断标准ASCII中GSM不支持的字符
        /// </summary>
        /// <param name="character"></param>
        /// <returns></returns>
        public static bool IsGSMUnspportChar(byte character)
        {
            Encoding ascii = Encoding.GetEncoding("ascii");
            // The nine characters [ \ ] ^ ` { | } ~ count as unsupported, and the ASCII encoding
            // is fetched again on every call.
            foreach (byte value in ascii.GetBytes("[\\]^`{|}~"))
            {
                if (value == character)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// ascii tabble转GMS模式
        /// </summary>
        /// <param name="ascii"></param>
        /// <param name="gsm"></param>
        /// <returns></returns>
        public static int GsmEncode7Bit(ref byte[] ascii, ref byte[] gsm)
        {
            // gsm must hold at least ceil(7n/8) bytes for n kept characters, and the return value
            // is the number of bytes written.
            int i, j, tmp;
            int n = 0; //已编码的字符数
            byte SrcPre = 0x00; //用于记录前一个字节的剩余高位 
            int nDestLen;
            int nSrcLen = ascii.Length; //原始数据长度    

            i = 0; j = 0;
            while (i < nSrcLen)
            {
                // Unsupported characters are dropped and do not count towards the packing phase.
                if (IsGSMUnspportChar(ascii[i]))
                {
                    //GSM中不支持其他字符
                    ++i;
                    continue;
                }
                // tmp is the bit phase, the kept character's position within its group of eight.
                tmp = n & 7;
                byte septet = ConvertASCIIToGSM(ascii[i]);

                if (tmp == 0)    //判断是否为8的倍数，8个字符转化为7个字节之后剩下一个字节补充在下一个7字节之后
                {
                    SrcPre = septet;
                }
                else
                {
                    // + works as OR here because SrcPre uses only the low 8-tmp bits, which the
                    // shift leaves clear. At tmp 1 the septet's low bit fills bit 7 and its other
                    // 6 bits wait in SrcPre. At tmp 7 SrcPre becomes 0, so 8 characters fill
                    // exactly 7 bytes.
                    gsm[j] = (byte)((septet << (8 - tmp)) + SrcPre);  //temp + SrcPre 正好合成一个字节
                    SrcPre = (byte)(septet >> tmp);       //存储剩余的字符位
                    ++j;
                }
                ++i;
                ++n;
            }

            tmp = n & 7;
            nDestLen = j;
            // A partial group leaves its remaining bits as one last byte, while a full group of
            // eight leaves none.
            if (tmp != 0)
            {
                gsm[nDestLen] = SrcPre;   //最后一个字符的剩余高位填入数组
                ++nDestLen;
            }

            return nDestLen;
        }

        /// <summary>
        /// gsm转ascii table,返回arscii table长度
        /// </summary>
        /// <param name="gsm"></param>
        /// <param name="ascii"></param> 算好长度的，绝对不会溢出
        /// <param name="nSrcLength"></param>
        /// <returns></returns>
        public static int GsmDecode7bit(ref byte[] gsm, ref byte[] ascii, int nSrcLength)
        {
            // ascii needs room for up to 8 characters per 7 input bytes plus one per leftover
            // byte, and the count written is returned.
            int n = 0;
            int nDest = 0;
            int nphase = 0;
            byte Nrest = 0x00;
            for (n = 0; n < nSrcLength; n++)
            {
                // Each input byte gives one septet: the bits carried from the last byte, plus this
                // byte shifted by the phase, masked to 7 bits and mapped back to ASCII.
                ascii[nDest] = ConvertGSMToASCII((byte)(((gsm[n] << nphase) | Nrest) & 0x7f));
                // Nrest keeps the high bits of this byte that are not used yet, and they become
                // the low bits of the next septet. Decoding {0x41, 0x21} gives 'A' with Nrest 0,
                // then (0x21<<1)&0x7F = 0x42, which is 'B'.
                Nrest = (byte)(gsm[n] >> (7 - nphase));
                ++nDest;
                ++nphase;

                // After 7 input bytes the carry holds a whole 8th septet, so one extra character
                // is emitted. 7 bytes give 8 characters, except when the carry of the last byte is
                // zero: that is the padding after 7 characters, not an '@'.
                if (nphase == 7 && (Nrest != 0 || n < nSrcLength - 1))
                {
                    ascii[nDest] = ConvertGSMToASCII(Nrest);
                    ++nDest;
                    nphase = 0;
                    Nrest = 0x00;
                }
            }
            return nDest;
        }

        /// <summary>
        /// 用于解析PDU的特殊字符
        /// </summary>
        /// <param name="gsm">源字节流</param>
        /// <param name="start">开始位置</param>
        /// <param name="ascii"></param>
        /// <param name="nSrcLength"></param>
        /// <returns></returns>
        public static int GsmDecode7bit(ref byte[] gsm, int start, ref byte[] ascii, int nSrcLength)
        {
            // Reads gsm from index start up to, but not including, index nSrcLength, which is an
            // end position rather than a count. Output starts at ascii[0], and the bit phase
            // restarts at zero at start.
            int n = start;
            int nDest = 0;
            int nphase = 0;
            byte Nrest = 0x00;
            for (; n < nSrcLength; n++)
            {
                ascii[nDest] = ConvertGSMToASCII((byte)(((gsm[n] << nphase) | Nrest) & 0x7f));
                Nrest = (byte)(gsm[n] >> (7 - nphase));
                ++nDest;
                ++nphase;
                if (nphase == 7 && (Nrest != 0 || n < nSrcLength - 1))
                {
                    ascii[nDest] = ConvertGSMToASCII(Nrest);
                    ++nDest;
                    nphase = 0;
                    Nrest = 0x00;
                }
            }
            return nDest;
        }

        /// <summary>
        /// 将字节数组按照指定格式（大写，空格）转换为字符串
        /// </summary>
        /// <param name="bytes"></param>
        /// <returns></returns>
        public static string BytesToHexString(byte[] bytes)
        {
            // Null gives an empty string, and any other array gives uppercase pairs with no
            // separator, so {0x0A, 0xFF} gives "0AFF".
            string returnStr = "";
            if (bytes != null)
            {
                for (int i = 0; i < bytes.Length; i++)
                {
                    returnStr += string.Format("{0:X2}", bytes[i]);
                }
            }
            return returnStr;
        }

        /// <summary>
        /// args.length
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string BytesToHexString(byte[] bytes, int len)
        {
            string returnStr = "";
            // curLen is the smaller of len and the array length; a null array gives an empty
            // string, and a negative len writes nothing.
            int curLen = (bytes == null || bytes.Length >= len) ? len : bytes.Length;
            
            if (bytes != null)
            {
                for (int i = 0; i < curLen; i++)
                {
                    returnStr += string.Format("{0:X2}", bytes[i]);
                }
            }
            return returnStr;
        }

        /// <summary>
        /// args.length
        /// </summary>
        /// <param name="bytes"></param>
        /// <param name="len"></param>
        /// <returns></returns>
        public static string BytesToHexString(byte[] bytes, int len, bool isAddSpace)
        {
            string returnStr = "";
            int curLen = (bytes == null || bytes.Length >= len) ? len : bytes.Length;

            if (bytes != null)
            {
                for (int i = 0; i < curLen; i++)
                {
                    if (isAddSpace)
                    {
                        // Spaces go only between bytes, so {0x0A, 0xFF} gives "0A FF" with no
                        // trailing space.
                        if (i != curLen - 1)
                        {
                            returnStr += string.Format("{0:X2} ", bytes[i]);
                        }
                        else
                        {
                            returnStr += string.Format("{0:X2}", bytes[i]);//最后不加空格
                        }
                    }
                    else
                    {
                        returnStr += string.Format("{0:X2}", bytes[i]);
                    }
                }
            }
            return returnStr;
        }

        public static string BytesToHexString(byte[] bytes, int idx, int len)
        {
            string returnStr = "";

            if (bytes != null)
            {
                // Stops after len bytes or at the end of the array, and a negative or too-large
                // idx gives an empty string.
                for (int i = 0, j = idx; i < len && (j >= 0 && j < bytes.Length); i++, j++)
                {
                    returnStr += string.Format("{0:X2}", bytes[j]);
                }
            }
            return returnStr;
        }


        /// <summary>
        /// 将字符串转换为高级语言使用的字符串数组的形式
        /// </summary>
        /// <param name="hex"></param>
        /// <returns></returns>
        public static string HexStringToArray(string hex)
        {
            string returnStr = "";
            // Whitespace is removed first, and a null argument makes Regex.Replace throw.
            hex = Regex.Replace(hex, @"\s", "");
            if (hex.Length > 2)
            {
                // Each pair becomes "0x" plus its uppercased digits and a ';', including a
                // trailing one, and an odd last digit stands alone, so "a1b" gives "0xA1;0xB;".
                for (int i = 0; i < hex.Length; i = i + 2)
                {
                    returnStr += ("0x" + ((hex.Length - i >= 2) ? hex.Substring(i, 2) : hex.Substring(i)).ToUpper());
                    returnStr += ";";
                }
            }
            else
            {
                // Two digits or fewer get no ';', so "a" gives "0xA" and an empty string gives
                // "0x".
                returnStr = "0x" + hex.ToUpper();
            }
            return returnStr;
        }

        /// <summary>
        /// 判断标准ASCII之外的字符
        /// </summary>
        /// <param name="text"></param>
        /// <returns></returns>
        public static bool IsContainNoneASCII(string text)
        {
            // Empty text gives false, and null text throws when it is enumerated.
            foreach (char letter in text)
            {
                if(letter > 127 || letter < 0)
                {
                    return true;
                }
            }

            return false;
        }

        /// <summary>
        /// 字节数组copy
        /// </summary>
        /// <param name="src">src</param>
        /// <param name="dst">dst</param>
        /// <param name="copyLen">copy len</param>
        public static int Memcpy(byte[] src, ref byte[] dst, int copyLen)
        {
            // The count is clamped to both array lengths and returned, and a negative copyLen
            // copies nothing and is returned as given.
            int len = copyLen > dst.Length ? dst.Length : copyLen;//确定数据长度
            len = len > src.Length ? src.Length : len;
            for (int i = 0; i < len; ++i)
            {
                dst[i] = src[i];
            }
            return len;
        }

        /// <summary>
        /// 字节数组copy
        /// </summary>
        /// <param name="src">src</param>
        /// <param name="srcPos">srcPos</param>
        /// <param name="dst">dst</param>
        /// <param name="copyLen">copy len</param>
        public static int Memcpy(byte[] src, int srcPos, ref byte[] dst, int copyLen)
        {
            if (srcPos < 0)//非法参数校验
            {
                return 0;
            }

            int len = copyLen > dst.Length ? dst.Length : copyLen;//确定数据长度
            // Clamps to the bytes left after srcPos, so copying 4 bytes from srcPos 6 of an 8-byte
            // array copies 2.
            len = len > src.Length - srcPos ? src.Length - srcPos : len;
            for (int i = srcPos, j = 0; i < src.Length && j < len; i++, j++)
            {
                dst[j] = src[i];
            }
            return len;
        }

        /// <summary>
        /// 字节数组copy
        /// </summary>
        /// <param name="src">src</param>
        /// <param name="dst">dst</param>
        /// <param name="dstPos">dstPos</param>
        /// <param name="copyLen">copy len</param>
        public static int Memcpy(byte[] src, ref byte[] dst, int dstPos, int copyLen)
        {
            if (dstPos < 0)//非法参数校验
            {
                return 0;
            }

            // Clamps to the room left after dstPos, so copying 4 bytes into a 6-byte dst at dstPos
            // 4 copies 2.
            int len = copyLen > dst.Length - dstPos ? dst.Length - dstPos : copyLen;//确定数据长度
            len = len > src.Length ? src.Length : len;
            for (int i = 0, j = dstPos; i < src.Length && (j - dstPos) < len; i++, j++)
            {
                dst[j] = src[i];
            }
            return len;
        }

        /// <summary>
        /// 字节数组copy
        /// </summary>
        /// <param name="src">src</param>
        /// <param name="srcPos">srcPos</param>
        /// <param name="dst">dst</param>
        /// <param name="dstPos">dstPos</param>
        /// <param name="copyLen">copy len</param>
        public static int Memcpy(byte[] src, int srcPos, ref byte[] dst, int dstPos, int copyLen)
        {
            if (srcPos < 0 || dstPos < 0)//非法参数校验
            {
                return 0;
            }

            //确定数据长度
            int len = copyLen > dst.Length - dstPos ? dst.Length - dstPos : copyLen;
            // Both clamps apply, so the count is limited by the room after dstPos and by the bytes
            // after srcPos.
            len = len > src.Length - srcPos ? src.Length - srcPos : len;
            for (int i = srcPos, j = dstPos; i < src.Length && (j - dstPos) < len; i++, j++)
            {
                dst[j] = src[i];
            }
            return len;
        }
    }
}
