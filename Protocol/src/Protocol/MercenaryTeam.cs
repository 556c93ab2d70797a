/*
 * Protobuf-net contract for a team: a repeated string member list at field 1, integers teamId and
 * type, and a name at field 4.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using ProtoBuf;
namespace Protocol
{
    [ProtoContract]
    public class MercenaryTeam : IExtensible
    {
        /// <summary>
        /// Readonly and exposed get-only, so decoding appends members into this one list.
        /// </summary>
        private readonly List<String> _members = new List<String>();

        [ProtoMember(1)]
        public List<String> members { get { return _members; } }
        [ProtoMember(2)]
        public int teamId { get; set; }
        [ProtoMember(3)]
        public int type { get; set; }
        [ProtoMember(4), DefaultValue("")]
        public String name { get; set; } = "";

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
