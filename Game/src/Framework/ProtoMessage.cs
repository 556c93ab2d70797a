/*
 * Defines the wire header and struct marshalling used by the framed protobuf client, plus a shared
 * protocol mapper that is created lazily. Headers are packed and unpacked through one 64 KiB
 * unmanaged buffer and one 64 KiB managed buffer held in static fields. Each conversion therefore
 * overwrites the result of the previous one, and an array it returns stays valid only until the
 * next call. A header is 24 bytes: size, operation, type id, request sign and a 64-bit source.
 */
using System.Runtime.InteropServices;
using System;
using System.IO;
using UnityEngine;

namespace Framework
{
    public static class ProtoMapper
    {
        /// <summary>
        /// Created on the first read of Instance and reused by every later read.
        /// </summary>
        static ClientProtocolMapper _instance = null;
        public static ClientProtocolMapper Instance
        {
            get
            {
                if (_instance == null)
                {
                    _instance = new ClientProtocolMapper();
                }

                return _instance;
            }
        }
    }

    public class ProtoMessage
    {
        public const ulong INVALID_ID = ulong.MaxValue;
        /// <summary>
        /// Scratch memory shared by every conversion in this class: the native side for marshalling
        /// and the managed side for the byte copy.
        /// </summary>
        static IntPtr nativeBuff = Marshal.AllocHGlobal(1024*64);
        static byte[] managedBuff = new byte [1024*64];
        
        public ProtoMessage ()
        {
        }
        
        public static int HeadSize { get { return 4 + 4 + 4 + 4 + 8; } }

        public static byte[] StructToBytes(object obj)
        {
            int len = Marshal.SizeOf(obj);
            Marshal.StructureToPtr( obj, nativeBuff, false);

            Marshal.Copy(nativeBuff, managedBuff, 0, len);

            // The returned array is managedBuff itself, 64 KiB long, not a copy. Only its first
            // len bytes belong to obj, which is why Serialize writes just HeadSize bytes of it.
            return managedBuff;
        }
        public static object BytesToStruct(byte[] buf, int startindex, Type type)
        {
            int size = Marshal.SizeOf(type);
            if (buf.Length - startindex < size)
            {
                Debug.Log("BytesToStruct Error: buf length not match structure");
            }

            Marshal.Copy(buf, startindex, nativeBuff, size);
            return Marshal.PtrToStructure(nativeBuff, type);
        }

        public static object BytesToStruct(byte[] buff, Type type) { return BytesToStruct(buff, 0, type); }

        
        [Serializable]
        [StructLayout(LayoutKind.Explicit, Pack = 1, Size = 4 + 4 + 4 + 4 + 8)]
        public struct msgHead
        {
            [FieldOffset(0)]
            public uint size;
            [FieldOffset(4)]
            public uint opration;
            [FieldOffset(8)]
            public uint type;
            [FieldOffset(12)]
            public uint sign;
            [FieldOffset(16)]
            public ulong source;

            /// <summary>
            /// A header for message type id, with the Notice operation and a zero sign and source.
            /// </summary>
            public msgHead(uint id)
            {
                this.size = 20;
                this.type = id;
                this.opration = (uint)Opration.Notice;
                this.sign = 0;
                this.source = 0;
            }

            /// <summary>
            /// A type id of zero marks a header with no message type, as Packet(object) builds.
            /// </summary>
            public bool isValid { get { return type != 0; } }

            public void Serialize(Stream stream)
            {
                byte[] buffer = StructToBytes(this);
                stream.Write(buffer, 0, HeadSize);
            }
            public void Deserialize(Stream stream)
            {
                stream.Read(Framework.ProtoMessage.managedBuff, 0, HeadSize);
                // Reads one 24-byte header from the stream's current position into the shared
                // buffer, then replaces this struct with the decoded value.
                this = (msgHead)BytesToStruct(Framework.ProtoMessage.managedBuff, typeof(msgHead));
            }
        }


        /// <summary>
        /// Values travel in the header's operation field: HeartBeat 0, Notice 1, Req 2, Ack 3.
        /// </summary>
        public enum Opration
        {
            HeartBeat,   
            Notice,        //unacknowledge
            Req,  //asynchronized Request
            Ack,  //asynchronized Report
        }

        public class Packet
        {
            public msgHead head;
            public object message;

            public Packet(msgHead head, object msg)
            {
                this.head = head;
                this.message = msg;
            }
            public Packet(object msg)
            {
                // The header gets type 0 and the Notice operation, so isValid is false until a
                // type is set.
                this.head = new msgHead(0);
                this.message = msg;
            }
            
        }
    }
}
