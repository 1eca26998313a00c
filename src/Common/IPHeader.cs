using System;
using System.Runtime.InteropServices;

namespace ZendeRo.Common
{
    /// <summary>
    /// IP包头（含一个选项字），字段按网络字节序存放
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct IPHeader
    {
        /// <summary>
        /// 版本、首部长度和服务类型
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 VerTOS;

        /// <summary>
        /// 总长度
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 TotalLen;

        /// <summary>
        /// 标识
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 ID;

        /// <summary>
        /// 标志和片偏移
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 FlagOffset;

        /// <summary>
        /// 生存时间和协议
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 TTLProtocol;

        /// <summary>
        /// 首部校验和
        /// </summary>
        [MarshalAs(UnmanagedType.U2)]
        public UInt16 Checksum;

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
        /// 选项
        /// </summary>
        [MarshalAs(UnmanagedType.U4)]
        public UInt32 Option;
    }
}
