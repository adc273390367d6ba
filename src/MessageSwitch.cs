/*
 * Defines fixed byte layouts for device replies and converts between raw byte arrays and these
 * structs by copying through unmanaged memory. Pack = 1 and the ByValArray sizes make each
 * struct's marshalled size equal its byte count. Callers can therefore check reply lengths with
 * Marshal.SizeOf, decode with BytesToStruct and build outgoing data with StructToBytes.
 */
using System;
using System.Runtime.InteropServices;

namespace SamePort
{
    /// <summary>
    /// 设备信息：0xff命令的回复（29字节）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct deviceInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] DeviceName;   //设备名称，尾部补0
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 8)]
        public byte[] model;        //型号
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 5)]
        public byte[] version;      //版本
    }

    /// <summary>
    /// 系统设置（600字节，地址0x0801F400）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct SysInfo
    {
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 16)]
        public byte[] DeviceName;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 4)]
        public byte[] Password;
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 580)]
        public byte[] Reserved;
    }

    /// <summary>
    /// 一条报警记录（10字节）；月为0表示空记录
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AlarmRECORD
    {
        public byte year;      //2000年起
        public byte month;
        public byte day;
        public byte hour;
        public byte minute;
        public byte second;
        public byte alarmType;
        public byte channel;
        /// <summary>
        /// Two bytes in the machine's native byte order, making the record 8 + 2 = 10 bytes.
        /// </summary>
        public ushort value;
    }

    /// <summary>
    /// 报警记录区（1000字节，地址0x0801E800）
    /// </summary>
    [StructLayout(LayoutKind.Sequential, Pack = 1)]
    public struct AlarmRECORDArray
    {
        /// <summary>
        /// 100 records of 10 bytes each make up the 1000-byte area.
        /// </summary>
        [MarshalAs(UnmanagedType.ByValArray, SizeConst = 100)]
        public AlarmRECORD[] records;
    }

    /// <summary>
    /// 字节数组与结构体互换
    /// </summary>
    public class MessageSwitch
    {
        /// <summary>
        /// Copies exactly the struct's size from the start of bytes into a temporary unmanaged
        /// buffer and reads the struct from it. bytes must hold at least that many bytes, and any
        /// extra bytes are ignored. The buffer is freed in finally even if copying throws.
        /// </summary>
        public static T BytesToStruct<T>(byte[] bytes)
        {
            IntPtr buffer = Marshal.AllocHGlobal(Marshal.SizeOf(typeof(T)));
            try
            {
                Marshal.Copy(bytes, 0, buffer, Marshal.SizeOf(typeof(T)));
                return (T)Marshal.PtrToStructure(buffer, typeof(T));
            }
            finally
            {
                Marshal.FreeHGlobal(buffer);
            }
        }

        /// <summary>
        /// The reverse of BytesToStruct, sized from the boxed struct's marshalled layout, for
        /// example 600 for SysInfo. Every array field must have exactly its SizeConst length, or
        /// StructureToPtr throws.
        /// </summary>
        public static byte[] StructToBytes(object structure)
        {
            int size = Marshal.SizeOf(structure);
            byte[] bytes = new byte[size];
            IntPtr buffer = Marshal.AllocHGlobal(size);
            try
            {
                Marshal.StructureToPtr(structure, buffer, false);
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
