/*
 * Hand-written protobuf-net serializers for a set of request and acknowledge messages, battle
 * records, battle rewards and their enums, as overloads on one partial TypeModel. Each message
 * Write first checks the object's exact runtime type. It then emits only non-default fields, each
 * with its field header, and nests RoleData, Round and Item values between StartSubItem and
 * EndSubItem. It finishes by appending any stored extension data. The matching Read loops over
 * field headers, creates and registers the object on the first field it meets, and keeps unknown
 * fields as extension data. Each enum pair maps its members to fixed wire integers and throws on
 * any other value.
 */
using global::Protocol;
using global::ProtoBuf;
using global::ProtoBuf.Meta;
using System;
using System.Collections.Generic;

public sealed partial class ClientProtocolMapper : TypeModel
{
    /// <summary>
    /// Reads one int32 with no field header of its own, because the caller has already positioned
    /// the reader at the value. Only 8236 is accepted, and it maps to id; any other number goes to
    /// ThrowEnumException. The incoming val is never consulted, and result keeps the enum default
    /// unless the value matches.
    /// </summary>
    private static ActiveMercenaryTeam_Ack.Type Read(ActiveMercenaryTeam_Ack.Type val, ProtoReader source)
    {
        ActiveMercenaryTeam_Ack.Type result = default(ActiveMercenaryTeam_Ack.Type);
        int num = source.ReadInt32();
        if (num == 8236)
        {
            result = ActiveMercenaryTeam_Ack.Type.id;
        }
        else
        {
            source.ThrowEnumException(typeof(ActiveMercenaryTeam_Ack.Type), num);
        }
        return result;
    }

    /// <summary>
    /// Sends index as field 1, varint, and only when it is non-zero. An index of 0 therefore puts
    /// no bytes on the wire, and a reader sees whatever value a fresh ActiveMercenaryTeam_Req
    /// starts with.
    /// </summary>
    private static void Write(ActiveMercenaryTeam_Req obj, ProtoWriter dest)
    {
        Type typeFromHandle = typeof(ActiveMercenaryTeam_Req);
        // The type comparison is exact, so an instance of a derived class is rejected by
        // ThrowUnexpectedSubtype rather than being written with only the base class's fields.
        if (obj.GetType() != typeFromHandle)
        {
            TypeModel.ThrowUnexpectedSubtype(typeFromHandle, obj.GetType());
        }
        int num = obj.index;
        if (num != 0)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
            ProtoWriter.WriteInt32(num, dest);
        }
        // Extension data goes after the known fields. It holds fields that an earlier Read did not
        // recognise, so a decode followed by an encode carries them through.
        ProtoWriter.AppendExtensionData(obj, dest);
    }

    /// <summary>
    /// Merges fields into obj if one is passed, otherwise builds a new instance. ReadFieldHeader
    /// returns 0 at the end of the message or the current sub-item, which ends the loop. Field 1
    /// fills index, and every other field number is kept as extension data. The object is never
    /// null on return.
    /// </summary>
    private static ActiveMercenaryTeam_Req Read(ActiveMercenaryTeam_Req obj, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            if (num == 1)
            {
                if (obj == null)
                {
                    // The object is created only when the first field arrives, so a
                    // caller-supplied obj is kept and filled in place.
                    ActiveMercenaryTeam_Req activeMercenaryTeam_Req = new ActiveMercenaryTeam_Req();
                    // NoteObject registers the new instance with the reader as soon as it exists,
                    // before any field is assigned to it.
                    ProtoReader.NoteObject(activeMercenaryTeam_Req, source);
                    obj = activeMercenaryTeam_Req;
                }
                int num2 = source.ReadInt32();
                // If field 1 appears more than once, each occurrence overwrites the last, so the
                // final value wins.
                obj.index = num2;
            }
            else
            {
                if (obj == null)
                {
                    ActiveMercenaryTeam_Req activeMercenaryTeam_Req2 = new ActiveMercenaryTeam_Req();
                    ProtoReader.NoteObject(activeMercenaryTeam_Req2, source);
                    obj = activeMercenaryTeam_Req2;
                }
                // Unknown field numbers are not skipped. Their raw bytes are stored on obj so that
                // the Write above can emit them again.
                source.AppendExtensionData(obj);
            }
        }
        // This covers an empty message with no fields at all. It still yields a registered,
        // default-valued instance instead of null.
        if (obj == null)
        {
            ActiveMercenaryTeam_Req activeMercenaryTeam_Req3 = new ActiveMercenaryTeam_Req();
            ProtoReader.NoteObject(activeMercenaryTeam_Req3, source);
            obj = activeMercenaryTeam_Req3;
        }
        return obj;
    }

    /// <summary>
    /// Writes a field-1 varint header and then the single accepted value, 8235 for id. Any other
    /// member goes to ThrowEnumException.
    /// </summary>
    private static void Write(ActiveMercenaryTeam_Req.Type val, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        if (val == ActiveMercenaryTeam_Req.Type.id)
        {
            ProtoWriter.WriteInt32(8235, dest);
        }
        else
        {
            ProtoWriter.ThrowEnumException(dest, val);
        }
    }

    /// <summary>
    /// The inverse of the Write above: 8235 maps to id, and every other int32 is rejected through
    /// ThrowEnumException.
    /// </summary>
    private static ActiveMercenaryTeam_Req.Type Read(ActiveMercenaryTeam_Req.Type val, ProtoReader source)
    {
        ActiveMercenaryTeam_Req.Type result = default(ActiveMercenaryTeam_Req.Type);
        int num = source.ReadInt32();
        if (num == 8235)
        {
            result = ActiveMercenaryTeam_Req.Type.id;
        }
        else
        {
            source.ThrowEnumException(typeof(ActiveMercenaryTeam_Req.Type), num);
        }
        return result;
    }

    /// <summary>
    /// Sends detail as a length-delimited field 1, using WireType.String, which protobuf uses for
    /// any length-prefixed payload. A null detail omits the field entirely.
    /// </summary>
    private static void Write(ActiveUserRole_Ack obj, ProtoWriter dest)
    {
        Type typeFromHandle = typeof(ActiveUserRole_Ack);
        if (obj.GetType() != typeFromHandle)
        {
            TypeModel.ThrowUnexpectedSubtype(typeFromHandle, obj.GetType());
        }
        RoleData detail = obj.detail;
        if (detail != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            // StartSubItem and EndSubItem bracket the nested RoleData so the writer can produce
            // its length prefix. The token must go back to the matching EndSubItem, and nested
            // items must close in reverse order of opening.
            SubItemToken token = ProtoWriter.StartSubItem(detail, dest);
            global::ClientProtocolMapper.Write(detail, dest);
            ProtoWriter.EndSubItem(token, dest);
        }
        ProtoWriter.AppendExtensionData(obj, dest);
    }

    /// <summary>
    /// Only field 1 is known, and it carries a nested RoleData. Every other field number becomes
    /// extension data. As with the other Reads, the result is never null.
    /// </summary>
    private static ActiveUserRole_Ack Read(ActiveUserRole_Ack obj, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            if (num == 1)
            {
                if (obj == null)
                {
                    ActiveUserRole_Ack activeUserRole_Ack = new ActiveUserRole_Ack();
                    ProtoReader.NoteObject(activeUserRole_Ack, source);
                    obj = activeUserRole_Ack;
                }
                // The current detail is handed to the nested Read as its starting object, so a
                // repeated field 1 starts from what has already been read.
                RoleData detail = obj.detail;
                // StartSubItem limits the reader to the nested message's length prefix, so the
                // RoleData Read sees end-of-message at its boundary. EndSubItem then restores the
                // outer message's limit.
                SubItemToken token = ProtoReader.StartSubItem(source);
                RoleData roleData = global::ClientProtocolMapper.Read(detail, source);
                ProtoReader.EndSubItem(token, source);
                RoleData roleData2 = roleData;
                // Only a non-null nested result replaces detail, so an existing value is never
                // cleared here.
                if (roleData2 != null)
                {
                    obj.detail = roleData2;
                }
            }
            else
            {
                if (obj == null)
                {
                    ActiveUserRole_Ack activeUserRole_Ack2 = new ActiveUserRole_Ack();
                    ProtoReader.NoteObject(activeUserRole_Ack2, source);
                    obj = activeUserRole_Ack2;
                }
                source.AppendExtensionData(obj);
            }
        }
        if (obj == null)
        {
            ActiveUserRole_Ack activeUserRole_Ack3 = new ActiveUserRole_Ack();
            ProtoReader.NoteObject(activeUserRole_Ack3, source);
            obj = activeUserRole_Ack3;
        }
        return obj;
    }

    /// <summary>
    /// Maps id to the wire value 8228 under a field-1 varint header. Every other member of this
    /// enum is rejected.
    /// </summary>
    private static void Write(ActiveUserRole_Ack.Type val, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        if (val == ActiveUserRole_Ack.Type.id)
        {
            ProtoWriter.WriteInt32(8228, dest);
        }
        else
        {
            ProtoWriter.ThrowEnumException(dest, val);
        }
    }

    /// <summary>
    /// Accepts only 8228 and returns id; any other int32 is passed to ThrowEnumException.
    /// </summary>
    private static ActiveUserRole_Ack.Type Read(ActiveUserRole_Ack.Type val, ProtoReader source)
    {
        ActiveUserRole_Ack.Type result = default(ActiveUserRole_Ack.Type);
        int num = source.ReadInt32();
        if (num == 8228)
        {
            result = ActiveUserRole_Ack.Type.id;
        }
        else
        {
            source.ThrowEnumException(typeof(ActiveUserRole_Ack.Type), num);
        }
        return result;
    }

    /// <summary>
    /// Applies the same exact-type check as the other message Writes, then emits rid as field 1 and
    /// finally any extension data.
    /// </summary>
    private static void Write(ActiveUserRole_Req obj, ProtoWriter dest)
    {
        Type typeFromHandle = typeof(ActiveUserRole_Req);
        if (obj.GetType() != typeFromHandle)
        {
            TypeModel.ThrowUnexpectedSubtype(typeFromHandle, obj.GetType());
        }
        string rid = obj.rid;
        // Both null and "" are treated as absent and left off the wire. A round trip therefore
        // cannot tell an empty rid from a missing one; both read back as the value a new
        // ActiveUserRole_Req starts with.
        if (rid != null && !(rid == ""))
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            ProtoWriter.WriteString(rid, dest);
        }
        ProtoWriter.AppendExtensionData(obj, dest);
    }

    /// <summary>
    /// Reads rid from field 1 and keeps every other field as extension data. The object is created
    /// and noted lazily, as in the other Reads.
    /// </summary>
    private static ActiveUserRole_Req Read(ActiveUserRole_Req obj, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            if (num == 1)
            {
                if (obj == null)
                {
                    ActiveUserRole_Req activeUserRole_Req = new ActiveUserRole_Req();
                    ProtoReader.NoteObject(activeUserRole_Req, source);
                    obj = activeUserRole_Req;
                }
                string text = source.ReadString();
                // The assignment is guarded, so a null from ReadString never overwrites an rid
                // that is already set.
                if (text != null)
                {
                    obj.rid = text;
                }
            }
            else
            {
                if (obj == null)
                {
                    ActiveUserRole_Req activeUserRole_Req2 = new ActiveUserRole_Req();
                    ProtoReader.NoteObject(activeUserRole_Req2, source);
                    obj = activeUserRole_Req2;
                }
                source.AppendExtensionData(obj);
            }
        }
        if (obj == null)
        {
            ActiveUserRole_Req activeUserRole_Req3 = new ActiveUserRole_Req();
            ProtoReader.NoteObject(activeUserRole_Req3, source);
            obj = activeUserRole_Req3;
        }
        return obj;
    }

    /// <summary>
    /// Maps id to 8227 under a field-1 varint header and throws for every other value.
    /// </summary>
    private static void Write(ActiveUserRole_Req.Type val, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        if (val == ActiveUserRole_Req.Type.id)
        {
            ProtoWriter.WriteInt32(8227, dest);
        }
        else
        {
            ProtoWriter.ThrowEnumException(dest, val);
        }
    }

    /// <summary>
    /// Accepts only 8227, returning id, and rejects everything else.
    /// </summary>
    private static ActiveUserRole_Req.Type Read(ActiveUserRole_Req.Type val, ProtoReader source)
    {
        ActiveUserRole_Req.Type result = default(ActiveUserRole_Req.Type);
        int num = source.ReadInt32();
        if (num == 8227)
        {
            result = ActiveUserRole_Req.Type.id;
        }
        else
        {
            source.ThrowEnumException(typeof(ActiveUserRole_Req.Type), num);
        }
        return result;
    }

    /// <summary>
    /// Writes data as the nested RoleData in field 1 when it is not null, then appends any
    /// extension data.
    /// </summary>
    private static void Write(AddMercenary_Ack obj, ProtoWriter dest)
    {
        Type typeFromHandle = typeof(AddMercenary_Ack);
        if (obj.GetType() != typeFromHandle)
        {
            TypeModel.ThrowUnexpectedSubtype(typeFromHandle, obj.GetType());
        }
        RoleData data = obj.data;
        if (data != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            SubItemToken token = ProtoWriter.StartSubItem(data, dest);
            global::ClientProtocolMapper.Write(data, dest);
            ProtoWriter.EndSubItem(token, dest);
        }
        ProtoWriter.AppendExtensionData(obj, dest);
    }

    /// <summary>
    /// Decodes field 1 into data by reading into the existing RoleData, and stores all other fields
    /// as extension data.
    /// </summary>
    private static AddMercenary_Ack Read(AddMercenary_Ack obj, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            if (num == 1)
            {
                if (obj == null)
                {
                    AddMercenary_Ack addMercenary_Ack = new AddMercenary_Ack();
                    ProtoReader.NoteObject(addMercenary_Ack, source);
                    obj = addMercenary_Ack;
                }
                RoleData data = obj.data;
                SubItemToken token = ProtoReader.StartSubItem(source);
                RoleData roleData = global::ClientProtocolMapper.Read(data, source);
                ProtoReader.EndSubItem(token, source);
                RoleData roleData2 = roleData;
                if (roleData2 != null)
                {
                    obj.data = roleData2;
                }
            }
            else
            {
                if (obj == null)
                {
                    AddMercenary_Ack addMercenary_Ack2 = new AddMercenary_Ack();
                    ProtoReader.NoteObject(addMercenary_Ack2, source);
                    obj = addMercenary_Ack2;
                }
                source.AppendExtensionData(obj);
            }
        }
        if (obj == null)
        {
            AddMercenary_Ack addMercenary_Ack3 = new AddMercenary_Ack();
            ProtoReader.NoteObject(addMercenary_Ack3, source);
            obj = addMercenary_Ack3;
        }
        return obj;
    }

    /// <summary>
    /// Writes 8232 for id under a field-1 varint header and throws for any other member.
    /// </summary>
    private static void Write(AddMercenary_Ack.Type val, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        if (val == AddMercenary_Ack.Type.id)
        {
            ProtoWriter.WriteInt32(8232, dest);
        }
        else
        {
            ProtoWriter.ThrowEnumException(dest, val);
        }
    }

    /// <summary>
    /// Only 8232 decodes, to id; every other number throws through ThrowEnumException.
    /// </summary>
    private static AddMercenary_Ack.Type Read(AddMercenary_Ack.Type val, ProtoReader source)
    {
        AddMercenary_Ack.Type result = default(AddMercenary_Ack.Type);
        int num = source.ReadInt32();
        if (num == 8232)
        {
            result = AddMercenary_Ack.Type.id;
        }
        else
        {
            source.ThrowEnumException(typeof(AddMercenary_Ack.Type), num);
        }
        return result;
    }

    /// <summary>
    /// prototype uses field number 2, not 1, and is omitted when it is 0. Nothing is ever written
    /// as field 1 for this message.
    /// </summary>
    private static void Write(AddMercenary_Req obj, ProtoWriter dest)
    {
        Type typeFromHandle = typeof(AddMercenary_Req);
        if (obj.GetType() != typeFromHandle)
        {
            TypeModel.ThrowUnexpectedSubtype(typeFromHandle, obj.GetType());
        }
        int num = obj.prototype;
        if (num != 0)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
            ProtoWriter.WriteInt32(num, dest);
        }
        ProtoWriter.AppendExtensionData(obj, dest);
    }

    /// <summary>
    /// The known field here is 2. A field 1 arriving on the wire is therefore not an error; it is
    /// stored as extension data like any other unknown field.
    /// </summary>
    private static AddMercenary_Req Read(AddMercenary_Req obj, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            if (num == 2)
            {
                if (obj == null)
                {
                    AddMercenary_Req addMercenary_Req = new AddMercenary_Req();
                    ProtoReader.NoteObject(addMercenary_Req, source);
                    obj = addMercenary_Req;
                }
                int num2 = source.ReadInt32();
                obj.prototype = num2;
            }
            else
            {
                if (obj == null)
                {
                    AddMercenary_Req addMercenary_Req2 = new AddMercenary_Req();
                    ProtoReader.NoteObject(addMercenary_Req2, source);
                    obj = addMercenary_Req2;
                }
                source.AppendExtensionData(obj);
            }
        }
        if (obj == null)
        {
            AddMercenary_Req addMercenary_Req3 = new AddMercenary_Req();
            ProtoReader.NoteObject(addMercenary_Req3, source);
            obj = addMercenary_Req3;
        }
        return obj;
    }

    /// <summary>
    /// The enum header still uses field 1, independent of the message's own field numbers. Only id
    /// is accepted, and it is written as 8231.
    /// </summary>
    private static void Write(AddMercenary_Req.Type val, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        if (val == AddMercenary_Req.Type.id)
        {
            ProtoWriter.WriteInt32(8231, dest);
        }
        else
        {
            ProtoWriter.ThrowEnumException(dest, val);
        }
    }

    /// <summary>
    /// Accepts only 8231, returning id; any other value throws.
    /// </summary>
    private static AddMercenary_Req.Type Read(AddMercenary_Req.Type val, ProtoReader source)
    {
        AddMercenary_Req.Type result = default(AddMercenary_Req.Type);
        int num = source.ReadInt32();
        if (num == 8231)
        {
            result = AddMercenary_Req.Type.id;
        }
        else
        {
            source.ThrowEnumException(typeof(AddMercenary_Req.Type), num);
        }
        return result;
    }

    /// <summary>
    /// Encodes id as field 1, result as field 2, and then the three lists as repeated
    /// length-delimited fields 10, 11 and 12. Each element gets its own header, so the lists are
    /// not packed. A null list and an empty list both produce no bytes.
    /// </summary>
    private static void Write(BattleRecord obj, ProtoWriter dest)
    {
        Type typeFromHandle = typeof(BattleRecord);
        if (obj.GetType() != typeFromHandle)
        {
            TypeModel.ThrowUnexpectedSubtype(typeFromHandle, obj.GetType());
        }
        string id = obj.id;
        if (id != null && !(id == ""))
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            ProtoWriter.WriteString(id, dest);
        }
        BattleResultType result = obj.result;
        // draw is treated as the default, so field 2 is left out for it. A decoded record
        // shows draw only through whatever value a new BattleRecord starts with.
        // win_attack, win_defend and not_the_end go out as 2, 3 and 4.
        if (result != BattleResultType.draw)
        {
            ProtoWriter.WriteFieldHeader(2, WireType.Variant, dest);
            if (result == BattleResultType.draw)
            {
                ProtoWriter.WriteInt32(1, dest);
            }
            else if (result == BattleResultType.win_attack)
            {
                ProtoWriter.WriteInt32(2, dest);
            }
            else if (result == BattleResultType.win_defend)
            {
                ProtoWriter.WriteInt32(3, dest);
            }
            else if (result == BattleResultType.not_the_end)
            {
                ProtoWriter.WriteInt32(4, dest);
            }
            else
            {
                ProtoWriter.ThrowEnumException(dest, result);
            }
        }
        // Every attacker RoleData becomes its own field-10 entry. For example, a list of three
        // produces three field-10 headers, each followed by a length-prefixed RoleData.
        List<RoleData> attacks = obj.attacks;
        if (attacks != null)
        {
            // List<T> enumeration throws if the list is changed during the loop, so attacks must
            // not be modified while it is being written. The finally block disposes the enumerator
            // even when a nested Write throws.
            List<RoleData>.Enumerator enumerator = attacks.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    RoleData current = enumerator.Current;
                    ProtoWriter.WriteFieldHeader(10, WireType.String, dest);
                    SubItemToken token = ProtoWriter.StartSubItem(current, dest);
                    global::ClientProtocolMapper.Write(current, dest);
                    ProtoWriter.EndSubItem(token, dest);
                }
            }
            finally
            {
                ((IDisposable)enumerator).Dispose();
            }
        }
        // The defenders follow the same per-element pattern under field 11, after all attack
        // entries.
        List<RoleData> defends = obj.defends;
        if (defends != null)
        {
            List<RoleData>.Enumerator enumerator2 = defends.GetEnumerator();
            try
            {
                while (enumerator2.MoveNext())
                {
                    RoleData current2 = enumerator2.Current;
                    ProtoWriter.WriteFieldHeader(11, WireType.String, dest);
                    SubItemToken token2 = ProtoWriter.StartSubItem(current2, dest);
                    global::ClientProtocolMapper.Write(current2, dest);
                    ProtoWriter.EndSubItem(token2, dest);
                }
            }
            finally
            {
                ((IDisposable)enumerator2).Dispose();
            }
        }
        // Each Round is written as a separate field-12 entry, after attacks and defends.
        List<Round> rounds = obj.rounds;
        if (rounds != null)
        {
            List<Round>.Enumerator enumerator3 = rounds.GetEnumerator();
            try
            {
                while (enumerator3.MoveNext())
                {
                    Round current3 = enumerator3.Current;
                    ProtoWriter.WriteFieldHeader(12, WireType.String, dest);
                    SubItemToken token3 = ProtoWriter.StartSubItem(current3, dest);
                    global::ClientProtocolMapper.Write(current3, dest);
                    ProtoWriter.EndSubItem(token3, dest);
                }
            }
            finally
            {
                ((IDisposable)enumerator3).Dispose();
            }
        }
        ProtoWriter.AppendExtensionData(obj, dest);
    }

    /// <summary>
    /// Decodes fields 1, 2, 10, 11 and 12 and keeps every other field as extension data. The result
    /// local lives outside the loop, and the object is created and noted on whichever field comes
    /// first.
    /// </summary>
    private static BattleRecord Read(BattleRecord obj, ProtoReader source)
    {
        BattleResultType result = default(BattleResultType);
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            if (num == 1)
            {
                if (obj == null)
                {
                    BattleRecord battleRecord = new BattleRecord();
                    ProtoReader.NoteObject(battleRecord, source);
                    obj = battleRecord;
                }
                string text = source.ReadString();
                if (text != null)
                {
                    obj.id = text;
                }
            }
            else if (num == 2)
            {
                if (obj == null)
                {
                    BattleRecord battleRecord2 = new BattleRecord();
                    ProtoReader.NoteObject(battleRecord2, source);
                    obj = battleRecord2;
                }
                // Wire values map back as 1 to draw, 2 to win_attack, 3 to win_defend and 4 to
                // not_the_end. For example, 3 gives win_defend, while 0 or 5 reach
                // ThrowEnumException before obj.result is assigned.
                int num2 = source.ReadInt32();
                if (num2 == 1)
                {
                    result = BattleResultType.draw;
                }
                else if (num2 == 2)
                {
                    result = BattleResultType.win_attack;
                }
                else if (num2 == 3)
                {
                    result = BattleResultType.win_defend;
                }
                else if (num2 == 4)
                {
                    result = BattleResultType.not_the_end;
                }
                else
                {
                    source.ThrowEnumException(typeof(BattleResultType), num2);
                }
                obj.result = result;
            }
            else if (num == 10)
            {
                if (obj == null)
                {
                    BattleRecord battleRecord3 = new BattleRecord();
                    ProtoReader.NoteObject(battleRecord3, source);
                    obj = battleRecord3;
                }
                List<RoleData> attacks = obj.attacks;
                if (attacks == null)
                {
                    attacks = new List<RoleData>();
                }
                // The field number of the header just read is remembered so the do-while can pick
                // up consecutive entries of the same repeated field without going back to the
                // outer loop.
                int fieldNumber = source.FieldNumber;
                do
                {
                    List<RoleData> list = attacks;
                    SubItemToken token = ProtoReader.StartSubItem(source);
                    // Null is passed in, so each field-10 entry is decoded as a fresh RoleData
                    // rather than merged into an earlier one.
                    RoleData obj2 = global::ClientProtocolMapper.Read((RoleData)null, source);
                    ProtoReader.EndSubItem(token, source);
                    list.Add(obj2);
                }
                while (source.TryReadFieldHeader(fieldNumber));
            }
            else if (num == 11)
            {
                if (obj == null)
                {
                    BattleRecord battleRecord4 = new BattleRecord();
                    ProtoReader.NoteObject(battleRecord4, source);
                    obj = battleRecord4;
                }
                List<RoleData> defends = obj.defends;
                if (defends == null)
                {
                    defends = new List<RoleData>();
                }
                int fieldNumber2 = source.FieldNumber;
                do
                {
                    List<RoleData> list2 = defends;
                    SubItemToken token2 = ProtoReader.StartSubItem(source);
                    // Each defender entry is read between its own StartSubItem and EndSubItem, so
                    // the nested Read stops at that entry's length boundary.
                    RoleData obj3 = global::ClientProtocolMapper.Read((RoleData)null, source);
                    ProtoReader.EndSubItem(token2, source);
                    list2.Add(obj3);
                }
                while (source.TryReadFieldHeader(fieldNumber2));
            }
            else if (num == 12)
            {
                if (obj == null)
                {
                    BattleRecord battleRecord5 = new BattleRecord();
                    ProtoReader.NoteObject(battleRecord5, source);
                    obj = battleRecord5;
                }
                List<Round> rounds = obj.rounds;
                if (rounds == null)
                {
                    rounds = new List<Round>();
                }
                // Round entries are gathered the same way. Consecutive field-12 headers are read
                // in one pass, and each one becomes a new Round.
                int fieldNumber3 = source.FieldNumber;
                do
                {
                    List<Round> list3 = rounds;
                    SubItemToken token3 = ProtoReader.StartSubItem(source);
                    Round obj4 = global::ClientProtocolMapper.Read((Round)null, source);
                    ProtoReader.EndSubItem(token3, source);
                    list3.Add(obj4);
                }
                while (source.TryReadFieldHeader(fieldNumber3));
            }
            else
            {
                if (obj == null)
                {
                    BattleRecord battleRecord6 = new BattleRecord();
                    ProtoReader.NoteObject(battleRecord6, source);
                    obj = battleRecord6;
                }
                source.AppendExtensionData(obj);
            }
        }
        // A BattleRecord with no fields still comes back as a registered default instance, never
        // null.
        if (obj == null)
        {
            BattleRecord battleRecord7 = new BattleRecord();
            ProtoReader.NoteObject(battleRecord7, source);
            obj = battleRecord7;
        }
        return obj;
    }

    /// <summary>
    /// The standalone enum encoding writes a field-1 header and then 1, 2, 3 or 4. For example,
    /// win_attack is written as 2. Unlike field 2 inside BattleRecord, draw is always written here,
    /// as 1.
    /// </summary>
    private static void Write(BattleResultType val, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        if (val == BattleResultType.draw)
        {
            ProtoWriter.WriteInt32(1, dest);
        }
        else if (val == BattleResultType.win_attack)
        {
            ProtoWriter.WriteInt32(2, dest);
        }
        else if (val == BattleResultType.win_defend)
        {
            ProtoWriter.WriteInt32(3, dest);
        }
        else if (val == BattleResultType.not_the_end)
        {
            ProtoWriter.WriteInt32(4, dest);
        }
        else
        {
            ProtoWriter.ThrowEnumException(dest, val);
        }
    }

    /// <summary>
    /// Mirrors the Write above: 1 to 4 map back to the four members, and any other int32, including
    /// 0, is rejected.
    /// </summary>
    private static BattleResultType Read(BattleResultType val, ProtoReader source)
    {
        BattleResultType result = default(BattleResultType);
        int num = source.ReadInt32();
        if (num == 1)
        {
            result = BattleResultType.draw;
        }
        else if (num == 2)
        {
            result = BattleResultType.win_attack;
        }
        else if (num == 3)
        {
            result = BattleResultType.win_defend;
        }
        else if (num == 4)
        {
            result = BattleResultType.not_the_end;
        }
        else
        {
            source.ThrowEnumException(typeof(BattleResultType), num);
        }
        return result;
    }

    /// <summary>
    /// Sends exp as field 1 only when it is non-zero. Each Item in droplist is then sent as its own
    /// length-delimited field-2 entry, followed by any extension data.
    /// </summary>
    private static void Write(BattleReward obj, ProtoWriter dest)
    {
        Type typeFromHandle = typeof(BattleReward);
        if (obj.GetType() != typeFromHandle)
        {
            TypeModel.ThrowUnexpectedSubtype(typeFromHandle, obj.GetType());
        }
        int num = obj.exp;
        if (num != 0)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
            ProtoWriter.WriteInt32(num, dest);
        }
        // A null droplist and an empty droplist both produce no field-2 bytes.
        List<Item> droplist = obj.droplist;
        if (droplist != null)
        {
            List<Item>.Enumerator enumerator = droplist.GetEnumerator();
            try
            {
                while (enumerator.MoveNext())
                {
                    Item current = enumerator.Current;
                    ProtoWriter.WriteFieldHeader(2, WireType.String, dest);
                    SubItemToken token = ProtoWriter.StartSubItem(current, dest);
                    global::ClientProtocolMapper.Write(current, dest);
                    ProtoWriter.EndSubItem(token, dest);
                }
            }
            finally
            {
                ((IDisposable)enumerator).Dispose();
            }
        }
        ProtoWriter.AppendExtensionData(obj, dest);
    }

    /// <summary>
    /// Field 1 sets exp, so the last occurrence wins. Field 2 entries are read as new Items, and
    /// unknown fields are kept as extension data. The method never returns null.
    /// </summary>
    private static BattleReward Read(BattleReward obj, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            if (num == 1)
            {
                if (obj == null)
                {
                    BattleReward battleReward = new BattleReward();
                    ProtoReader.NoteObject(battleReward, source);
                    obj = battleReward;
                }
                int num2 = source.ReadInt32();
                obj.exp = num2;
            }
            else if (num == 2)
            {
                if (obj == null)
                {
                    BattleReward battleReward2 = new BattleReward();
                    ProtoReader.NoteObject(battleReward2, source);
                    obj = battleReward2;
                }
                List<Item> droplist = obj.droplist;
                if (droplist == null)
                {
                    droplist = new List<Item>();
                }
                // Consecutive field-2 headers are consumed by the inner do-while through
                // TryReadFieldHeader. Entries of field 2 that are separated by other fields are
                // read on later passes of the outer loop.
                int fieldNumber = source.FieldNumber;
                do
                {
                    List<Item> list = droplist;
                    SubItemToken token = ProtoReader.StartSubItem(source);
                    Item obj2 = global::ClientProtocolMapper.Read((Item)null, source);
                    ProtoReader.EndSubItem(token, source);
                    list.Add(obj2);
                }
                while (source.TryReadFieldHeader(fieldNumber));
            }
            else
            {
                if (obj == null)
                {
                    BattleReward battleReward3 = new BattleReward();
                    ProtoReader.NoteObject(battleReward3, source);
                    obj = battleReward3;
                }
                source.AppendExtensionData(obj);
            }
        }
        if (obj == null)
        {
            BattleReward battleReward4 = new BattleReward();
            ProtoReader.NoteObject(battleReward4, source);
            obj = battleReward4;
        }
        return obj;
    }

    private static void Write(BattleType val, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        // Only battle_map has a wire value, 1. Any other BattleType throws on write.
        if (val == BattleType.battle_map)
        {
            ProtoWriter.WriteInt32(1, dest);
        }
        else
        {
            ProtoWriter.ThrowEnumException(dest, val);
        }
    }

    /// <summary>
    /// Only the wire value 1 is accepted, and it decodes to battle_map; any other number throws.
    /// The incoming val is ignored.
    /// </summary>
    private static BattleType Read(BattleType val, ProtoReader source)
    {
        BattleType result = default(BattleType);
        int num = source.ReadInt32();
        if (num == 1)
        {
            result = BattleType.battle_map;
        }
        else
        {
            source.ThrowEnumException(typeof(BattleType), num);
        }
        return result;
    }

    /// <summary>
    /// Writes detail as a nested RoleData in field 1 when it is not null, then appends any
    /// extension data. The exact-type check comes first, as in every message Write here.
    /// </summary>
    private static void Write(CreateUserRole_Ack obj, ProtoWriter dest)
    {
        Type typeFromHandle = typeof(CreateUserRole_Ack);
        if (obj.GetType() != typeFromHandle)
        {
            TypeModel.ThrowUnexpectedSubtype(typeFromHandle, obj.GetType());
        }
        RoleData detail = obj.detail;
        if (detail != null)
        {
            ProtoWriter.WriteFieldHeader(1, WireType.String, dest);
            SubItemToken token = ProtoWriter.StartSubItem(detail, dest);
            global::ClientProtocolMapper.Write(detail, dest);
            ProtoWriter.EndSubItem(token, dest);
        }
        ProtoWriter.AppendExtensionData(obj, dest);
    }

    /// <summary>
    /// Reads field 1 into detail by starting from the existing RoleData, and assigns only a
    /// non-null result. Every other field becomes extension data, and the object is created on
    /// demand.
    /// </summary>
    private static CreateUserRole_Ack Read(CreateUserRole_Ack obj, ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            if (num == 1)
            {
                if (obj == null)
                {
                    CreateUserRole_Ack createUserRole_Ack = new CreateUserRole_Ack();
                    ProtoReader.NoteObject(createUserRole_Ack, source);
                    obj = createUserRole_Ack;
                }
                RoleData detail = obj.detail;
                SubItemToken token = ProtoReader.StartSubItem(source);
                RoleData roleData = global::ClientProtocolMapper.Read(detail, source);
                ProtoReader.EndSubItem(token, source);
                RoleData roleData2 = roleData;
                if (roleData2 != null)
                {
                    obj.detail = roleData2;
                }
            }
            else
            {
                if (obj == null)
                {
                    CreateUserRole_Ack createUserRole_Ack2 = new CreateUserRole_Ack();
                    ProtoReader.NoteObject(createUserRole_Ack2, source);
                    obj = createUserRole_Ack2;
                }
                source.AppendExtensionData(obj);
            }
        }
        if (obj == null)
        {
            CreateUserRole_Ack createUserRole_Ack3 = new CreateUserRole_Ack();
            ProtoReader.NoteObject(createUserRole_Ack3, source);
            obj = createUserRole_Ack3;
        }
        return obj;
    }

    /// <summary>
    /// id goes out as 8230 under a field-1 varint header; any other member is passed to
    /// ThrowEnumException.
    /// </summary>
    private static void Write(CreateUserRole_Ack.Type val, ProtoWriter dest)
    {
        ProtoWriter.WriteFieldHeader(1, WireType.Variant, dest);
        if (val == CreateUserRole_Ack.Type.id)
        {
            ProtoWriter.WriteInt32(8230, dest);
        }
        else
        {
            ProtoWriter.ThrowEnumException(dest, val);
        }
    }
}
