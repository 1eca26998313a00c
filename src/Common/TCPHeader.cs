using System;
using System.Runtime.InteropServices;

namespace ZendeRo.Common
{
    /// <summary>
    /// TCP包头（含一个选项字），字段按网络字节序存放
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct TCPHeader
    {
        /// <summary>
        /// 源端口
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 SrcPort;

        /// <summary>
        /// 目的端口
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 DstPort;

        /// <summary>
        /// 序号
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Sequence;

        /// <summary>
        /// 确认序号
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 ConfirmSenquence;

        /// <summary>
        /// 首部长度和标志
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 FlagAndLen;

        /// <summary>
        /// 窗口大小
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 WindowSize;

        /// <summary>
        /// 校验和
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 Checksum;

        /// <summary>
        /// 紧急指针
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 UrgentPtr;

        /// <summary>
        /// 选项
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Option;
    }
}
