using System;
using System.Runtime.InteropServices;

namespace ZendeRo.Common
{
    /// <summary>
    /// 计算TCP校验和用的伪首部
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCPPseudoHeader
    {
        /// <summary>
        /// 源地址
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 SrcAddr;

        /// <summary>
        /// 目的地址
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 DstAddr;

        /// <summary>
        /// 保留，为0
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public char Zero;

        /// <summary>
        /// 协议
        /// </summary>
        [MarshalAs(UnmanagedType.U1)]
        public char Protocol;

        /// <summary>
        /// TCP长度
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 TCPLen;
    }
}
