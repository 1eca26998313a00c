/*
 * Sums all bytes modulo 256 and returns the bitwise complement. For example, 0x10 and 0x20 sum to
 * 0x30, which is returned as 0xCF.
 */
namespace ZendeRo.Common
{
    public static class ChecksumUtil
    {
        public static byte ComputeChecksum(byte[] data)
        {
            byte cks = 0;
            for (int i = 0; i < data.Length; i++)
            {
                cks += data[i];
            }

            return (byte)(~cks);
        } 
    }
}
