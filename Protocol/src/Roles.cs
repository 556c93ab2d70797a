/*
 * protobuf-net contracts for role data and battle rounds. Rounds hold ordered Actions, and each
 * Action holds the per-target results that the hand-written mapper serializes as oppResult. Roles
 * appear in several forms: scalar attribute and statistic blocks, an inventory of Items, spell id
 * lists, mercenary teams together with a pool of RoleData, a list summary, and a UserData wrapper
 * around one RoleData. Every class keeps unknown fields in a lazily created extension object.
 * Optional scalars are omitted when they equal their DefaultValue, and list members are readonly,
 * so they are never null and are filled by adding entries.
 */
#pragma warning disable CS1591, CS0612, CS3021, IDE1006
// Role and battle-round contracts that ClientProtocol.cs and the mapper use.
namespace Protocol
{

    /// <summary>
    /// One action within a battle Round. Tags 1 and 4 are unused. Action has no Type id: it travels only
    /// inside Round, and OpCode names the game message kind instead.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Action")]
    public class Action : global::ProtoBuf.IExtensible
    {
        /// <summary>
        /// Unknown fields are stored here, created only when GetExtensionObject is asked to create
        /// it.
        /// </summary>
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Tag 2 is the first used tag. An empty launcher is omitted.
        /// </summary>
        private string _launcher = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"launcher", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string launcher
        {
            get { return _launcher; }
            set { _launcher = value; }
        }
        private int _opp = default(int);
        /// <summary>
        /// Under TwosComplement a negative opp such as -1 encodes as a ten-byte varint, while 0 is
        /// not sent at all.
        /// </summary>
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"opp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int opp
        {
            get { return _opp; }
            set { _opp = value; }
        }
        private uint _roundElapse = default(uint);
        /// <summary>
        /// A uint sent as an unsigned varint. Values under 128 take a single byte after the key.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"roundElapse", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint roundElapse
        {
            get { return _roundElapse; }
            set { _roundElapse = value; }
        }
        /// <summary>
        /// Each entry is written as its own field-6 length-delimited message, in list order, and an
        /// empty list writes nothing.
        /// </summary>
        private readonly global::System.Collections.Generic.List<oppResult> _results = new global::System.Collections.Generic.List<oppResult>();
        [global::ProtoBuf.ProtoMember(6, Name=@"results", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<oppResult> results
        {
            get { return _results; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);

        [global::ProtoBuf.ProtoContract(Name=@"OpCode")]
        public enum OpCode
        {

            /// <summary>
            /// 1001 is the enum's only value and is not in the 256–260 range used by the framework
            /// message ids.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"MSGTYPE_GAME", Value=1001)]
            MSGTYPE_GAME = 1001
        }

    }

    /// <summary>
    /// Four optional int attributes, tags 1 to 4, each sent only when non-zero, so a fresh instance
    /// serializes to nothing.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RoleAttributes")]
    public class RoleAttributes : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        private int _strength = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"strength", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int strength
        {
            get { return _strength; }
            set { _strength = value; }
        }
        private int _agility = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"agility", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int agility
        {
            get { return _agility; }
            set { _agility = value; }
        }
        private int _intellect = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"intellect", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int intellect
        {
            get { return _intellect; }
            set { _intellect = value; }
        }
        private int _stamina = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"stamina", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int stamina
        {
            get { return _stamina; }
            set { _stamina = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// A role travels as one string, userInfo; the receiver parses it.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RoleData")]
    public class RoleData : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// The string defaults to "", which is omitted on the wire, so a RoleData holding an empty
        /// userInfo serializes to zero bytes apart from extension data.
        /// </summary>
        private string _userInfo = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"userInfo", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string userInfo
        {
            get { return _userInfo; }
            set { _userInfo = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// items sits at tag 15; tags 4-14 are unused.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RoleInventory")]
    public class RoleInventory : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// The three currency counters are ulong varints at tags 1 to 3, each omitted at 0.
        /// </summary>
        private ulong _coins = default(ulong);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"coins", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong coins
        {
            get { return _coins; }
            set { _coins = value; }
        }
        private ulong _cryticals = default(ulong);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"cryticals", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong cryticals
        {
            get { return _cryticals; }
            set { _cryticals = value; }
        }
        private ulong _foods = default(ulong);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"foods", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong foods
        {
            get { return _foods; }
            set { _foods = value; }
        }
        /// <summary>
        /// Tag 15 is the highest tag whose key still fits in one byte: 15 × 8 + 2
        /// (length-delimited) = 122, which is below 128.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Item> _items = new global::System.Collections.Generic.List<Item>();
        [global::ProtoBuf.ProtoMember(15, Name=@"items", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Item> items
        {
            get { return _items; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RoleMercenaries")]
    public class RoleMercenaries : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// Each team is a field-1 sub-message laid out by the mapper's MercenaryTeam writer
        /// (members, teamId, type, name).
        /// </summary>
        private readonly global::System.Collections.Generic.List<MercenaryTeam> _teams = new global::System.Collections.Generic.List<MercenaryTeam>();
        [global::ProtoBuf.ProtoMember(1, Name=@"teams", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<MercenaryTeam> teams
        {
            get { return _teams; }
        }

        private int _index = default(int);
        /// <summary>
        /// A plain optional int that is dropped from the output when 0. It is not checked against
        /// the length of teams anywhere in these contracts.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"index", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int index
        {
            get { return _index; }
            set { _index = value; }
        }
        /// <summary>
        /// Field 3 holds RoleData entries, each carrying its single userInfo string.
        /// </summary>
        private readonly global::System.Collections.Generic.List<RoleData> _allMercenaries = new global::System.Collections.Generic.List<RoleData>();
        [global::ProtoBuf.ProtoMember(3, Name=@"allMercenaries", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<RoleData> allMercenaries
        {
            get { return _allMercenaries; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// The spell id lists are written unpacked, one field per id.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RoleSpell")]
    public class RoleSpell : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// There is no IsPacked setting, so ids [5, 7] go out as two separate fields, 08 05 08 07
        /// (key 1 × 8 + 0 = 8), rather than as one packed block.
        /// </summary>
        private readonly global::System.Collections.Generic.List<int> _fixSpellId = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(1, Name=@"fixSpellId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> fixSpellId
        {
            get { return _fixSpellId; }
        }

        private readonly global::System.Collections.Generic.List<int> _baseSpellId = new global::System.Collections.Generic.List<int>();
        /// <summary>
        /// baseSpellId and spellId follow the same unpacked layout at tags 2 and 3.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, Name=@"baseSpellId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> baseSpellId
        {
            get { return _baseSpellId; }
        }

        private readonly global::System.Collections.Generic.List<int> _spellId = new global::System.Collections.Generic.List<int>();
        [global::ProtoBuf.ProtoMember(3, Name=@"spellId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public global::System.Collections.Generic.List<int> spellId
        {
            get { return _spellId; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RoleStatistics")]
    public class RoleStatistics : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// hp and hpmax are separate tags (1 and 4). Nothing in the contract ties one to the other.
        /// </summary>
        private int _hp = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"hp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int hp
        {
            get { return _hp; }
            set { _hp = value; }
        }
        private int _attack = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"attack", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int attack
        {
            get { return _attack; }
            set { _attack = value; }
        }
        private int _defence = default(int);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"defence", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int defence
        {
            get { return _defence; }
            set { _defence = value; }
        }
        private int _hpmax = default(int);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"hpmax", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int hpmax
        {
            get { return _hpmax; }
            set { _hpmax = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// One entry of GetUserRoleList_Ack.roleList.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"RoleSummary")]
    public class RoleSummary : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// rid and rname are strings, and an empty one is omitted.
        /// </summary>
        private string _rid = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"rid", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string rid
        {
            get { return _rid; }
            set { _rid = value; }
        }
        private int _prototype = default(int);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"prototype", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(int))]
        public int prototype
        {
            get { return _prototype; }
            set { _prototype = value; }
        }
        private string _rname = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"rname", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string rname
        {
            get { return _rname; }
            set { _rname = value; }
        }
        private uint _level = default(uint);
        /// <summary>
        /// level is a uint, so it cannot be negative. A level of 0 is not written.
        /// </summary>
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"level", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint level
        {
            get { return _level; }
            set { _level = value; }
        }
        private string _appearance = "";
        /// <summary>
        /// appearance is sent as a plain string at tag 5, and an empty one is omitted.
        /// </summary>
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"appearance", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string appearance
        {
            get { return _appearance; }
            set { _appearance = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// One round of BattleRecord.rounds, with its actions in order.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"Round")]
    public class Round : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// A roundId of 0 is omitted, so round 0 and an unset id look the same on the wire.
        /// </summary>
        private uint _roundId = default(uint);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"roundId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(uint))]
        public uint roundId
        {
            get { return _roundId; }
            set { _roundId = value; }
        }
        /// <summary>
        /// Actions keep their list order on the wire, with each one written as a field-2
        /// sub-message.
        /// </summary>
        private readonly global::System.Collections.Generic.List<Action> _actions = new global::System.Collections.Generic.List<Action>();
        [global::ProtoBuf.ProtoMember(2, Name=@"actions", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Action> actions
        {
            get { return _actions; }
        }

        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

    /// <summary>
    /// A user record: two string identifiers, two ulong values, and an optional nested RoleData at
    /// tag 5.
    /// </summary>
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UserData")]
    public class UserData : global::ProtoBuf.IExtensible
    {
        private global::ProtoBuf.IExtension extensionObject;
        /// <summary>
        /// U_ID and U_Name default to "" and are omitted when empty.
        /// </summary>
        private string _U_ID = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"U_ID", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string U_ID
        {
            get { return _U_ID; }
            set { _U_ID = value; }
        }
        private string _U_Name = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"U_Name", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue("")]
        public string U_Name
        {
            get { return _U_Name; }
            set { _U_Name = value; }
        }
        /// <summary>
        /// gateway and source are ulong varints that are omitted at 0.
        /// </summary>
        private ulong _gateway = default(ulong);
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"gateway", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong gateway
        {
            get { return _gateway; }
            set { _gateway = value; }
        }
        private ulong _source = default(ulong);
        [global::ProtoBuf.ProtoMember(4, IsRequired = false, Name=@"source", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [global::System.ComponentModel.DefaultValue(default(ulong))]
        public ulong source
        {
            get { return _source; }
            set { _source = value; }
        }
        /// <summary>
        /// The nested role defaults to null, matching DefaultValue(null). When it is null no field
        /// 5 is written, and when it is set it goes out as a length-delimited sub-message.
        /// </summary>
        private RoleData _roleData = null;
        [global::ProtoBuf.ProtoMember(5, IsRequired = false, Name=@"roleData", DataFormat = global::ProtoBuf.DataFormat.Default)]
        [global::System.ComponentModel.DefaultValue(null)]
        public RoleData roleData
        {
            get { return _roleData; }
            set { _roleData = value; }
        }
        global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
            => global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
    }

}

#pragma warning restore CS1591, CS0612, CS3021, IDE1006
