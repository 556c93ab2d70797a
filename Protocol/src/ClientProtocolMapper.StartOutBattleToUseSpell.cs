/*
 * Serializes and deserializes several Protocol messages with protobuf-net's low-level ProtoReader
 * and ProtoWriter, using one static Read or Write overload per message or nested enum, chosen by
 * parameter type. Each message Read loops over field headers until the reader reports 0. It
 * creates the instance lazily on the first field it meets and registers it with NoteObject. Any
 * field number it does not handle goes into extension data, so a later Write can append it back.
 * Message writers reject subclasses, skip fields holding null, empty or zero values, and finish
 * with the extension data; nested RoleData messages are bracketed by StartSubItem and EndSubItem
 * and handed to the RoleData overloads. Each Type enum maps its single id member to one fixed
 * integer and throws for any other value.
 */
using System;
using System.Collections.Generic;
using ProtoBuf;
using ProtoBuf.Meta;
using Protocol;
public sealed partial class ClientProtocolMapper :TypeModel
{
    /// <summary>
    /// Reads fields 1 and 2 as repeated RoleData entries and field 3 as battleId. An instance
    /// passed in is filled in place, while a null one is created on demand by whichever branch runs
    /// first.
    /// </summary>
    private static global::Protocol.StartOutBattle_Ack Read(global::Protocol.StartOutBattle_Ack instance, ProtoReader source)
    {
        int num;
        // ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends the
        // loop; a non-positive number never reaches the switch.
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                default:
                {
                    // Every case repeats this lazy creation because the first field can be any of
                    // them; NoteObject registers the new object with the reader right after it is
                    // built.
                    if (instance == null)
                    {
                        instance = new global::Protocol.StartOutBattle_Ack();
                        ProtoReader.NoteObject(instance, source);
                    }
                    // Unknown field numbers are kept as extension data on the instance rather than
                    // dropped, so a read followed by a Write of the same type sends them back out.
                    source.AppendExtensionData(instance);
                    break;
                }
                case 1:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.StartOutBattle_Ack();
                        ProtoReader.NoteObject(instance, source);
                    }
                    // Starts from the existing attacks list when there is one, so entries from an
                    // earlier field 1 block are kept and new ones are added after them.
                    List<global::Protocol.RoleData> baseList = instance.attacks;
                    if (baseList == null)
                    {
                        baseList = new List<global::Protocol.RoleData>();
                    }
                    // The field number is captured so the loop can keep consuming adjacent entries
                    // with the same number. For example, three consecutive field 1 entries are
                    // read in one pass of this case; the first different header is left for the
                    // outer while to handle.
                    int fieldNumber = source.FieldNumber;
                    do
                    {
                        global::Protocol.RoleData item;
                        // Each entry is length-delimited: StartSubItem limits the reader to that
                        // entry, and EndSubItem returns it to the enclosing message before the
                        // next header is tried.
                        SubItemToken token = ProtoReader.StartSubItem(source);
                        // Passing null makes the RoleData reader build a fresh object for every
                        // entry, so no two entries share an instance.
                        item = ClientProtocolMapper.Read((global::Protocol.RoleData)null, source);
                        ProtoReader.EndSubItem(token, source);
                        baseList.Add(item);
                    }
                    while (source.TryReadFieldHeader(fieldNumber));
                    break;
                }
                case 2:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.StartOutBattle_Ack();
                        ProtoReader.NoteObject(instance, source);
                    }
                    // Same pattern as field 1, applied to the defends list, with its own captured
                    // field number so only adjacent field 2 entries are consumed here.
                    List<global::Protocol.RoleData> defendList = instance.defends;
                    if (defendList == null)
                    {
                        defendList = new List<global::Protocol.RoleData>();
                    }
                    int defendFieldNumber = source.FieldNumber;
                    do
                    {
                        global::Protocol.RoleData defendItem;
                        SubItemToken defendToken = ProtoReader.StartSubItem(source);
                        defendItem = ClientProtocolMapper.Read((global::Protocol.RoleData)null, source);
                        ProtoReader.EndSubItem(defendToken, source);
                        defendList.Add(defendItem);
                    }
                    while (source.TryReadFieldHeader(defendFieldNumber));
                    break;
                }
                case 3:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.StartOutBattle_Ack();
                        ProtoReader.NoteObject(instance, source);
                    }
                    // A repeated field 3 overwrites battleId, so the last value on the wire wins.
                    instance.battleId = source.ReadString();
                    break;
                }
            }
        }
        // A message with no fields at all still yields a new, registered instance, so the method
        // returns an object even for empty input.
        if (instance == null)
        {
            instance = new global::Protocol.StartOutBattle_Ack();
            ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// Writes the enum as field 1 with varint encoding; only the id member has a wire value.
    /// </summary>
    private static void Write(global::Protocol.StartOutBattle_Ack.Type value, ProtoWriter dest)
    {
        // The header goes out before the value is checked, so an undefined value such as a cast
        // integer throws after header 1 is already in the output.
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        switch (value)
        {
            case global::Protocol.StartOutBattle_Ack.Type.id:
                ProtoWriter.WriteInt32(0x4007, dest);
                break;

            default:
                ProtoWriter.ThrowEnumException(dest, value);
                break;
        }
    }

    /// <summary>
    /// Reads only the varint value with no field header of its own, unlike the matching Write,
    /// which also emits header 1.
    /// </summary>
    private static global::Protocol.StartOutBattle_Ack.Type Read(global::Protocol.StartOutBattle_Ack.Type value, ProtoReader source)
    {
        int num = source.ReadInt32();
        switch (num)
        {
            case 0x4007:
                return global::Protocol.StartOutBattle_Ack.Type.id;
        }
        // Any number other than the one accepted above is rejected. The return below is only
        // reached if that call comes back, and then hands back the caller's value unchanged.
        source.ThrowEnumException(typeof(global::Protocol.StartOutBattle_Ack.Type), num);
        return value;
    }

    /// <summary>
    /// StartOutBattle_Req has no fields of its own in this mapper, so after the type check only
    /// extension data is written; an instance filled by the Read below sends back whatever fields
    /// it carried.
    /// </summary>
    private static void Write(global::Protocol.StartOutBattle_Req value, ProtoWriter dest)
    {
        // An exact type match is required because these routines carry no subtype information; a
        // derived instance is rejected rather than written with only the base members.
        if (value.GetType() != typeof(global::Protocol.StartOutBattle_Req))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.StartOutBattle_Req), value.GetType());
        }
        ProtoWriter.AppendExtensionData(value, dest);
    }

    /// <summary>
    /// Every field number falls to the default branch, so all incoming fields land in extension
    /// data.
    /// </summary>
    private static global::Protocol.StartOutBattle_Req Read(global::Protocol.StartOutBattle_Req instance, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                default:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.StartOutBattle_Req();
                        ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
                }
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.StartOutBattle_Req();
            ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// Same shape as the StartOutBattle_Ack Type writer, with its own constant; the reader below
    /// accepts only that constant.
    /// </summary>
    private static void Write(global::Protocol.StartOutBattle_Req.Type value, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        switch (value)
        {
            case global::Protocol.StartOutBattle_Req.Type.id:
                ProtoWriter.WriteInt32(0x4006, dest);
                break;

            default:
                ProtoWriter.ThrowEnumException(dest, value);
                break;
        }
    }

    /// <summary>
    /// Inverse of the writer above: the one accepted constant returns id, and any other integer is
    /// passed to ThrowEnumException.
    /// </summary>
    private static global::Protocol.StartOutBattle_Req.Type Read(global::Protocol.StartOutBattle_Req.Type value, ProtoReader source)
    {
        int num = source.ReadInt32();
        switch (num)
        {
            case 0x4006:
                return global::Protocol.StartOutBattle_Req.Type.id;
        }
        source.ThrowEnumException(typeof(global::Protocol.StartOutBattle_Req.Type), num);
        return value;
    }

    /// <summary>
    /// Writes result as field 1 only when it is non-null and non-empty, then the extension data.
    /// </summary>
    private static void Write(global::Protocol.UserCall_Ack value, ProtoWriter dest)
    {
        if (value.GetType() != typeof(global::Protocol.UserCall_Ack))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.UserCall_Ack), value.GetType());
        }
        string s = value.result;
        // Both null and the empty string are left off the wire, so after a read the property keeps
        // whatever value the instance had; an empty result cannot be told apart from a missing
        // one.
        if ((s != null) && (s != ""))
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            ProtoWriter.WriteString(s, dest);
        }
        ProtoWriter.AppendExtensionData(value, dest);
    }

    /// <summary>
    /// Mirror of the writer: field 1 fills result and any other number is preserved as extension
    /// data.
    /// </summary>
    private static global::Protocol.UserCall_Ack Read(global::Protocol.UserCall_Ack instance, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserCall_Ack();
                        ProtoReader.NoteObject(instance, source);
                    }
                    // Repeated field 1 entries overwrite each other; only the last string is kept.
                    instance.result = source.ReadString();
                    break;
                }
                default:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserCall_Ack();
                        ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
                }
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.UserCall_Ack();
            ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// Writes the id member as field 1 with its fixed constant; the reader below accepts only that
    /// same constant.
    /// </summary>
    private static void Write(global::Protocol.UserCall_Ack.Type value, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        switch (value)
        {
            case global::Protocol.UserCall_Ack.Type.id:
                ProtoWriter.WriteInt32(0x2031, dest);
                break;

            default:
                ProtoWriter.ThrowEnumException(dest, value);
                break;
        }
    }

    /// <summary>
    /// Reads just the varint value; a mismatch with the writer's constant is rejected.
    /// </summary>
    private static global::Protocol.UserCall_Ack.Type Read(global::Protocol.UserCall_Ack.Type value, ProtoReader source)
    {
        int num = source.ReadInt32();
        switch (num)
        {
            case 0x2031:
                return global::Protocol.UserCall_Ack.Type.id;
        }
        source.ThrowEnumException(typeof(global::Protocol.UserCall_Ack.Type), num);
        return value;
    }

    /// <summary>
    /// Writes function as field 1 and param as field 2, each only when non-empty, in ascending
    /// field order; Read accepts them in any order.
    /// </summary>
    private static void Write(global::Protocol.UserCall_Req value, ProtoWriter dest)
    {
        if (value.GetType() != typeof(global::Protocol.UserCall_Req))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.UserCall_Req), value.GetType());
        }
        string s = value.function;
        if ((s != null) && (s != ""))
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            ProtoWriter.WriteString(s, dest);
        }
        string param = value.param;
        if ((param != null) && (param != ""))
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
            ProtoWriter.WriteString(param, dest);
        }
        ProtoWriter.AppendExtensionData(value, dest);
    }

    /// <summary>
    /// Fills function and param from fields 1 and 2 in whatever order they arrive; a message
    /// carrying only param leaves function as the instance had it.
    /// </summary>
    private static global::Protocol.UserCall_Req Read(global::Protocol.UserCall_Req instance, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserCall_Req();
                        ProtoReader.NoteObject(instance, source);
                    }
                    instance.function = source.ReadString();
                    break;
                }
                case 2:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserCall_Req();
                        ProtoReader.NoteObject(instance, source);
                    }
                    instance.param = source.ReadString();
                    break;
                }
                default:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserCall_Req();
                        ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
                }
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.UserCall_Req();
            ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    private static void Write(global::Protocol.UserCall_Req.Type value, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        switch (value)
        {
            case global::Protocol.UserCall_Req.Type.id:
                ProtoWriter.WriteInt32(0x2030, dest);
                break;

            default:
                ProtoWriter.ThrowEnumException(dest, value);
                break;
        }
    }

    /// <summary>
    /// Only the constant written by the writer above maps back to id; every other integer is
    /// rejected.
    /// </summary>
    private static global::Protocol.UserCall_Req.Type Read(global::Protocol.UserCall_Req.Type value, ProtoReader source)
    {
        int num = source.ReadInt32();
        switch (num)
        {
            case 0x2030:
                return global::Protocol.UserCall_Req.Type.id;
        }
        source.ThrowEnumException(typeof(global::Protocol.UserCall_Req.Type), num);
        return value;
    }

    /// <summary>
    /// U_ID and U_Name are omitted when null or empty, the ulong gateway and source when zero, and
    /// roleData when null.
    /// </summary>
    private static void Write(global::Protocol.UserData value, ProtoWriter dest)
    {
        if (value.GetType() != typeof(global::Protocol.UserData))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.UserData), value.GetType());
        }
        string s = value.U_ID;
        if ((s != null) && (s != ""))
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            ProtoWriter.WriteString(s, dest);
        }
        string userName = value.U_Name;
        if ((userName != null) && (userName != ""))
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
            ProtoWriter.WriteString(userName, dest);
        }
        ulong gateway = value.gateway;
        // Zero counts as unset for these ulong fields, so a gateway of 0 is not sent and on read
        // the property keeps whatever the instance already holds.
        if (gateway != ((ulong) 0L))
        {
            ProtoWriter.WriteFieldHeader(3, WireType.Variant, dest);
            ProtoWriter.WriteUInt64(gateway, dest);
        }
        ulong sourceId = value.source;
        if (sourceId != ((ulong) 0L))
        {
            ProtoWriter.WriteFieldHeader(4, WireType.Variant, dest);
            ProtoWriter.WriteUInt64(sourceId, dest);
        }
        global::Protocol.RoleData data = value.roleData;
        if (data != null)
        {
            // A nested message uses the length-delimited wire type; StartSubItem reserves room for
            // the length prefix and EndSubItem fills it in once RoleData has been written.
            ProtoWriter.WriteFieldHeader(5, WireType.String, dest);
            SubItemToken token = ProtoWriter.StartSubItem(data, dest);
            ClientProtocolMapper.Write(data, dest);
            ProtoWriter.EndSubItem(token, dest);
        }
        ProtoWriter.AppendExtensionData(value, dest);
    }

    /// <summary>
    /// Fields 1 to 5 map to U_ID, U_Name, gateway, source and roleData in that order; anything else
    /// is preserved as extension data.
    /// </summary>
    private static global::Protocol.UserData Read(global::Protocol.UserData instance, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserData();
                        ProtoReader.NoteObject(instance, source);
                    }
                    instance.U_ID = source.ReadString();
                    break;
                }
                case 2:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserData();
                        ProtoReader.NoteObject(instance, source);
                    }
                    instance.U_Name = source.ReadString();
                    break;
                }
                case 3:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserData();
                        ProtoReader.NoteObject(instance, source);
                    }
                    // ReadUInt64 pairs with the writer's WriteUInt64, so values above
                    // long.MaxValue come back intact.
                    instance.gateway = source.ReadUInt64();
                    break;
                }
                case 4:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserData();
                        ProtoReader.NoteObject(instance, source);
                    }
                    instance.source = source.ReadUInt64();
                    break;
                }
                case 5:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserData();
                        ProtoReader.NoteObject(instance, source);
                    }
                    // The existing roleData is passed in, so a second field 5 merges into the same
                    // object instead of replacing it; with none present, the RoleData reader
                    // creates one.
                    global::Protocol.RoleData data = instance.roleData;
                    SubItemToken token = ProtoReader.StartSubItem(source);
                    data = ClientProtocolMapper.Read(data, source);
                    ProtoReader.EndSubItem(token, source);
                    // The null check keeps any existing roleData in place when the nested reader
                    // yields nothing.
                    if (data != null)
                    {
                        instance.roleData = data;
                    }
                    break;
                }
                default:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserData();
                        ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
                }
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.UserData();
            ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// Only sessionToken, on field 2, is written; this writer produces no field 1.
    /// </summary>
    private static void Write(global::Protocol.UserLogin_Ack value, ProtoWriter dest)
    {
        if (value.GetType() != typeof(global::Protocol.UserLogin_Ack))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.UserLogin_Ack), value.GetType());
        }
        string s = value.sessionToken;
        if ((s != null) && (s != ""))
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
            ProtoWriter.WriteString(s, dest);
        }
        ProtoWriter.AppendExtensionData(value, dest);
    }

    /// <summary>
    /// Field 2 fills sessionToken; a field 1 or any other number is kept as extension data.
    /// </summary>
    private static global::Protocol.UserLogin_Ack Read(global::Protocol.UserLogin_Ack instance, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 2:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserLogin_Ack();
                        ProtoReader.NoteObject(instance, source);
                    }
                    instance.sessionToken = source.ReadString();
                    break;
                }
                default:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserLogin_Ack();
                        ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
                }
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.UserLogin_Ack();
            ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    private static void Write(global::Protocol.UserLogin_Ack.Type value, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        switch (value)
        {
            case global::Protocol.UserLogin_Ack.Type.id:
                ProtoWriter.WriteInt32(0x2001, dest);
                break;

            default:
                ProtoWriter.ThrowEnumException(dest, value);
                break;
        }
    }

    /// <summary>
    /// Only the constant written above maps to id; reading any other integer throws.
    /// </summary>
    private static global::Protocol.UserLogin_Ack.Type Read(global::Protocol.UserLogin_Ack.Type value, ProtoReader source)
    {
        int num = source.ReadInt32();
        switch (num)
        {
            case 0x2001:
                return global::Protocol.UserLogin_Ack.Type.id;
        }
        source.ThrowEnumException(typeof(global::Protocol.UserLogin_Ack.Type), num);
        return value;
    }

    /// <summary>
    /// Writes uid (1), sid (2, varint ulong), Credential (3), sessionToken (4) and attachData (5),
    /// each skipped when null, empty or zero. For example, a request with only uid set produces a
    /// single field.
    /// </summary>
    private static void Write(global::Protocol.UserLogin_Req value, ProtoWriter dest)
    {
        if (value.GetType() != typeof(global::Protocol.UserLogin_Req))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.UserLogin_Req), value.GetType());
        }
        string s = value.uid;
        if ((s != null) && (s != ""))
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            ProtoWriter.WriteString(s, dest);
        }
        ulong sid = value.sid;
        // A sid of 0 is treated as unset and not written.
        if (sid != ((ulong) 0L))
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
            ProtoWriter.WriteUInt64(sid, dest);
        }
        string credential = value.Credential;
        if ((credential != null) && (credential != ""))
        {
            ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
            ProtoWriter.WriteString(credential, dest);
        }
        string sessionToken = value.sessionToken;
        if ((sessionToken != null) && (sessionToken != ""))
        {
            ProtoWriter.WriteFieldHeader(4, WireType.String, dest);
            ProtoWriter.WriteString(sessionToken, dest);
        }
        string attachData = value.attachData;
        if ((attachData != null) && (attachData != ""))
        {
            ProtoWriter.WriteFieldHeader(5, WireType.String, dest);
            ProtoWriter.WriteString(attachData, dest);
        }
        ProtoWriter.AppendExtensionData(value, dest);
    }

    /// <summary>
    /// Each of fields 1 to 5 sets its own property. Fields not sent leave the property as the
    /// instance held it, which for a null instance means the value of a freshly constructed
    /// UserLogin_Req.
    /// </summary>
    private static global::Protocol.UserLogin_Req Read(global::Protocol.UserLogin_Req instance, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserLogin_Req();
                        ProtoReader.NoteObject(instance, source);
                    }
                    instance.uid = source.ReadString();
                    break;
                }
                case 2:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserLogin_Req();
                        ProtoReader.NoteObject(instance, source);
                    }
                    // Read as an unsigned varint to match WriteUInt64 in the writer.
                    instance.sid = source.ReadUInt64();
                    break;
                }
                case 3:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserLogin_Req();
                        ProtoReader.NoteObject(instance, source);
                    }
                    instance.Credential = source.ReadString();
                    break;
                }
                case 4:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserLogin_Req();
                        ProtoReader.NoteObject(instance, source);
                    }
                    instance.sessionToken = source.ReadString();
                    break;
                }
                case 5:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserLogin_Req();
                        ProtoReader.NoteObject(instance, source);
                    }
                    instance.attachData = source.ReadString();
                    break;
                }
                default:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserLogin_Req();
                        ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
                }
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.UserLogin_Req();
            ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    private static void Write(global::Protocol.UserLogin_Req.Type value, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        switch (value)
        {
            case global::Protocol.UserLogin_Req.Type.id:
                ProtoWriter.WriteInt32(0x2000, dest);
                break;

            default:
                ProtoWriter.ThrowEnumException(dest, value);
                break;
        }
    }

    /// <summary>
    /// Reads the bare varint; only the one constant from the writer above is accepted.
    /// </summary>
    private static global::Protocol.UserLogin_Req.Type Read(global::Protocol.UserLogin_Req.Type value, ProtoReader source)
    {
        int num = source.ReadInt32();
        switch (num)
        {
            case 0x2000:
                return global::Protocol.UserLogin_Req.Type.id;
        }
        source.ThrowEnumException(typeof(global::Protocol.UserLogin_Req.Type), num);
        return value;
    }

    private static void Write(global::Protocol.UserRemove_Notice value, ProtoWriter dest)
    {
        if (value.GetType() != typeof(global::Protocol.UserRemove_Notice))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.UserRemove_Notice), value.GetType());
        }
        // The reason is read once into a local, so the omission check and the switch below see the
        // same value.
        global::Protocol.UserRemove_Notice.Reason currentReason = value.reason;
        // Replaced is treated as the default and left off the wire. From this method the switch
        // below therefore only writes 2 or 3.
        if (currentReason != global::Protocol.UserRemove_Notice.Reason.Replaced)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
            global::Protocol.UserRemove_Notice.Reason reason = currentReason;
            switch (reason)
            {
                case global::Protocol.UserRemove_Notice.Reason.Replaced:
                    ProtoWriter.WriteInt32(1, dest);
                    break;

                case global::Protocol.UserRemove_Notice.Reason.Hacked:
                    ProtoWriter.WriteInt32(2, dest);
                    break;

                case global::Protocol.UserRemove_Notice.Reason.Manual:
                    ProtoWriter.WriteInt32(3, dest);
                    break;

                default:
                    // An undefined Reason value, such as a cast integer outside the three members,
                    // passes the omission check and is rejected here.
                    ProtoWriter.ThrowEnumException(dest, reason);
                    break;
            }
        }
        ProtoWriter.AppendExtensionData(value, dest);
    }

    /// <summary>
    /// Field 1 is mapped back through the same 1, 2, 3 table the writers use. An absent field
    /// leaves reason as the instance had it, so an omitted Replaced only reads back as Replaced if
    /// that is the instance's starting value.
    /// </summary>
    private static global::Protocol.UserRemove_Notice Read(global::Protocol.UserRemove_Notice instance, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserRemove_Notice();
                        ProtoReader.NoteObject(instance, source);
                    }
                    int rawReason = source.ReadInt32();
                    // The default initializer only gives reason a definite value on the throwing
                    // branch; every accepted number assigns it explicitly.
                    global::Protocol.UserRemove_Notice.Reason reason = default(global::Protocol.UserRemove_Notice.Reason);
                    switch (rawReason)
                    {
                        case 1:
                            reason = global::Protocol.UserRemove_Notice.Reason.Replaced;
                            break;

                        case 2:
                            reason = global::Protocol.UserRemove_Notice.Reason.Hacked;
                            break;

                        case 3:
                            reason = global::Protocol.UserRemove_Notice.Reason.Manual;
                            break;

                        default:
                            // An unknown number such as 4 is rejected here instead of being stored
                            // as an out-of-range enum.
                            source.ThrowEnumException(typeof(global::Protocol.UserRemove_Notice.Reason), rawReason);
                            break;
                    }
                    instance.reason = reason;
                    break;
                }
                default:
                {
                    if (instance == null)
                    {
                        instance = new global::Protocol.UserRemove_Notice();
                        ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
                }
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.UserRemove_Notice();
            ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// This standalone writer emits Replaced as 1. The message writer above omits it instead.
    /// </summary>
    private static void Write(global::Protocol.UserRemove_Notice.Reason value, ProtoWriter dest)
    {
        // As in the Type writers, the header is written before the switch, so an undefined value
        // throws after header 1 is already in the output.
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        switch (value)
        {
            case global::Protocol.UserRemove_Notice.Reason.Replaced:
                ProtoWriter.WriteInt32(1, dest);
                return;

            case global::Protocol.UserRemove_Notice.Reason.Hacked:
                ProtoWriter.WriteInt32(2, dest);
                return;

            case global::Protocol.UserRemove_Notice.Reason.Manual:
                ProtoWriter.WriteInt32(3, dest);
                return;
        }
        ProtoWriter.ThrowEnumException(dest, value);
    }

    /// <summary>
    /// Inverse of the standalone writer: 1, 2 and 3 map to Replaced, Hacked and Manual. For
    /// example, 2 returns Hacked, while 0 goes to ThrowEnumException.
    /// </summary>
    private static global::Protocol.UserRemove_Notice.Reason Read(global::Protocol.UserRemove_Notice.Reason value, ProtoReader source)
    {
        int num = source.ReadInt32();
        switch (num)
        {
            case 1:
                return global::Protocol.UserRemove_Notice.Reason.Replaced;

            case 2:
                return global::Protocol.UserRemove_Notice.Reason.Hacked;

            case 3:
                return global::Protocol.UserRemove_Notice.Reason.Manual;
        }
        source.ThrowEnumException(typeof(global::Protocol.UserRemove_Notice.Reason), num);
        return value;
    }

    /// <summary>
    /// Same single-member mapping as the other Type writers, using this message's own constant.
    /// </summary>
    private static void Write(global::Protocol.UserRemove_Notice.Type value, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        switch (value)
        {
            case global::Protocol.UserRemove_Notice.Type.id:
                ProtoWriter.WriteInt32(0x2010, dest);
                break;

            default:
                ProtoWriter.ThrowEnumException(dest, value);
                break;
        }
    }

    /// <summary>
    /// Accepts only the constant written above and rejects every other integer.
    /// </summary>
    private static global::Protocol.UserRemove_Notice.Type Read(global::Protocol.UserRemove_Notice.Type value, ProtoReader source)
    {
        int num = source.ReadInt32();
        switch (num)
        {
            case 0x2010:
                return global::Protocol.UserRemove_Notice.Type.id;
        }
        source.ThrowEnumException(typeof(global::Protocol.UserRemove_Notice.Type), num);
        return value;
    }

    /// <summary>
    /// Writes spellId (field 1, varint), rid (2) and BattleId (3), skipping zero or empty values,
    /// then the extension data; a spellId of 0 is never sent and cannot be told apart from an unset
    /// one.
    /// </summary>
    private static void Write(global::Protocol.UseSepll_Req value, ProtoWriter dest)
    {
        if (value.GetType() != typeof(global::Protocol.UseSepll_Req))
        {
            TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.UseSepll_Req), value.GetType());
        }
        int spellId = value.spellId;
        if (spellId != 0)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
            // A negative spellId is sign-extended to 64 bits by the protobuf varint rules for
            // int32, so it takes ten bytes on the wire.
            ProtoWriter.WriteInt32(spellId, dest);
        }
        string s = value.rid;
        if ((s != null) && (s != ""))
        {
            ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
            ProtoWriter.WriteString(s, dest);
        }
        string battleId = value.BattleId;
        if ((battleId != null) && (battleId != ""))
        {
            ProtoWriter.WriteFieldHeader(3, WireType.String, dest);
            ProtoWriter.WriteString(battleId, dest);
        }
        ProtoWriter.AppendExtensionData(value, dest);
    }
}
