#pragma warning disable CS1591, CS0612, CS3021, IDE1006
namespace Protocol
{

    /// <summary>
    /// Battle record: an id, a result, the attacking and defending sides as RoleData lists, and the
    /// ordered rounds. Tags jump from 2 to 10, and the tag numbers, not the C# names, identify each
    /// field on the wire, so renumbering any of them breaks compatibility with peers.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"BattleRecord")]
    public class BattleRecord : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Holds fields read from the wire whose tags this class does not declare. protobuf-net
        /// reaches it through GetExtensionObject and writes its contents back on serialization, so
        /// data from a peer with a wider schema survives a round trip. It stays null until
        /// something needs it.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Starts as the empty string to match DefaultValue(""). An empty id is therefore not
        /// written, and a message without field 1 decodes to "" rather than to null.
        /// </summary>
        private string _id = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"id", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string id
        {
            get { return _id; }
            set { _id = value; }
        }
        /// <summary>
        /// The initializer matches the DefaultValue attribute, so a draw is never written and an
        /// absent field 2 decodes as draw. TwosComplement writes the enum's number as a plain
        /// varint.
        /// </summary>
        private BattleResultType _result = BattleResultType.draw;
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(BattleResultType.draw)]
        public BattleResultType result
        {
            get { return _result; }
            set { _result = value; }
        }
        /// <summary>
        /// A repeated field behind a get-only property. protobuf-net adds decoded items to this
        /// list, so deserializing into an instance that already has attackers appends to them
        /// instead of replacing them. Because the field is readonly and initialized, the list is
        /// never null, and an empty side is simply not written.
        /// </summary>
        private readonly global::System.Collections.Generic.List<RoleData> _attacks = new global::System.Collections.Generic.List<RoleData>();
        [global::ProtoBuf.ProtoMember(10, Name=@"attacks", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<RoleData> attacks
        {
            get { return _attacks; }
        }

        /// <summary>
        /// Same rules as attacks. Decoding fills the list in the order the elements appear on the
        /// wire.
        /// </summary>
        private readonly global::System.Collections.Generic.List<RoleData> _defends = new global::System.Collections.Generic.List<RoleData>();
        [global::ProtoBuf.ProtoMember(11, Name=@"defends", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<RoleData> defends
        {
            get { return _defends; }
        }

        /// <summary>
        /// Round order is kept through serialization, so the element at index i after decoding is
        /// the i-th round that was written.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Round> _rounds = new global::System.Collections.Generic.List<Round>();
        [global::ProtoBuf.ProtoMember(12, Name=@"rounds", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Round> rounds
        {
            get { return _rounds; }
        }

        /// <summary>
        /// Explicit IExtensible member. The helper creates extensionObject through the ref only
        /// when createIfMissing is true; otherwise it can hand back null. Every class in this
        /// namespace repeats this same pattern.
        /// </summary>
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// One level's result inside a map: a level id and a score, both ints that default to 0.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"LevelRecord")]
    public class LevelRecord : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private int _levelid = default(int);
        /// <summary>
        /// TwosComplement writes an int as a varint. A negative value is sign-extended to 64 bits
        /// and costs ten bytes, while small non-negative ids take one or two bytes.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"levelid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int levelid
        {
            get { return _levelid; }
            set { _levelid = value; }
        }
        private int _score = default(int);
        /// <summary>
        /// A score of 0 equals the default, so it is not transmitted and is indistinguishable from
        /// a missing score on the receiving side.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int score
        {
            get { return _score; }
            set { _score = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// One map's entry in the exploration record: its id, a map-level score, and its LevelRecord
    /// entries in field 10.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"MapRecord")]
    public class MapRecord : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private int _mapId = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"mapId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int mapId
        {
            get { return _mapId; }
            set { _mapId = value; }
        }
        private int _score = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"score", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int score
        {
            get { return _score; }
            set { _score = value; }
        }
        /// <summary>
        /// Levels are appended on decode in wire order. Nothing here prevents two entries with the
        /// same levelid; any uniqueness is up to the code that fills the list.
        /// </summary>
        private readonly global::System.Collections.Generic.List<LevelRecord> _levels = new global::System.Collections.Generic.List<LevelRecord>();
        [global::ProtoBuf.ProtoMember(10, Name=@"levels", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<LevelRecord> levels
        {
            get { return _levels; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Root of the exploration hierarchy: only a list of MapRecord, each with its own LevelRecord
    /// list. With no maps the message serializes to no field bytes at all.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ExploreRecord")]
    public class ExploreRecord : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Field 1 is the only declared tag. An empty list writes nothing, and decoding into an
        /// existing instance appends to any maps already present.
        /// </summary>
        private readonly global::System.Collections.Generic.List<MapRecord> _maps = new global::System.Collections.Generic.List<MapRecord>();
        [global::ProtoBuf.ProtoMember(1, Name=@"maps", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<MapRecord> maps
        {
            get { return _maps; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// Login request with a user id, an sid, a credential string, a session token and an extra
    /// attachData string. All five fields are optional and default to empty or zero, so an empty
    /// string or zero is not written.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserLogin_Req")]
    public class UserLogin_Req : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private string _uid = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"uid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string uid
        {
            get { return _uid; }
            set { _uid = value; }
        }
        /// <summary>
        /// Unsigned 64-bit value written as a varint. Values at or above 2^63 take ten bytes but
        /// still round-trip exactly.
        /// </summary>
        private ulong _sid = default(ulong);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"sid", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(0f)]
        public ulong sid
        {
            get { return _sid; }
            set { _sid = value; }
        }
        private string _Credential = "";
        /// <summary>
        /// Only tag 3 ties this field to the wire; the Name and the C# property name can change
        /// without affecting peers, but changing the 3 cannot.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"Credential", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string Credential
        {
            get { return _Credential; }
            set { _Credential = value; }
        }
        /// <summary>
        /// The request carries a sessionToken in tag 4, while UserLogin_Ack carries its
        /// sessionToken in tag 2; the tags are independent per message.
        /// </summary>
        private string _sessionToken = "";
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"sessionToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string sessionToken
        {
            get { return _sessionToken; }
            set { _sessionToken = value; }
        }
        private string _attachData = "";
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"attachData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string attachData
        {
            get { return _attachData; }
            set { _attachData = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// Nested Type enum with one member, id, whose value is this message's type number. The
        /// ProtoEnum Value matches the C# value, so both the serialized enum and code that reads
        /// UserLogin_Req.Type.id see the same number.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8192)]
            id = 8192
        }

    }

    /// <summary>
    /// Login reply with only field 2, sessionToken. Tag 1 is not declared here, so a field 1 sent
    /// by a peer is stored in extensionObject instead of raising an error.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserLogin_Ack")]
    public class UserLogin_Ack : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// An empty token is not written, and a reply without field 2 decodes to "".
        /// </summary>
        private string _sessionToken = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"sessionToken", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string sessionToken
        {
            get { return _sessionToken; }
            set { _sessionToken = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// 8193 is one more than UserLogin_Req's 8192, following the request-plus-one pairing used
        /// by every _Ack in this namespace.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8193)]
            id = 8193
        }

    }

    /// <summary>
    /// Notice carrying a single Reason value. Its type id is not one more than any request shown
    /// here.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserRemove_Notice")]
    public class UserRemove_Notice : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Reason has no zero member, so the default is Replaced (1) and matches DefaultValue. For
        /// example, a notice set to Hacked writes tag 1 with value 2, while one set to Replaced
        /// writes nothing and still decodes as Replaced.
        /// </summary>
        private Reason _reason = Reason.Replaced;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"reason", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(Reason.Replaced)]
        public Reason reason
        {
            get { return _reason; }
            set { _reason = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        /// <summary>
        /// The Reason values are 1, 2 and 3. The ProtoEnum values must stay equal to the C# values
        /// so that the numbers sent match the names read.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name=@"Reason")]
        public enum Reason
        {

            [global::ProtoBuf.ProtoEnum(Name=@"Replaced", Value=1)]
            Replaced = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"Hacked", Value=2)]
            Hacked = 2,
            [global::ProtoBuf.ProtoEnum(Name=@"Manual", Value=3)]
            Manual = 3
        }

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8208)]
            id = 8208
        }

    }

    /// <summary>
    /// Generic call request made of two free-form strings, function and param. The schema imposes
    /// no format on either, so their contents are agreed entirely by the code that builds and reads
    /// them.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserCall_Req")]
    public class UserCall_Req : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private string _function = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"function", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string function
        {
            get { return _function; }
            set { _function = value; }
        }
        private string _param = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"param", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string param
        {
            get { return _param; }
            set { _param = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8240)]
            id = 8240
        }

    }

    /// <summary>
    /// Reply to UserCall_Req with one string result. An empty result is not written, and a reply
    /// without field 1 decodes to "".
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserCall_Ack")]
    public class UserCall_Ack : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private string _result = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"result", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string result
        {
            get { return _result; }
            set { _result = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8241)]
            id = 8241
        }

    }

    /// <summary>
    /// Request with no declared fields. Unless extension data has been attached, its serialized
    /// body is empty, and only the Type id tells it apart from other field-less messages.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GetUserRoleList_Req")]
    public class GetUserRoleList_Req : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8225)]
            id = 8225
        }

    }

    /// <summary>
    /// Reply listing RoleSummary entries. The list exists even when the reply is empty, so callers
    /// can iterate it without a null check.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"GetUserRoleList_Ack")]
    public class GetUserRoleList_Ack : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Decoding appends RoleSummary items in wire order; a fresh instance starts with an empty
        /// list.
        /// </summary>
        private readonly global::System.Collections.Generic.List<RoleSummary> _roleList = new global::System.Collections.Generic.List<RoleSummary>();
        [global::ProtoBuf.ProtoMember(1, Name=@"roleList", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<RoleSummary> roleList
        {
            get { return _roleList; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8226)]
            id = 8226
        }

    }

    /// <summary>
    /// Request naming one role by its rid string. An empty rid equals the default and is sent as no
    /// field.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ActiveUserRole_Req")]
    public class ActiveUserRole_Req : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private string _rid = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"rid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string rid
        {
            get { return _rid; }
            set { _rid = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8227)]
            id = 8227
        }

    }

    /// <summary>
    /// Reply holding one RoleData. It defaults to null and a null value is not written, so a reply
    /// without field 1 decodes with detail null and readers must handle that.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ActiveUserRole_Ack")]
    public class ActiveUserRole_Ack : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private RoleData _detail = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"detail", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public RoleData detail
        {
            get { return _detail; }
            set { _detail = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8228)]
            id = 8228
        }

    }

    /// <summary>
    /// Role creation request. Its fields use tags 2 and 3, and tag 1 is not declared in this class.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CreateUserRole_Req")]
    public class CreateUserRole_Req : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// An int with TwosComplement varint encoding. A prototype of 0 is the default and is not
        /// written.
        /// </summary>
        private int _prototype = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"prototype", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int prototype
        {
            get { return _prototype; }
            set { _prototype = value; }
        }
        /// <summary>
        /// The role name as a string. An empty name is omitted on the wire and decodes as "".
        /// </summary>
        private string _rname = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"rname", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string rname
        {
            get { return _rname; }
            set { _rname = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8229)]
            id = 8229
        }

    }

    /// <summary>
    /// Creation reply with the same detail field and the same null-when-absent behaviour as
    /// ActiveUserRole_Ack.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"CreateUserRole_Ack")]
    public class CreateUserRole_Ack : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private RoleData _detail = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"detail", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public RoleData detail
        {
            get { return _detail; }
            set { _detail = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8230)]
            id = 8230
        }

    }

    /// <summary>
    /// Request carrying only a prototype int in tag 2. A zero prototype produces an empty body.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AddMercenary_Req")]
    public class AddMercenary_Req : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private int _prototype = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"prototype", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int prototype
        {
            get { return _prototype; }
            set { _prototype = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8231)]
            id = 8231
        }

    }

    /// <summary>
    /// Reply with one RoleData in tag 1, named data rather than detail. It is null when the field
    /// is absent.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"AddMercenary_Ack")]
    public class AddMercenary_Ack : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private RoleData _data = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"data", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public RoleData data
        {
            get { return _data; }
            set { _data = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8232)]
            id = 8232
        }

    }

    /// <summary>
    /// Request pairing a MercenaryTeam with a teamIndex. The fields use tags 1 and 3.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SaveMercenaryTeam_Req")]
    public class SaveMercenaryTeam_Req : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Null by default. A null team is not written, so the receiver cannot tell an explicit
        /// null from an omitted field.
        /// </summary>
        private MercenaryTeam _team = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"team", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public MercenaryTeam team
        {
            get { return _team; }
            set { _team = value; }
        }
        /// <summary>
        /// Index 0 equals the default and is never written, so a missing field 3 and an explicit 0
        /// decode the same way.
        /// </summary>
        private int _teamIndex = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"teamIndex", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int teamIndex
        {
            get { return _teamIndex; }
            set { _teamIndex = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8233)]
            id = 8233
        }

    }

    /// <summary>
    /// Reply with a success flag and a saveId.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"SaveMercenaryTeam_Ack")]
    public class SaveMercenaryTeam_Ack : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// A bool is written as varint 0 or 1, but false equals the default and is omitted. A
        /// decoded false therefore means either failure reported or nothing reported.
        /// </summary>
        private bool _success = default(bool);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"success", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
        /// <summary>
        /// A saveId of 0 is omitted like any other default-valued int.
        /// </summary>
        private int _saveId = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"saveId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int saveId
        {
            get { return _saveId; }
            set { _saveId = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8234)]
            id = 8234
        }

    }

    /// <summary>
    /// Request selecting a team by its int index. Index 0 is sent as an empty body.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ActiveMercenaryTeam_Req")]
    public class ActiveMercenaryTeam_Req : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private int _index = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int index
        {
            get { return _index; }
            set { _index = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8235)]
            id = 8235
        }

    }

    /// <summary>
    /// Reply that reports only a success bool, with the same false-is-omitted rule as
    /// SaveMercenaryTeam_Ack.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"ActiveMercenaryTeam_Ack")]
    public class ActiveMercenaryTeam_Ack : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private bool _success = default(bool);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"success", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8236)]
            id = 8236
        }

    }

    /// <summary>
    /// Request carrying a list of spell ids together with the rid string.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipSpell_Req")]
    public class EquipSpell_Req : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Repeated int with varint encoding. IsPacked is not set, so each element is written with
        /// its own tag. Order and duplicates are kept; for example, the list [5, 5, 7] decodes back
        /// as three entries.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _spells = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(1, Name=@"spells", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> spells
        {
            get { return _spells; }
        }

        /// <summary>
        /// Tag 2 comes after the list in the declaration, but protobuf field order on the wire does
        /// not depend on declaration order.
        /// </summary>
        private string _rid = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"rid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string rid
        {
            get { return _rid; }
            set { _rid = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8237)]
            id = 8237
        }

    }

    /// <summary>
    /// Reply with a success bool. A false value is omitted on write, like every other default in
    /// these classes.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EquipSpell_Ack")]
    public class EquipSpell_Ack : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private bool _success = default(bool);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"success", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(default(bool))]
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8238)]
            id = 8238
        }

    }

    /// <summary>
    /// Notice carrying one RoleData. It decodes as null when field 1 is absent.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RoleDataChange_Notice")]
    public class RoleDataChange_Notice : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private RoleData _role = null;
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"role", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public RoleData role
        {
            get { return _role; }
            set { _role = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8273)]
            id = 8273
        }

    }

    /// <summary>
    /// Request naming a map by its int mapId. The Type id is the last value declared in this
    /// namespace.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"EnterMap_Req")]
    public class EnterMap_Req : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// A mapId of 0 matches the default and is not written, so it decodes the same as an absent
        /// field.
        /// </summary>
        private int _mapId = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"mapId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int mapId
        {
            get { return _mapId; }
            set { _mapId = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"Type")]
        public enum Type
        {

            [global::ProtoBuf.ProtoEnum(Name=@"id", Value=8432)]
            id = 8432
        }

    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
