/*
 * protobuf-net contract classes for the framework layer: a server-report request and ack, the
 * router's server list, and user enter and exit notices. Each class keeps its unknown fields in a
 * lazily created extension object and marks its members with ProtoMember tags, and each top-level
 * message carries its message id as the single value of a nested Type enum, ranging from 256 to
 * 260. Optional scalars use DefaultValue attributes that match their field initializers, so
 * protobuf-net leaves any value equal to its default off the wire, while required members are
 * always written. Integer members use TwosComplement, which is the plain varint encoding and not
 * zigzag.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
// Framework messages: the router and server-report messages that wrap every game session.
namespace FrameworkProtocol
{

    /// <summary>
    /// The list of servers the router announces, one ServerEntry per server.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ArchNotice")]
    public class ArchNotice : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Holds fields this contract does not know about. It stays null until GetExtensionObject
        /// is called with createIfMissing set.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// The list is readonly and has no setter, so it is never null; protobuf-net fills it by
        /// adding entries. An empty list writes nothing.
        /// </summary>
        private readonly global::System.Collections.Generic.List<ServerEntry> _list = new global::System.Collections.Generic.List<ServerEntry>();
        [global::ProtoBuf.ProtoMember(1, Name=@"list", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<ServerEntry> list
        {
            get { return _list; }
        }

        /// <summary>
        /// This explicit interface member lets protobuf-net reach the extension store without
        /// exposing it on the class's public surface.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            /// <summary>
            /// 258 is this message's id. It sits between ReportMeAck (257) and
            /// UserRouterEnterNotice (259).
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=258)]
            id = 258
        }

    }

    /// <summary>
    /// success is required, so a false ack is still written.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ReportMeAck")]
    public class ReportMeAck : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// There is no DefaultValue attribute and the field is required, so false is sent just as
        /// true is.
        /// </summary>
        private bool _success;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"success", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
        /// <summary>
        /// Because the DefaultValue attribute matches the initializer, a reportId of 0 is not sent,
        /// and a receiver sees 0 whether it was sent or not.
        /// </summary>
        private ulong _reportId = default(ulong);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"reportId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong reportId
        {
            get { return _reportId; }
            set { _reportId = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            /// <summary>
            /// The ack's id is 257, one above the request's.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=257)]
            id = 257
        }

    }

    /// <summary>
    /// The first message a client sends on a new connection; reportType is required.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ReportMeReq")]
    public class ReportMeReq : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// This field is required, so a reportType of 0 is still written, unlike the optional
        /// members that follow.
        /// </summary>
        private int _reportType;
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"reportType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public int reportType
        {
            get { return _reportType; }
            set { _reportType = value; }
        }
        private ulong _reportId = default(ulong);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"reportId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong reportId
        {
            get { return _reportId; }
            set { _reportId = value; }
        }
        /// <summary>
        /// An empty ip matches its DefaultValue and is omitted. The initializer keeps the getter
        /// from returning null on a new instance.
        /// </summary>
        private string _ip = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ip", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ip
        {
            get { return _ip; }
            set { _ip = value; }
        }
        private int _port = default(int);
        /// <summary>
        /// port is an int sent as a varint. A negative port would take ten bytes under
        /// TwosComplement.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"port", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int port
        {
            get { return _port; }
            set { _port = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            /// <summary>
            /// 256 is the lowest id in this namespace.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=256)]
            id = 256
        }

    }

    /// <summary>
    /// One server in an ArchNotice. It is only sent inside ArchNotice, so it has no Type id.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ServerEntry")]
    public class ServerEntry : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// The id is a ulong sent as an unsigned varint. A value of 0 is omitted, so a server whose
        /// id is 0 sends no field 1.
        /// </summary>
        private ulong _id = default(ulong);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong id
        {
            get { return _id; }
            set { _id = value; }
        }
        private int _type = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"type", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int type
        {
            get { return _type; }
            set { _type = value; }
        }
        private string _ip = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"ip", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string ip
        {
            get { return _ip; }
            set { _ip = value; }
        }
        private int _port = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"port", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int port
        {
            get { return _port; }
            set { _port = value; }
        }
        private int _load = default(int);
        /// <summary>
        /// load, like the other optional ints, is sent only when non-zero.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"load", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int load
        {
            get { return _load; }
            set { _load = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// The router notice whose id is 259. Each of its three members is optional and is left off the
    /// wire at its default of 0.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserRouterEnterNotice")]
    public class UserRouterEnterNotice : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private int _serverType = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"serverType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int serverType
        {
            get { return _serverType; }
            set { _serverType = value; }
        }
        private ulong _serverId = default(ulong);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"serverId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong serverId
        {
            get { return _serverId; }
            set { _serverId = value; }
        }
        private ulong _user_source = default(ulong);
        /// <summary>
        /// This member is a ulong like serverId. A zero user_source is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"user_source", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong user_source
        {
            get { return _user_source; }
            set { _user_source = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            /// <summary>
            /// The exit notice uses the next id, 260, with an identical field layout.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=259)]
            id = 259
        }

    }

    /// <summary>
    /// The same three fields as UserRouterEnterNotice, under its own id.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserRouterExitNotice")]
    public class UserRouterExitNotice : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private int _serverType = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"serverType", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int serverType
        {
            get { return _serverType; }
            set { _serverType = value; }
        }
        private ulong _serverId = default(ulong);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"serverId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong serverId
        {
            get { return _serverId; }
            set { _serverId = value; }
        }
        private ulong _user_source = default(ulong);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"user_source", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong user_source
        {
            get { return _user_source; }
            set { _user_source = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            /// <summary>
            /// 260 is the highest id in this namespace.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=260)]
            id = 260
        }

    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
