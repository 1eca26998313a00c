using System;
using System.Runtime.InteropServices;

namespace ZendeRo.Common
{
    /// <summary>
    /// ICMP包头
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct ICMPHeader
    {
        /// <summary>
        /// 类型
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte Type;

        /// <summary>
        /// 代码
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public byte Code;

        /// <summary>
        /// 校验和
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 Checksum;
    }
}
