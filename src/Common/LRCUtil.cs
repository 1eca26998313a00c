/*
 * Computes an LRC byte, the two's complement of the byte sum modulo 256.
 */
namespace ZendeRo.Common
{
    /// <summary>
    /// LRC校验实现
    /// </summary>
    public static class LRCUtil
    {
        /// <summary>
        /// LRC计算
        /// </summary>
        /// <param name="data">数据</param>
        /// <returns>LRC校验</returns>
        public static byte ComputeLRC(byte[] data)
        {
            int sum = 0;
            foreach (byte b in data)
            {
                sum += b;
            }

            int remain = sum % 256;
            // {0x01, 0x02} sums to 3 and gives 0xFD; a remainder of 0, as for empty data, gives
            // 0x100, which the cast turns into 0.
            sum = 0x100 - remain;
            return (byte)sum;
        }
    }
}
