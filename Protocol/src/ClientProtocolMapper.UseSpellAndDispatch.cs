/*
 * Reads and writes the spell-use request and acknowledgement messages and their one-member enums
 * in protobuf wire format, and routes this TypeModel's serialize and deserialize calls by integer
 * key. GetKeyImpl turns a runtime type into a key through the knownTypes table. Serialize and
 * Deserialize then switch on that key, cast the boxed value and call the matching typed Write or
 * Read overload. Message readers loop over field headers, build the object lazily and push
 * unrecognised fields into its extension store so that a writer can append them again. Enum keys
 * pass through small helpers that unbox the supplied value, or use the enum's default when it is
 * null.
 */
using System;
using ProtoBuf;
using ProtoBuf.Meta;
public sealed partial class ClientProtocolMapper : TypeModel
{
    /// <summary>
    /// Fills a request the caller passes in, or builds a new one, from the reader's current
    /// message. The field numbers match the ProtoMember tags on UseSepll_Req: 1 is spellId, 2 is
    /// rid and 3 is BattleId. A field that does not appear in the input keeps its current value, so
    /// a passed-in instance is merged into rather than reset.
    /// </summary>
    private static global::Protocol.UseSepll_Req Read(global::Protocol.UseSepll_Req value, ProtoReader reader)
    {
        int field;
        // ReadFieldHeader returns 0 at the end of the current message, and that ends the loop. A
        // repeated field number overwrites the earlier value: for input with field 1 = 4 and then
        // field 1 = 9, spellId ends as 9.
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            // The object is created only when the first field arrives. NoteObject registers it
            // with the reader for protobuf-net's reference tracking. Because of the null check, an
            // instance the caller supplies is never replaced.
            if (value == null)
            {
                value = new global::Protocol.UseSepll_Req();
                ProtoReader.NoteObject(value, reader);
            }
            // One local is shared by both string cases. It is reassigned before each check, so no
            // value carries over from one field to the next.
            string text;
            switch (field)
            {
                // Tag 1 arrives as a varint. ReadInt32 decodes it to the int that spellId stores,
                // and a negative number decodes correctly as well.
                case 1:
                    value.spellId = reader.ReadInt32();
                    break;
                case 2:
                    text = reader.ReadString();
                    // A null string leaves the earlier rid in place instead of clearing it.
                    if (text != null)
                    {
                        value.rid = text;
                    }
                    break;
                case 3:
                    // This follows the same rule as rid: BattleId changes only when a non-null
                    // string is read.
                    text = reader.ReadString();
                    if (text != null)
                    {
                        value.BattleId = text;
                    }
                    break;
                // Unknown field numbers are not dropped. AppendExtensionData copies them into the
                // object's extension store, which is extensionObject in UseSepll_Req, so they can
                // be written out again later.
                default:
                    reader.AppendExtensionData(value);
                    break;
            }
        }
        // An empty message, or one with no fields before the end, still yields a fresh registered
        // instance with spellId 0 and both strings null. A null seed therefore never comes back as
        // null.
        if (value == null)
        {
            value = new global::Protocol.UseSepll_Req();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Writes the request's Type enum as field 1 with the varint wire type. Only the id member is
    /// accepted. The header is written before the check, so any other value throws after the header
    /// has already reached the writer.
    /// </summary>
    private static void Write(global::Protocol.UseSepll_Req.Type value, ProtoWriter writer)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        // The value is compared with the single accepted member, and what gets written is that
        // member's integer, not a value derived from the input.
        if (value == global::Protocol.UseSepll_Req.Type.id)
        {
            ProtoWriter.WriteInt32((int)global::Protocol.UseSepll_Req.Type.id, writer);
        }
        else
        {
            ProtoWriter.ThrowEnumException(writer, value);
        }
    }
    /// <summary>
    /// The incoming value is ignored, and the result depends only on the varint that is read. A raw
    /// number equal to id's integer returns id. Any other number throws through ThrowEnumException,
    /// so a value one higher than id fails instead of producing an undefined enum.
    /// </summary>
    private static global::Protocol.UseSepll_Req.Type Read(global::Protocol.UseSepll_Req.Type value, ProtoReader reader)
    {
        int raw = reader.ReadInt32();
        if (raw != (int)global::Protocol.UseSepll_Req.Type.id)
        {
            reader.ThrowEnumException(typeof(global::Protocol.UseSepll_Req.Type), raw);
        }
        return global::Protocol.UseSepll_Req.Type.id;
    }
    /// <summary>
    /// Serializes the acknowledgement. A subclass instance is rejected before any bytes are
    /// written, because only UseSpell_Ack's own fields would be emitted for it.
    /// </summary>
    private static void Write(global::Protocol.UseSpell_Ack value, ProtoWriter writer)
    {
        if (value.GetType() != typeof(global::Protocol.UseSpell_Ack))
        {
            ThrowUnexpectedSubtype(typeof(global::Protocol.UseSpell_Ack), value.GetType());
        }
        // False is the default, so it is left off the wire. A reader that finds no field 1 leaves
        // success false, which gives the same result. For success = true the output is field 1 as
        // varint 1, followed by any stored extension data.
        bool success = value.success;
        if (success)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
            ProtoWriter.WriteBoolean(success, writer);
        }
        // Unknown fields that Read captured are written back after the known field, which keeps
        // them across a read-then-write round trip.
        ProtoWriter.AppendExtensionData(value, writer);
    }
    /// <summary>
    /// Uses the same lazy-create loop as the request reader, with one known field. Field 1 sets
    /// success, and every other field number goes to the extension store.
    /// </summary>
    private static global::Protocol.UseSpell_Ack Read(global::Protocol.UseSpell_Ack value, ProtoReader reader)
    {
        int field;
        while ((field = reader.ReadFieldHeader()) > 0)
        {
            if (value == null)
            {
                value = new global::Protocol.UseSpell_Ack();
                ProtoReader.NoteObject(value, reader);
            }
            // A second field 1 in the same message overwrites success, so the last occurrence
            // wins.
            if (field == 1)
            {
                value.success = reader.ReadBoolean();
            }
            else
            {
                reader.AppendExtensionData(value);
            }
        }
        // With no fields present, the result is a new registered instance whose success is false.
        if (value == null)
        {
            value = new global::Protocol.UseSpell_Ack();
            ProtoReader.NoteObject(value, reader);
        }
        return value;
    }
    /// <summary>
    /// Mirrors the request's enum writer. Field 1 is varint-encoded, only id is written, and any
    /// other value throws after the header has been emitted.
    /// </summary>
    private static void Write(global::Protocol.UseSpell_Ack.Type value, ProtoWriter writer)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, writer);
        if (value == global::Protocol.UseSpell_Ack.Type.id)
        {
            ProtoWriter.WriteInt32((int)global::Protocol.UseSpell_Ack.Type.id, writer);
        }
        else
        {
            ProtoWriter.ThrowEnumException(writer, value);
        }
    }
    /// <summary>
    /// The seed value plays no part here. A matching raw number returns id, and anything else
    /// throws ThrowEnumException naming UseSpell_Ack.Type.
    /// </summary>
    private static global::Protocol.UseSpell_Ack.Type Read(global::Protocol.UseSpell_Ack.Type value, ProtoReader reader)
    {
        int raw = reader.ReadInt32();
        if (raw != (int)global::Protocol.UseSpell_Ack.Type.id)
        {
            reader.ThrowEnumException(typeof(global::Protocol.UseSpell_Ack.Type), raw);
        }
        return global::Protocol.UseSpell_Ack.Type.id;
    }

    /// <summary>
    /// Maps a runtime type to the integer key used by Serialize and Deserialize. A type missing
    /// from knownTypes gives -1. Any other key must be the case below that casts to that same type,
    /// or the cast in the switch throws InvalidCastException.
    /// </summary>
    protected override int GetKeyImpl(Type type)
    {
        int key;
        return knownTypes.TryGetValue(type, out key) ? key : -1;
    }
    /// <summary>
    /// Each key casts the boxed value to exactly one type and calls that type's Write overload. The
    /// numbering must stay in step with Deserialize and with the keys that knownTypes returns.
    /// </summary>
    protected override void Serialize(int key, object value, ProtoWriter writer)
    {
        switch (key)
        {
            // Keys 0 to 10 cover FrameworkProtocol types, and keys from 11 on cover the Protocol
            // namespace. A message is usually followed by its nested enum, as with keys 0 and 1.
            case 0: Write((global::FrameworkProtocol.ArchNotice)value, writer); break;
            case 1: Write((global::FrameworkProtocol.ArchNotice.Type)value, writer); break;
            case 2: Write((global::FrameworkProtocol.ReportMeAck)value, writer); break;
            case 3: Write((global::FrameworkProtocol.ReportMeAck.Type)value, writer); break;
            case 4: Write((global::FrameworkProtocol.ReportMeReq)value, writer); break;
            case 5: Write((global::FrameworkProtocol.ReportMeReq.Type)value, writer); break;
            case 6: Write((global::FrameworkProtocol.ServerEntry)value, writer); break;
            case 7: Write((global::FrameworkProtocol.UserRouterEnterNotice)value, writer); break;
            case 8: Write((global::FrameworkProtocol.UserRouterEnterNotice.Type)value, writer); break;
            case 9: Write((global::FrameworkProtocol.UserRouterExitNotice)value, writer); break;
            case 10: Write((global::FrameworkProtocol.UserRouterExitNotice.Type)value, writer); break;
            // Action is paired with its OpCode enum rather than a nested Type, so key 12 casts to
            // Action.OpCode.
            case 11: Write((global::Protocol.Action)value, writer); break;
            case 12: Write((global::Protocol.Action.OpCode)value, writer); break;
            case 13: Write((global::Protocol.ActiveMercenaryTeam_Ack)value, writer); break;
            case 14: Write((global::Protocol.ActiveMercenaryTeam_Ack.Type)value, writer); break;
            case 15: Write((global::Protocol.ActiveMercenaryTeam_Req)value, writer); break;
            case 16: Write((global::Protocol.ActiveMercenaryTeam_Req.Type)value, writer); break;
            case 17: Write((global::Protocol.ActiveUserRole_Ack)value, writer); break;
            case 18: Write((global::Protocol.ActiveUserRole_Ack.Type)value, writer); break;
            case 19: Write((global::Protocol.ActiveUserRole_Req)value, writer); break;
            case 20: Write((global::Protocol.ActiveUserRole_Req.Type)value, writer); break;
            case 21: Write((global::Protocol.AddMercenary_Ack)value, writer); break;
            case 22: Write((global::Protocol.AddMercenary_Ack.Type)value, writer); break;
            case 23: Write((global::Protocol.AddMercenary_Req)value, writer); break;
            case 24: Write((global::Protocol.AddMercenary_Req.Type)value, writer); break;
            // Some keys are standalone data types with no nested enum, such as BattleRecord at 25
            // and BattleReward at 27. Keys 26 and 28 are top-level enums.
            case 25: Write((global::Protocol.BattleRecord)value, writer); break;
            case 26: Write((global::Protocol.BattleResultType)value, writer); break;
            case 27: Write((global::Protocol.BattleReward)value, writer); break;
            case 28: Write((global::Protocol.BattleType)value, writer); break;
            case 29: Write((global::Protocol.CreateUserRole_Ack)value, writer); break;
            case 30: Write((global::Protocol.CreateUserRole_Ack.Type)value, writer); break;
            case 31: Write((global::Protocol.CreateUserRole_Req)value, writer); break;
            case 32: Write((global::Protocol.CreateUserRole_Req.Type)value, writer); break;
            case 33: Write((global::Protocol.EnterMap_Ack)value, writer); break;
            case 34: Write((global::Protocol.EnterMap_Ack.Type)value, writer); break;
            case 35: Write((global::Protocol.EnterMap_Req)value, writer); break;
            case 36: Write((global::Protocol.EnterMap_Req.Type)value, writer); break;
            case 37: Write((global::Protocol.EquipSpell_Ack)value, writer); break;
            case 38: Write((global::Protocol.EquipSpell_Ack.Type)value, writer); break;
            case 39: Write((global::Protocol.EquipSpell_Req)value, writer); break;
            case 40: Write((global::Protocol.EquipSpell_Req.Type)value, writer); break;
            case 41: Write((global::Protocol.ExitMap_Ack)value, writer); break;
            case 42: Write((global::Protocol.ExitMap_Ack.Type)value, writer); break;
            case 43: Write((global::Protocol.ExitMap_Req)value, writer); break;
            case 44: Write((global::Protocol.ExitMap_Req.Type)value, writer); break;
            case 45: Write((global::Protocol.ExploreRecord)value, writer); break;
            case 46: Write((global::Protocol.GetBattleProcess_Ack)value, writer); break;
            case 47: Write((global::Protocol.GetBattleProcess_Ack.Type)value, writer); break;
            case 48: Write((global::Protocol.GetBattleProcess_Req)value, writer); break;
            case 49: Write((global::Protocol.GetBattleProcess_Req.Type)value, writer); break;
            case 50: Write((global::Protocol.GetUserRoleList_Ack)value, writer); break;
            case 51: Write((global::Protocol.GetUserRoleList_Ack.Type)value, writer); break;
            case 52: Write((global::Protocol.GetUserRoleList_Req)value, writer); break;
            case 53: Write((global::Protocol.GetUserRoleList_Req.Type)value, writer); break;
            case 54: Write((global::Protocol.Item)value, writer); break;
            case 55: Write((global::Protocol.LevelRecord)value, writer); break;
            case 56: Write((global::Protocol.MapRecord)value, writer); break;
            case 57: Write((global::Protocol.MercenaryTeam)value, writer); break;
            case 58: Write((global::Protocol.oppResult)value, writer); break;
            case 59: Write((global::Protocol.ReqMapLevelResult_Ack)value, writer); break;
            case 60: Write((global::Protocol.ReqMapLevelResult_Ack.Type)value, writer); break;
            case 61: Write((global::Protocol.ReqMapLevelResult_Req)value, writer); break;
            case 62: Write((global::Protocol.ReqMapLevelResult_Req.Type)value, writer); break;
            // ReturnCode takes three consecutive keys: the message at 63, its Error enum at 64 and
            // its Type enum at 65.
            case 63: Write((global::Protocol.ReturnCode)value, writer); break;
            case 64: Write((global::Protocol.ReturnCode.Error)value, writer); break;
            case 65: Write((global::Protocol.ReturnCode.Type)value, writer); break;
            case 66: Write((global::Protocol.RoleAttributes)value, writer); break;
            case 67: Write((global::Protocol.RoleData)value, writer); break;
            case 68: Write((global::Protocol.RoleDataChange_Notice)value, writer); break;
            case 69: Write((global::Protocol.RoleDataChange_Notice.Type)value, writer); break;
            case 70: Write((global::Protocol.RoleInventory)value, writer); break;
            case 71: Write((global::Protocol.RoleMercenaries)value, writer); break;
            case 72: Write((global::Protocol.RoleSpell)value, writer); break;
            case 73: Write((global::Protocol.RoleStatistics)value, writer); break;
            case 74: Write((global::Protocol.RoleSummary)value, writer); break;
            case 75: Write((global::Protocol.Round)value, writer); break;
            case 76: Write((global::Protocol.SaveMercenaryTeam_Ack)value, writer); break;
            case 77: Write((global::Protocol.SaveMercenaryTeam_Ack.Type)value, writer); break;
            case 78: Write((global::Protocol.SaveMercenaryTeam_Req)value, writer); break;
            case 79: Write((global::Protocol.SaveMercenaryTeam_Req.Type)value, writer); break;
            case 80: Write((global::Protocol.StartLevelBattle_Ack)value, writer); break;
            case 81: Write((global::Protocol.StartLevelBattle_Ack.Type)value, writer); break;
            case 82: Write((global::Protocol.StartLevelBattle_Req)value, writer); break;
            case 83: Write((global::Protocol.StartLevelBattle_Req.Type)value, writer); break;
            case 84: Write((global::Protocol.StartOutBattle_Ack)value, writer); break;
            case 85: Write((global::Protocol.StartOutBattle_Ack.Type)value, writer); break;
            case 86: Write((global::Protocol.StartOutBattle_Req)value, writer); break;
            case 87: Write((global::Protocol.StartOutBattle_Req.Type)value, writer); break;
            case 88: Write((global::Protocol.UserCall_Ack)value, writer); break;
            case 89: Write((global::Protocol.UserCall_Ack.Type)value, writer); break;
            case 90: Write((global::Protocol.UserCall_Req)value, writer); break;
            case 91: Write((global::Protocol.UserCall_Req.Type)value, writer); break;
            case 92: Write((global::Protocol.UserData)value, writer); break;
            case 93: Write((global::Protocol.UserLogin_Ack)value, writer); break;
            case 94: Write((global::Protocol.UserLogin_Ack.Type)value, writer); break;
            case 95: Write((global::Protocol.UserLogin_Req)value, writer); break;
            case 96: Write((global::Protocol.UserLogin_Req.Type)value, writer); break;
            // UserRemove_Notice likewise has two nested enums, Reason at 98 and Type at 99.
            case 97: Write((global::Protocol.UserRemove_Notice)value, writer); break;
            case 98: Write((global::Protocol.UserRemove_Notice.Reason)value, writer); break;
            case 99: Write((global::Protocol.UserRemove_Notice.Type)value, writer); break;
            // Keys 100 to 103 are the spell-use request, its Type enum, the acknowledgement and
            // its Type enum.
            case 100: Write((global::Protocol.UseSepll_Req)value, writer); break;
            case 101: Write((global::Protocol.UseSepll_Req.Type)value, writer); break;
            case 102: Write((global::Protocol.UseSpell_Ack)value, writer); break;
            case 103: Write((global::Protocol.UseSpell_Ack.Type)value, writer); break;
            // An unrecognised key is ignored without error and writes nothing, whereas Deserialize
            // returns null for the same key.
            default: break;
        }
    }
    /// <summary>
    /// Message keys cast and call Read directly, because a null reference casts to a class type
    /// without trouble and Read then creates the object. Enum keys go through the underscore
    /// helpers instead, because unboxing a null object to an enum would throw.
    /// </summary>
    protected override object Deserialize(int key, object value, ProtoReader reader)
    {
        switch (key)
        {
            case 0: return Read((global::FrameworkProtocol.ArchNotice)value, reader);
            // Example: key 1 with a null value reaches _1, which passes default(ArchNotice.Type)
            // to the typed reader.
            case 1: return _1(value, reader);
            case 2: return Read((global::FrameworkProtocol.ReportMeAck)value, reader);
            case 3: return _3(value, reader);
            case 4: return Read((global::FrameworkProtocol.ReportMeReq)value, reader);
            case 5: return _5(value, reader);
            case 6: return Read((global::FrameworkProtocol.ServerEntry)value, reader);
            case 7: return Read((global::FrameworkProtocol.UserRouterEnterNotice)value, reader);
            case 8: return _8(value, reader);
            case 9: return Read((global::FrameworkProtocol.UserRouterExitNotice)value, reader);
            case 10: return _10(value, reader);
            case 11: return Read((global::Protocol.Action)value, reader);
            case 12: return _12(value, reader);
            case 13: return Read((global::Protocol.ActiveMercenaryTeam_Ack)value, reader);
            case 14: return _14(value, reader);
            case 15: return Read((global::Protocol.ActiveMercenaryTeam_Req)value, reader);
            case 16: return _16(value, reader);
            case 17: return Read((global::Protocol.ActiveUserRole_Ack)value, reader);
            case 18: return _18(value, reader);
            case 19: return Read((global::Protocol.ActiveUserRole_Req)value, reader);
            case 20: return _20(value, reader);
            case 21: return Read((global::Protocol.AddMercenary_Ack)value, reader);
            case 22: return _22(value, reader);
            case 23: return Read((global::Protocol.AddMercenary_Req)value, reader);
            case 24: return _24(value, reader);
            case 25: return Read((global::Protocol.BattleRecord)value, reader);
            case 26: return _26(value, reader);
            case 27: return Read((global::Protocol.BattleReward)value, reader);
            case 28: return _28(value, reader);
            case 29: return Read((global::Protocol.CreateUserRole_Ack)value, reader);
            case 30: return _30(value, reader);
            case 31: return Read((global::Protocol.CreateUserRole_Req)value, reader);
            case 32: return _32(value, reader);
            case 33: return Read((global::Protocol.EnterMap_Ack)value, reader);
            case 34: return _34(value, reader);
            case 35: return Read((global::Protocol.EnterMap_Req)value, reader);
            case 36: return _36(value, reader);
            case 37: return Read((global::Protocol.EquipSpell_Ack)value, reader);
            case 38: return _38(value, reader);
            case 39: return Read((global::Protocol.EquipSpell_Req)value, reader);
            case 40: return _40(value, reader);
            case 41: return Read((global::Protocol.ExitMap_Ack)value, reader);
            case 42: return _42(value, reader);
            case 43: return Read((global::Protocol.ExitMap_Req)value, reader);
            case 44: return _44(value, reader);
            case 45: return Read((global::Protocol.ExploreRecord)value, reader);
            case 46: return Read((global::Protocol.GetBattleProcess_Ack)value, reader);
            case 47: return _47(value, reader);
            case 48: return Read((global::Protocol.GetBattleProcess_Req)value, reader);
            case 49: return _49(value, reader);
            case 50: return Read((global::Protocol.GetUserRoleList_Ack)value, reader);
            case 51: return _51(value, reader);
            case 52: return Read((global::Protocol.GetUserRoleList_Req)value, reader);
            case 53: return _53(value, reader);
            case 54: return Read((global::Protocol.Item)value, reader);
            case 55: return Read((global::Protocol.LevelRecord)value, reader);
            case 56: return Read((global::Protocol.MapRecord)value, reader);
            case 57: return Read((global::Protocol.MercenaryTeam)value, reader);
            case 58: return Read((global::Protocol.oppResult)value, reader);
            case 59: return Read((global::Protocol.ReqMapLevelResult_Ack)value, reader);
            case 60: return _60(value, reader);
            case 61: return Read((global::Protocol.ReqMapLevelResult_Req)value, reader);
            case 62: return _62(value, reader);
            case 63: return Read((global::Protocol.ReturnCode)value, reader);
            case 64: return _64(value, reader);
            case 65: return _65(value, reader);
            case 66: return Read((global::Protocol.RoleAttributes)value, reader);
            case 67: return Read((global::Protocol.RoleData)value, reader);
            case 68: return Read((global::Protocol.RoleDataChange_Notice)value, reader);
            case 69: return _69(value, reader);
            case 70: return Read((global::Protocol.RoleInventory)value, reader);
            case 71: return Read((global::Protocol.RoleMercenaries)value, reader);
            case 72: return Read((global::Protocol.RoleSpell)value, reader);
            case 73: return Read((global::Protocol.RoleStatistics)value, reader);
            case 74: return Read((global::Protocol.RoleSummary)value, reader);
            case 75: return Read((global::Protocol.Round)value, reader);
            case 76: return Read((global::Protocol.SaveMercenaryTeam_Ack)value, reader);
            case 77: return _77(value, reader);
            case 78: return Read((global::Protocol.SaveMercenaryTeam_Req)value, reader);
            case 79: return _79(value, reader);
            case 80: return Read((global::Protocol.StartLevelBattle_Ack)value, reader);
            case 81: return _81(value, reader);
            case 82: return Read((global::Protocol.StartLevelBattle_Req)value, reader);
            case 83: return _83(value, reader);
            case 84: return Read((global::Protocol.StartOutBattle_Ack)value, reader);
            case 85: return _85(value, reader);
            case 86: return Read((global::Protocol.StartOutBattle_Req)value, reader);
            case 87: return _87(value, reader);
            case 88: return Read((global::Protocol.UserCall_Ack)value, reader);
            case 89: return _89(value, reader);
            case 90: return Read((global::Protocol.UserCall_Req)value, reader);
            case 91: return _91(value, reader);
            case 92: return Read((global::Protocol.UserData)value, reader);
            case 93: return Read((global::Protocol.UserLogin_Ack)value, reader);
            case 94: return _94(value, reader);
            case 95: return Read((global::Protocol.UserLogin_Req)value, reader);
            case 96: return _96(value, reader);
            case 97: return Read((global::Protocol.UserRemove_Notice)value, reader);
            case 98: return _98(value, reader);
            case 99: return _99(value, reader);
            // Key 100 returns the request that the reader above merged or newly built. Key 101
            // goes through _101 to the request's enum reader.
            case 100: return Read((global::Protocol.UseSepll_Req)value, reader);
            case 101: return _101(value, reader);
            case 102: return Read((global::Protocol.UseSpell_Ack)value, reader);
            case 103: return _103(value, reader);
            // An unknown key returns null, and nothing is read from the reader.
            default: return null;
        }
    }
    
    /// <summary>
    /// Bridges Deserialize's object-typed value to a typed enum Read. A non-null value is unboxed
    /// to ArchNotice.Type, and null is replaced by that enum's default, because casting null
    /// straight to an enum throws NullReferenceException. Every helper below follows this same
    /// two-branch pattern for its own enum.
    /// </summary>
    internal static object _1(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::FrameworkProtocol.ArchNotice.Type)value, reader);
        }
        return Read(default(global::FrameworkProtocol.ArchNotice.Type), reader);
    }
    /// <summary>
    /// Serves key 3. The result is boxed back to object when returned, so Deserialize can hand it
    /// out like a message.
    /// </summary>
    internal static object _3(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::FrameworkProtocol.ReportMeAck.Type)value, reader);
        }
        return Read(default(global::FrameworkProtocol.ReportMeAck.Type), reader);
    }
    internal static object _5(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::FrameworkProtocol.ReportMeReq.Type)value, reader);
        }
        return Read(default(global::FrameworkProtocol.ReportMeReq.Type), reader);
    }
    internal static object _8(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::FrameworkProtocol.UserRouterEnterNotice.Type)value, reader);
        }
        return Read(default(global::FrameworkProtocol.UserRouterEnterNotice.Type), reader);
    }
    internal static object _10(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::FrameworkProtocol.UserRouterExitNotice.Type)value, reader);
        }
        return Read(default(global::FrameworkProtocol.UserRouterExitNotice.Type), reader);
    }
    /// <summary>
    /// Serves key 12. Action's enum is OpCode rather than Type, so the cast and the default both
    /// use Action.OpCode.
    /// </summary>
    internal static object _12(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.Action.OpCode)value, reader);
        }
        return Read(default(global::Protocol.Action.OpCode), reader);
    }
    internal static object _14(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.ActiveMercenaryTeam_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.ActiveMercenaryTeam_Ack.Type), reader);
    }
    internal static object _16(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.ActiveMercenaryTeam_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.ActiveMercenaryTeam_Req.Type), reader);
    }
    internal static object _18(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.ActiveUserRole_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.ActiveUserRole_Ack.Type), reader);
    }
    internal static object _20(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.ActiveUserRole_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.ActiveUserRole_Req.Type), reader);
    }
    internal static object _22(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.AddMercenary_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.AddMercenary_Ack.Type), reader);
    }
    internal static object _24(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.AddMercenary_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.AddMercenary_Req.Type), reader);
    }
    /// <summary>
    /// Serves key 26. BattleResultType is a top-level Protocol enum, not a nested Type, but it goes
    /// through the same null-to-default bridge.
    /// </summary>
    internal static object _26(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.BattleResultType)value, reader);
        }
        return Read(default(global::Protocol.BattleResultType), reader);
    }
    /// <summary>
    /// Serves key 28, another top-level enum, BattleType, handled the same way as BattleResultType.
    /// </summary>
    internal static object _28(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.BattleType)value, reader);
        }
        return Read(default(global::Protocol.BattleType), reader);
    }
    internal static object _30(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.CreateUserRole_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.CreateUserRole_Ack.Type), reader);
    }
    internal static object _32(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.CreateUserRole_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.CreateUserRole_Req.Type), reader);
    }
    internal static object _34(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.EnterMap_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.EnterMap_Ack.Type), reader);
    }
    internal static object _36(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.EnterMap_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.EnterMap_Req.Type), reader);
    }
    internal static object _38(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.EquipSpell_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.EquipSpell_Ack.Type), reader);
    }
    internal static object _40(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.EquipSpell_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.EquipSpell_Req.Type), reader);
    }
    internal static object _42(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.ExitMap_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.ExitMap_Ack.Type), reader);
    }
    internal static object _44(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.ExitMap_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.ExitMap_Req.Type), reader);
    }
    internal static object _47(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.GetBattleProcess_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.GetBattleProcess_Ack.Type), reader);
    }
    internal static object _49(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.GetBattleProcess_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.GetBattleProcess_Req.Type), reader);
    }
    internal static object _51(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.GetUserRoleList_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.GetUserRoleList_Ack.Type), reader);
    }
    internal static object _53(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.GetUserRoleList_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.GetUserRoleList_Req.Type), reader);
    }
    internal static object _60(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.ReqMapLevelResult_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.ReqMapLevelResult_Ack.Type), reader);
    }
    internal static object _62(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.ReqMapLevelResult_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.ReqMapLevelResult_Req.Type), reader);
    }
    /// <summary>
    /// Serves key 64. ReturnCode has two nested enums, and this helper handles Error, while _65
    /// handles Type.
    /// </summary>
    internal static object _64(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.ReturnCode.Error)value, reader);
        }
        return Read(default(global::Protocol.ReturnCode.Error), reader);
    }
    /// <summary>
    /// Serves key 65, the Type enum nested in ReturnCode.
    /// </summary>
    internal static object _65(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.ReturnCode.Type)value, reader);
        }
        return Read(default(global::Protocol.ReturnCode.Type), reader);
    }
    internal static object _69(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.RoleDataChange_Notice.Type)value, reader);
        }
        return Read(default(global::Protocol.RoleDataChange_Notice.Type), reader);
    }
    internal static object _77(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.SaveMercenaryTeam_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.SaveMercenaryTeam_Ack.Type), reader);
    }
    internal static object _79(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.SaveMercenaryTeam_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.SaveMercenaryTeam_Req.Type), reader);
    }
    internal static object _81(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.StartLevelBattle_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.StartLevelBattle_Ack.Type), reader);
    }
    internal static object _83(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.StartLevelBattle_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.StartLevelBattle_Req.Type), reader);
    }
    internal static object _85(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.StartOutBattle_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.StartOutBattle_Ack.Type), reader);
    }
    internal static object _87(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.StartOutBattle_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.StartOutBattle_Req.Type), reader);
    }
    internal static object _89(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.UserCall_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.UserCall_Ack.Type), reader);
    }
    internal static object _91(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.UserCall_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.UserCall_Req.Type), reader);
    }
    internal static object _94(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.UserLogin_Ack.Type)value, reader);
        }
        return Read(default(global::Protocol.UserLogin_Ack.Type), reader);
    }
    internal static object _96(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.UserLogin_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.UserLogin_Req.Type), reader);
    }
    /// <summary>
    /// Serves key 98, UserRemove_Notice's Reason enum; _99 covers that message's Type enum.
    /// </summary>
    internal static object _98(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.UserRemove_Notice.Reason)value, reader);
        }
        return Read(default(global::Protocol.UserRemove_Notice.Reason), reader);
    }
    /// <summary>
    /// Serves key 99. The null path hands the typed reader default(UserRemove_Notice.Type).
    /// </summary>
    internal static object _99(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.UserRemove_Notice.Type)value, reader);
        }
        return Read(default(global::Protocol.UserRemove_Notice.Type), reader);
    }
    /// <summary>
    /// Serves key 101. Because the enum reader above ignores its seed, a null value and a non-null
    /// value give the same result: id, or an exception for any other raw number.
    /// </summary>
    internal static object _101(object value, ProtoReader reader)
    {
        if (value != null)
        {
            return Read((global::Protocol.UseSepll_Req.Type)value, reader);
        }
        return Read(default(global::Protocol.UseSepll_Req.Type), reader);
    }
}
