/*
 * Computes a block check character as the XOR of every byte. For example, 0x01, 0x02 and 0x03 give
 * 0x00. An empty array throws, because data[0] is read first.
 */
namespace ZendeRo.Common
{
    public static class BCCUtil
    {
        /// <summary>
        /// 用于计算字符串的bcc，从而确保要发送的字串是正确的BCC
        /// </summary>
        /// <param name="data"></param>
        public static byte ComputeBCC(byte[] data)
        {
            byte bcc = data[0];
            for (int i = 1; i < data.Length; i++)
            {
                bcc ^= data[i];
            }

            return bcc;
        }

    }
}
