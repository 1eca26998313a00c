namespace ZendeRo.Common
{
    /// <summary>
    /// debug输出工具
    /// </summary>
    public class DebugOutput
    {
        /// <summary>
        /// 输出debug
        /// </summary>
        /// <param name="log">log</param>
        public static void WriteLine(string log)
        {
        }

        /// <summary>
        /// 输出二进制
        /// </summary>
        /// <param name="bytes">bytes</param>
        public static void WriteBytes(byte[] bytes)
        {
        }
    }
}
