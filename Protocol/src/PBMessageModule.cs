/*
 * Declares protobuf-net message contracts for entering and leaving a map, asking for battle
 * progress, casting a spell, starting level and out-of-map battles, and fetching a level result,
 * plus a shared return code and two battle enums. Each class maps its properties to numbered wire
 * tags, and a value equal to its declared default is left off the wire, so the reader falls back
 * to the field initializer. Most classes carry a nested Type enum whose lone id member holds the
 * message number, which is never part of the encoded body. Unknown tags are kept through
 * IExtensible so they survive a read and rewrite. No call order is involved: instances are plain
 * data that are filled in, serialized, or decoded and read.
 */
#pragma warning disable 1591, 0612, 3021
#region Designer generated code

using pb = global::ProtoBuf;
using System.ComponentModel;
using System;

namespace Protocol
{
    [global::ProtoBuf.ProtoContract(Name=@"EnterMap_Ack" )]
    [System.Serializable]
    public class EnterMap_Ack : pb::IExtensible
    {
        /// <summary>
        /// The initializer and the DefaultValue attribute must agree: success is omitted when it
        /// equals false, so a reader that finds no tag 1 keeps the initializer's false, and if the
        /// two ever differed an omitted value would read back as the initializer instead.
        /// </summary>
        private bool _success = default(bool);
        /// <summary>
        /// Tag 1, not the property name, identifies this field on the wire, so renaming the
        /// property is harmless but changing the number breaks decoding by any peer that uses the
        /// old one.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"success")]
        [DefaultValue(default(bool))]
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
        /// <summary>
        /// Holds tags read from the stream that this class does not declare, so they can be written
        /// back out rather than dropped, and it stays null until protobuf-net first asks for it
        /// with createIfMissing set to true.
        /// </summary>
        private pb::IExtension extensionObject;
        /// <summary>
        /// No ProtoMember refers to this enum, so id is not serialized with the message and exists
        /// only as a constant in code.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 8433)]
            id = 8433,
        
        }

        /// <summary>
        /// Delegates to Extensible.GetExtensionObject, which receives the field by ref so it can
        /// create and store the extension object lazily when createIfMissing is true, and otherwise
        /// returns the current value, which may be null.
        /// </summary>
        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// With no data fields, the encoded body is empty unless extensionObject holds unknown tags,
    /// and only the id 8434 sets this message apart.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ExitMap_Req" )]
    [System.Serializable]
    public class ExitMap_Req : pb::IExtensible
    {
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 8434)]
            id = 8434,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Has the same shape as EnterMap_Ack, and only the id 8435 versus 8433 distinguishes them.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ExitMap_Ack" )]
    [System.Serializable]
    public class ExitMap_Ack : pb::IExtensible
    {
        private bool _success = default(bool);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"success")]
        [DefaultValue(default(bool))]
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 8435)]
            id = 8435,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    
    [global::ProtoBuf.ProtoContract(Name=@"GetBattleProcess_Req" )]
    [System.Serializable]
    public class GetBattleProcess_Req : pb::IExtensible
    {
        /// <summary>
        /// The setter accepts null, but neither null nor "" is written, so a null BattleId reaches
        /// the reader as "" from this initializer.
        /// </summary>
        private string _BattleId = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"BattleId")]
        [DefaultValue("")]
        public string BattleId
        {
            get { return _BattleId; }
            set { _BattleId = value; }
        }
        private uint _round = default(uint);
        /// <summary>
        /// TwosComplement makes this a plain varint, so round 300 takes two bytes, and since 0
        /// counts as the default, a reader cannot tell a round of 0 from an absent field.
        /// </summary>
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"round", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(0L)]
        public uint round
        {
            get { return _round; }
            set { _round = value; }
        }
        private pb::IExtension extensionObject;
        /// <summary>
        /// Each request/ack pair takes consecutive numbers with the request first, for example
        /// 12289 here and 12290 for GetBattleProcess_Ack.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 12289)]
            id = 12289,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::ProtoBuf.ProtoContract(Name=@"GetBattleProcess_Ack" )]
    [System.Serializable]
    public class GetBattleProcess_Ack : pb::IExtensible
    {
        /// <summary>
        /// Stays null whenever tag 1 is absent, so code that reads record has to check for null
        /// first, and when present it is encoded as a length-prefixed nested message.
        /// </summary>
        private BattleRecord _record = default(BattleRecord);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"record")]
        [DefaultValue(null)]
        public BattleRecord record
        {
            get { return _record; }
            set { _record = value; }
        }
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 12290)]
            id = 12290,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// The three tags run from 1 to 3 in declaration order, but decoding matches fields by tag, so
    /// their order on the wire does not matter.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"UseSepll_Req" )]
    [System.Serializable]
    public class UseSepll_Req : pb::IExtensible
    {
        private int _spellId = default(int);
        /// <summary>
        /// A plain varint treats negative values as 64-bit, so a spellId of -1 takes ten bytes,
        /// while 0 is omitted entirely.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"spellId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int spellId
        {
            get { return _spellId; }
            set { _spellId = value; }
        }
        private string _rid = "";
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"rid")]
        [DefaultValue("")]
        public string rid
        {
            get { return _rid; }
            set { _rid = value; }
        }
        private string _BattleId = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"BattleId")]
        [DefaultValue("")]
        public string BattleId
        {
            get { return _BattleId; }
            set { _BattleId = value; }
        }
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 12293)]
            id = 12293,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// The ack's id, 12294, is one above that of UseSepll_Req, the same pairing rule as the other
    /// messages.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"UseSpell_Ack" )]
    [System.Serializable]
    public class UseSpell_Ack : pb::IExtensible
    {
        private bool _success = default(bool);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"success")]
        [DefaultValue(default(bool))]
        public bool success
        {
            get { return _success; }
            set { _success = value; }
        }
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 12294)]
            id = 12294,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    
    [global::ProtoBuf.ProtoContract(Name=@"StartLevelBattle_Req" )]
    [System.Serializable]
    public class StartLevelBattle_Req : pb::IExtensible
    {
        private int _levelId = default(int);
        /// <summary>
        /// Like spellId, a levelId of 0 is not written, so a reader cannot tell 0 from an unset
        /// level.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"levelId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int levelId
        {
            get { return _levelId; }
            set { _levelId = value; }
        }
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 16384)]
            id = 16384,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::ProtoBuf.ProtoContract(Name=@"StartLevelBattle_Ack" )]
    [System.Serializable]
    public class StartLevelBattle_Ack : pb::IExtensible
    {
        /// <summary>
        /// The list is created once and never replaced, and protobuf-net fills it through the
        /// getter by appending each decoded RoleData, so decoding into an instance that already has
        /// items adds to them rather than replacing them.
        /// </summary>
        private readonly System.Collections.Generic.List<RoleData> _attacks = new System.Collections.Generic.List<RoleData>();
        /// <summary>
        /// As a repeated field it has no default, so an empty list writes nothing and each element
        /// is written as its own tag-1 entry.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, Name=@"attacks", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<RoleData> attacks
        {
            get { return _attacks; }
        }
  
        /// <summary>
        /// Tag 2 keeps defenders apart from attackers on the wire even though both lists hold the
        /// same element type.
        /// </summary>
        private readonly System.Collections.Generic.List<RoleData> _defends = new System.Collections.Generic.List<RoleData>();
        [global::ProtoBuf.ProtoMember(2, Name=@"defends", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<RoleData> defends
        {
            get { return _defends; }
        }
  
        /// <summary>
        /// Tag 3 follows the two lists, and an empty battleId is left off the wire like any other
        /// default.
        /// </summary>
        private string _battleId = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"battleId")]
        [DefaultValue("")]
        public string battleId
        {
            get { return _battleId; }
            set { _battleId = value; }
        }
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 16385)]
            id = 16385,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Carries only the battle id, and it has id 16386, directly after StartLevelBattle_Ack.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ReqMapLevelResult_Req" )]
    [System.Serializable]
    public class ReqMapLevelResult_Req : pb::IExtensible
    {
        private string _battleId = "";
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"battleId")]
        [DefaultValue("")]
        public string battleId
        {
            get { return _battleId; }
            set { _battleId = value; }
        }
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 16386)]
            id = 16386,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Unlike the surrounding classes, this one has no nested Type enum and therefore no message
    /// number, and in this file it appears only as the reward field of ReqMapLevelResult_Ack.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"BattleReward" )]
    [System.Serializable]
    public class BattleReward : pb::IExtensible
    {
        /// <summary>
        /// An exp of 0 is omitted, and negative values would cost ten bytes each as plain varints.
        /// </summary>
        private int _exp = default(int);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"exp", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        [DefaultValue(default(int))]
        public int exp
        {
            get { return _exp; }
            set { _exp = value; }
        }
        /// <summary>
        /// Getter-only like the RoleData lists, so decoded Item entries are appended to this
        /// instance's list, and an empty droplist adds nothing to the encoding.
        /// </summary>
        private readonly System.Collections.Generic.List<Item> _droplist = new System.Collections.Generic.List<Item>();
        [global::ProtoBuf.ProtoMember(2, Name=@"droplist", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<Item> droplist
        {
            get { return _droplist; }
        }
  
        private pb::IExtension extensionObject;

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    [global::ProtoBuf.ProtoContract(Name=@"ReqMapLevelResult_Ack" )]
    [System.Serializable]
    public class ReqMapLevelResult_Ack : pb::IExtensible
    {
        /// <summary>
        /// Null when tag 1 is missing, and because BattleReward has no message number it travels
        /// only inside this ack.
        /// </summary>
        private BattleReward _reward = default(BattleReward);
        [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"reward")]
        [DefaultValue(null)]
        public BattleReward reward
        {
            get { return _reward; }
            set { _reward = value; }
        }
        /// <summary>
        /// Independent of reward under its own tag 2, so either may be present without the other,
        /// and both must be null-checked after decoding.
        /// </summary>
        private LevelRecord _levelrecord = default(LevelRecord);
        [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"levelrecord")]
        [DefaultValue(null)]
        public LevelRecord levelrecord
        {
            get { return _levelrecord; }
            set { _levelrecord = value; }
        }
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 16387)]
            id = 16387,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    
    /// <summary>
    /// Like ExitMap_Req, it has no fields, and its meaning comes only from the id 16390.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"StartOutBattle_Req" )]
    [System.Serializable]
    public class StartOutBattle_Req : pb::IExtensible
    {
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 16390)]
            id = 16390,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Uses the same three tags and field types as StartLevelBattle_Ack, so the two encode
    /// identically for equal contents, and only the ids 16391 and 16385 tell them apart.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"StartOutBattle_Ack" )]
    [System.Serializable]
    public class StartOutBattle_Ack : pb::IExtensible
    {
        private readonly System.Collections.Generic.List<RoleData> _attacks = new System.Collections.Generic.List<RoleData>();
        [global::ProtoBuf.ProtoMember(1, Name=@"attacks", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<RoleData> attacks
        {
            get { return _attacks; }
        }
  
        private readonly System.Collections.Generic.List<RoleData> _defends = new System.Collections.Generic.List<RoleData>();
        [global::ProtoBuf.ProtoMember(2, Name=@"defends", DataFormat = global::ProtoBuf.DataFormat.Default)]
        public global::System.Collections.Generic.List<RoleData> defends
        {
            get { return _defends; }
        }
  
        private string _battleId = "";
        [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"battleId")]
        [DefaultValue("")]
        public string battleId
        {
            get { return _battleId; }
            set { _battleId = value; }
        }
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 16391)]
            id = 16391,
        
        }

        pb::IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// Its id 1 lies far below every other message number in this file.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"ReturnCode" )]
    [System.Serializable]
    public class ReturnCode : pb::IExtensible
    {
        private Error _code;
        /// <summary>
        /// IsRequired with no DefaultValue means code is written even when it equals None, so a
        /// decoded ReturnCode always reflects what the sender set.
        /// </summary>
        [global::ProtoBuf.ProtoMember(1, IsRequired = true, Name=@"code", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
        public Error code
        {
            get { return _code; }
            set { _code = value; }
        }
        private pb::IExtension extensionObject;
        [global::ProtoBuf.ProtoContract(Name="Type")]
        public enum Type
        {
            [global::ProtoBuf.ProtoEnum(Name=@"id", Value = 1)]
            id = 1,
        
        }

        /// <summary>
        /// Each ProtoEnum Value is the number that goes on the wire, so renaming a member changes
        /// nothing there, but a new member must not reuse an existing value. The values fall into
        /// separate groups: 0 to 8, 1025 to 1029, 1100 to 1104, 1200 and 65536.
        /// </summary>
        [global::ProtoBuf.ProtoContract(Name="Error")]
        public enum Error
        {
            /// <summary>
            /// Zero is also what _code holds when a ReturnCode is created, so a fresh instance
            /// reports None until code is assigned.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"None", Value = 0)]
            None = 0,
            [global::ProtoBuf.ProtoEnum(Name=@"NetErr", Value = 1)]
            NetErr = 1,
            [global::ProtoBuf.ProtoEnum(Name=@"UnkownMessageType", Value = 2)]
            UnkownMessageType = 2,
            [global::ProtoBuf.ProtoEnum(Name=@"InvalidOpration", Value = 3)]
            InvalidOpration = 3,
            [global::ProtoBuf.ProtoEnum(Name=@"InternalError", Value = 4)]
            InternalError = 4,
            [global::ProtoBuf.ProtoEnum(Name=@"DBError", Value = 5)]
            DBError = 5,
            [global::ProtoBuf.ProtoEnum(Name=@"NotAuthorized", Value = 6)]
            NotAuthorized = 6,
            [global::ProtoBuf.ProtoEnum(Name=@"WaitingPrevious", Value = 7)]
            WaitingPrevious = 7,
            [global::ProtoBuf.ProtoEnum(Name=@"SessionTokenExpired", Value = 8)]
            SessionTokenExpired = 8,
            [global::ProtoBuf.ProtoEnum(Name=@"DontFindRole", Value = 1025)]
            DontFindRole = 1025,
            [global::ProtoBuf.ProtoEnum(Name=@"DontCreateUserRole", Value = 1026)]
            DontCreateUserRole = 1026,
            [global::ProtoBuf.ProtoEnum(Name=@"BeyondMaxUserRole", Value = 1027)]
            BeyondMaxUserRole = 1027,
            [global::ProtoBuf.ProtoEnum(Name=@"BeyondMaxUserRoleTeam", Value = 1028)]
            BeyondMaxUserRoleTeam = 1028,
            [global::ProtoBuf.ProtoEnum(Name=@"InactiveUserRole", Value = 1029)]
            InactiveUserRole = 1029,
            [global::ProtoBuf.ProtoEnum(Name=@"BattleReport_None", Value = 1100)]
            BattleReport_None = 1100,
            [global::ProtoBuf.ProtoEnum(Name=@"BattleParameterError", Value = 1101)]
            BattleParameterError = 1101,
            [global::ProtoBuf.ProtoEnum(Name=@"BattleIsOver", Value = 1102)]
            BattleIsOver = 1102,
            [global::ProtoBuf.ProtoEnum(Name=@"DontUseSpell", Value = 1103)]
            DontUseSpell = 1103,
            [global::ProtoBuf.ProtoEnum(Name=@"DontEquipSpell", Value = 1104)]
            DontEquipSpell = 1104,
            [global::ProtoBuf.ProtoEnum(Name=@"MapNotOpen", Value = 1200)]
            MapNotOpen = 1200,
            /// <summary>
            /// As a varint, 65536 needs three bytes, because two bytes reach only 16383.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"Unkown", Value = 65536)]
            Unkown = 65536,
            /// <summary>
            /// Set by the client itself for requests still pending when its connection closes. It
            /// is never sent: the mapper has no wire code for it and throws if asked to write it.
            /// </summary>
            [global::ProtoBuf.ProtoEnum(Name=@"NetClosed", Value = -1)]
            NetClosed = -1,
        
        }
        /// <summary>
        /// This spells out ProtoBuf.IExtension instead of the pb alias, but it is the same
        /// interface, so it is the same explicit implementation as in the other classes.
        /// </summary>
        ProtoBuf.IExtension pb::IExtensible.GetExtensionObject(bool createIfMissing)
            { return pb::Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
    }

    /// <summary>
    /// The values start at 1 and no member is 0, so a variable of this type left at its default
    /// holds a number that matches no member.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"BattleResultType" )]
    public enum BattleResultType
    {	
        [global::ProtoBuf.ProtoEnum(Name=@"draw", Value = 1)]
        draw = 1,
        
        [global::ProtoBuf.ProtoEnum(Name=@"win_attack", Value = 2)]
        win_attack = 2,
        
        [global::ProtoBuf.ProtoEnum(Name=@"win_defend", Value = 3)]
        win_defend = 3,
        
        [global::ProtoBuf.ProtoEnum(Name=@"not_the_end", Value = 4)]
        not_the_end = 4
    }

    /// <summary>
    /// This enum has one member, and as with BattleResultType, zero is not a named value.
    /// </summary>
    [global::ProtoBuf.ProtoContract(Name=@"BattleType" )]
    public enum BattleType
    {	
        [global::ProtoBuf.ProtoEnum(Name=@"battle_map", Value = 1)]
        battle_map = 1
    }
}
#pragma warning restore 1591, 0612, 3021
#endregion
