/*
 * Protobuf-net contracts for a role-list request, which has no fields, and its reply, which holds
 * a repeated RoleSummary list at field 1. Each nested Type enum holds the message id: 8225 for the
 * request, 8226 for the reply.
 */
using System;
using global::System.Collections.Generic;
using ProtoBuf;
namespace Protocol
{
    [ProtoContract]
    public class GetUserRoleList_Ack : IExtensible
    {
        /// <summary>
        /// Get-only, so protobuf-net adds decoded entries into this list.
        /// </summary>
        private readonly List<RoleSummary> _roleList = new List<RoleSummary>();

        [ProtoMember(1)]
        public List<RoleSummary> roleList { get { return _roleList; } }

        public enum Type
        {
            TYPE = 8226
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }

    [ProtoContract]
    public class GetUserRoleList_Req : IExtensible
    {
        public enum Type
        {
            TYPE = 8225
        }

        private IExtension extensionObject;
        IExtension IExtensible.GetExtensionObject(bool createIfMissing)
        {
            return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
        }
    }
}
