/*
 * Protobuf-net contract: a string id at field 1, and integers itemid, type and stack at fields 2
 * to 4.
 */
using System;
using System.ComponentModel;
using ProtoBuf;
namespace Protocol
{
    [ProtoContract]
    public class Item : IExtensible
    {
        /// <summary>
        /// An empty id equals the declared default, so it is not written; when absent, it stays "".
        /// </summary>
        [ProtoMember(1), DefaultValue("")]
        public String id { get; set; } = "";
        [ProtoMember(2)]
        public int itemid { get; set; }
        [ProtoMember(3)]
        public int type { get; set; }
        [ProtoMember(4)]
        public int stack { get; set; }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
