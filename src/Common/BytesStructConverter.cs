/*
 * Copies bytes into a marshalled struct and back through a temporary unmanaged buffer. This lets
 * the packed header structs be read from, or written to, raw packet bytes. Both directions give
 * null where they cannot convert.
 */
using System;
using System.Runtime.InteropServices;

namespace ZendeRo.Common
{
    /// <summary>
    /// 字节数组与结构体互转
    /// </summary>
    public class BytesStructConverter
    {
        /// <summary>
        /// 字节数组转结构体，字节不足或无法转换时返回null
        /// </summary>
        public object BytesToStruct(byte[] bytes, Type type)
        {
            int size = Marshal.SizeOf(type);
            // Only the first size bytes are read and any extra are ignored. For example, a 30-byte
            // array for IPHeader, which is 24 bytes at Pack 1, reads just the first 24.
            if (bytes == null || size > bytes.Length)
            {
                return null;
            }

            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.Copy(bytes, 0, buffer, size);
                return Marshal.PtrToStructure(buffer, type);
            }
            finally
            {
                // The buffer is freed in finally, so it is released even when PtrToStructure
                // throws.
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// 结构体转字节数组，无法转换时返回null
        /// </summary>
        public byte[] StructToBytes(object structObj)
        {
            if (structObj == null)
            {
                return null;
            }

            int size = Marshal.SizeOf(structObj);
            byte[] bytes = new byte[size];
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                // false because the freshly allocated buffer holds no earlier struct whose
                // references would need freeing.
                Marshal.StructureToPtr(structObj, buffer, false);
                Marshal.Copy(buffer, bytes, 0, size);
                return bytes;
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }
    }
}
