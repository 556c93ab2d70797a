public sealed partial class ClientProtocolMapper : global::ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// Decodes one RoleSpell message whose fields 1, 2 and 3 each hold repeated int32 values. If
    /// the caller passes an existing instance, the decoded fields are applied to that object. If it
    /// passes null, an object is created at the first field. Each field accepts both wire forms a
    /// writer may use: one varint entry per value, or a single length-delimited packed block.
    /// </summary>
    private static global::Protocol.RoleSpell Read(global::Protocol.RoleSpell instance, global::ProtoBuf.ProtoReader source)
    {
        int num;
        // ReadFieldHeader returns 0 at the end of the message or of the enclosing sub-item, so the
        // loop stops exactly at this message's boundary even when it is nested inside another
        // message.
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                    {
                        // The object is created only on the first field seen. NoteObject then
                        // registers it with the reader before any nested data is read, so the
                        // reader can track it if the same object is referenced again.
                        if (instance == null)
                        {
                            instance = new global::Protocol.RoleSpell();
                            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                        }
                        // If fixSpellId already holds a list, the decoded values are appended
                        // after its existing entries, so repeated occurrences of field 1
                        // accumulate rather than replace. Otherwise a fresh list receives them.
                        var __val = instance.fixSpellId ?? new global::System.Collections.Generic.List<int>();
                        // The wire type tells the two encodings apart. For [1, 2] in field 1, the
                        // unpacked form is the bytes 08 01 08 02 (varint wire type), and the
                        // packed form is 0A 02 01 02 (wire type String, a length of 2, then the
                        // raw varints).
                        if (source.WireType != global::ProtoBuf.WireType.String)
                        {
                            int i = source.FieldNumber;
                            // The header of the first value is already consumed.
                            // TryReadFieldHeader consumes the next header only when it carries the
                            // same field number, so a run such as 08 01 08 02 is read in one pass,
                            // and any other header is left for the outer loop.
                            do
                            {
                                __val.Add(source.ReadInt32());
                            } while (source.TryReadFieldHeader(i));
                        }
                        else
                        {
                            // StartSubItem reads the length prefix. HasSubValue stays true while
                            // bytes of that block remain. EndSubItem must be called with the same
                            // token to step back out to the enclosing message before the next
                            // header is read.
                            var __tok = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, source))
                                __val.Add(source.ReadInt32());
                            global::ProtoBuf.ProtoReader.EndSubItem(__tok, source);
                        }
                    }
                    // continue returns to the header loop. No code after the switch runs per
                    // field.
                    continue;
                case 2:
                    {
                        if (instance == null)
                        {
                            instance = new global::Protocol.RoleSpell();
                            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                        }
                        // Field 2 follows the same steps as field 1, applied to baseSpellId. It
                        // accepts both packed and unpacked input and appends after any existing
                        // entries.
                        var __val = instance.baseSpellId ?? new global::System.Collections.Generic.List<int>();
                        if (source.WireType != global::ProtoBuf.WireType.String)
                        {
                            int i = source.FieldNumber;
                            do
                            {
                                __val.Add(source.ReadInt32());
                            } while (source.TryReadFieldHeader(i));
                        }
                        else
                        {
                            var __tok = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, source))
                                __val.Add(source.ReadInt32());
                            global::ProtoBuf.ProtoReader.EndSubItem(__tok, source);
                        }
                    }
                    continue;
                case 3:
                    {
                        if (instance == null)
                        {
                            instance = new global::Protocol.RoleSpell();
                            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                        }
                        // Field 3 follows the same steps for spellId. Because values are appended,
                        // packed and unpacked chunks of the same field in one message both
                        // contribute, in stream order.
                        var __val = instance.spellId ?? new global::System.Collections.Generic.List<int>();
                        if (source.WireType != global::ProtoBuf.WireType.String)
                        {
                            int i = source.FieldNumber;
                            do
                            {
                                __val.Add(source.ReadInt32());
                            } while (source.TryReadFieldHeader(i));
                        }
                        else
                        {
                            var __tok = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            while (global::ProtoBuf.ProtoReader.HasSubValue(global::ProtoBuf.WireType.Variant, source))
                                __val.Add(source.ReadInt32());
                            global::ProtoBuf.ProtoReader.EndSubItem(__tok, source);
                        }
                    }
                    continue;
                // Any field number other than 1 to 3, including ones added by a newer schema,
                // lands here.
                default:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleSpell();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    // AppendExtensionData consumes the unknown field's payload, which keeps the
                    // reader aligned on the next header. It also stores the raw bytes with the
                    // instance, so a later write can emit them again.
                    source.AppendExtensionData(instance);
                    // break leaves only the switch, and the while loop goes on to the next header.
                    break;
            }
        }
        // When the message has no fields at all, as with a zero-length payload, a fresh default
        // object is still created and registered, so callers never get null back.
        if (instance == null)
        {
            instance = new global::Protocol.RoleSpell();
            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// Encodes RoleStatistics as four optional varint fields (hp=1, attack=2, defence=3, hpmax=4),
    /// then any extension data that was kept.
    /// </summary>
    private static void Write(global::Protocol.RoleStatistics instance, global::ProtoBuf.ProtoWriter dest)
    {
        // Only the exact RoleStatistics type is accepted. A derived instance goes to
        // ThrowUnexpectedSubtype, because this writer emits only the fields declared here.
        if (((object)instance).GetType() != typeof(global::Protocol.RoleStatistics)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.RoleStatistics), ((object)instance).GetType());
        // Zero values are omitted, and Read leaves an absent field at its current value. For hp=0
        // and attack=5, the only output is 10 05: the header for field 2 as a varint, then the
        // value.
        if (instance.hp != (int)0)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(instance.hp, dest);
        }
        if (instance.attack != (int)0)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(instance.attack, dest);
        }
        if (instance.defence != (int)0)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(instance.defence, dest);
        }
        if (instance.hpmax != (int)0)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(instance.hpmax, dest);
        }
        // Extension data goes after the known fields. Unknown fields kept by Read are therefore
        // re-emitted after the ones this writer knows.
        global::ProtoBuf.ProtoWriter.AppendExtensionData(instance, dest);
    }
    /// <summary>
    /// Decodes RoleStatistics. For each scalar field the last occurrence in the stream wins. Fields
    /// absent from the stream keep the value they had on a passed instance, or 0 on a new one.
    /// </summary>
    private static global::Protocol.RoleStatistics Read(global::Protocol.RoleStatistics instance, global::ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleStatistics();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    // ReadInt32 matches the WriteInt32 varint encoding used by Write for field 1.
                    instance.hp = source.ReadInt32();
                    continue;
                case 2:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleStatistics();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    instance.attack = source.ReadInt32();
                    continue;
                case 3:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleStatistics();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    // defence is field 3 on both sides, with header byte 18 for the varint wire
                    // type.
                    instance.defence = source.ReadInt32();
                    continue;
                case 4:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleStatistics();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    // hpmax is field 4, with header byte 20. A message holding only hpmax=100
                    // comes in as 20 64, and hp, attack and defence keep their prior values.
                    instance.hpmax = source.ReadInt32();
                    continue;
                default:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleStatistics();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    // Unknown fields are kept on the instance rather than dropped, so Write can
                    // emit them after the four known fields.
                    source.AppendExtensionData(instance);
                    break;
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.RoleStatistics();
            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// Encodes RoleSummary: rid=1, rname=3 and appearance=5 as length-delimited strings,
    /// prototype=2 as an int32 varint and level=4 as a uint32 varint, then the extension data.
    /// </summary>
    private static void Write(global::Protocol.RoleSummary instance, global::ProtoBuf.ProtoWriter dest)
    {
        if (((object)instance).GetType() != typeof(global::Protocol.RoleSummary)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.RoleSummary), ((object)instance).GetType());
        // Null and "" are both skipped, so a reader cannot tell them apart. Either one comes back
        // as whatever value the target object already had.
        if (instance.rid != null && instance.rid != "")
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(instance.rid, dest);
        }
        if (instance.prototype != (int)0)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(instance.prototype, dest);
        }
        if (instance.rname != null && instance.rname != "")
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(instance.rname, dest);
        }
        // level is unsigned, so WriteUInt32 is used here and ReadUInt32 on the read side. Mixing
        // these with the int32 calls would change how large values are encoded.
        if (instance.level != (uint)0)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteUInt32(instance.level, dest);
        }
        if (instance.appearance != null && instance.appearance != "")
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(5, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(instance.appearance, dest);
        }
        global::ProtoBuf.ProtoWriter.AppendExtensionData(instance, dest);
    }
    /// <summary>
    /// Decodes RoleSummary field by field. Strings are assigned only when ReadString returns a
    /// value, and numeric fields take the last occurrence.
    /// </summary>
    private static global::Protocol.RoleSummary Read(global::Protocol.RoleSummary instance, global::ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleSummary();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    {
                        // Only a non-null string overwrites rid. If ReadString yields null, the
                        // value already on the instance is kept.
                        string val = source.ReadString();
                        if (val != null)
                            instance.rid = val;
                    }
                    continue;
                case 2:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleSummary();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    // prototype is a signed int32 on both sides, unlike level, which is unsigned.
                    instance.prototype = source.ReadInt32();
                    continue;
                case 3:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleSummary();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    {
                        // rname uses the same guard as rid: only a non-null string replaces the
                        // current value.
                        string val = source.ReadString();
                        if (val != null)
                            instance.rname = val;
                    }
                    continue;
                case 4:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleSummary();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    // level must be read as an unsigned varint to match WriteUInt32 in Write.
                    instance.level = source.ReadUInt32();
                    continue;
                case 5:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleSummary();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    {
                        // appearance, field 5, uses the same non-null guard as the other string
                        // fields.
                        string val = source.ReadString();
                        if (val != null)
                            instance.appearance = val;
                    }
                    continue;
                default:
                    if (instance == null)
                    {
                        instance = new global::Protocol.RoleSummary();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.RoleSummary();
            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// Encodes Round as roundId (field 1, unsigned varint) followed by one length-delimited field-2
    /// entry for each element of actions, in list order.
    /// </summary>
    private static void Write(global::Protocol.Round instance, global::ProtoBuf.ProtoWriter dest)
    {
        if (((object)instance).GetType() != typeof(global::Protocol.Round)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.Round), ((object)instance).GetType());
        if (instance.roundId != (uint)0)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteUInt32(instance.roundId, dest);
        }
        // A null list and an empty list both write nothing for field 2, so Read cannot tell them
        // apart.
        if (instance.actions != null)
        {
            foreach (var item in instance.actions)
            {
                // Each action gets its own field-2 header. Nested messages are never packed
                // together, which is why Read loops with TryReadFieldHeader to consume them.
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                // StartSubItem reserves a place for the length prefix, and EndSubItem fills it in
                // once the nested Write has finished. The token must go back to EndSubItem on the
                // same writer, with nested pairs closed in reverse order.
                var tok = global::ProtoBuf.ProtoWriter.StartSubItem(item, dest);
                // Overload resolution picks the Write for the element type of actions, so each
                // action's own fields are written inside this sub-item.
                Write(item, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        global::ProtoBuf.ProtoWriter.AppendExtensionData(instance, dest);
    }
    /// <summary>
    /// Decodes Round. Field 1 sets roundId, and each run of field-2 entries is decoded into Action
    /// objects.
    /// </summary>
    private static global::Protocol.Round Read(global::Protocol.Round instance, global::ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                    if (instance == null)
                    {
                        instance = new global::Protocol.Round();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    instance.roundId = source.ReadUInt32();
                    continue;
                case 2:
                    {
                        if (instance == null)
                        {
                            instance = new global::Protocol.Round();
                            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                        }
                        // An existing actions list is reused, so new actions follow the ones
                        // already present. Otherwise a new list collects the decoded actions.
                        var __list = instance.actions;
                        if (__list == null) __list = new global::System.Collections.Generic.List<global::Protocol.Action>();
                        // The current field number is kept so that TryReadFieldHeader only
                        // consumes following headers for this same field.
                        int i = source.FieldNumber;
                        do {
                            global::System.Collections.Generic.List<global::Protocol.Action> __dst = __list;
                            var tok = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            // Passing null makes the Action reader create a fresh object for each
                            // element, so entries never merge into one another.
                            global::Protocol.Action __newval = Read((global::Protocol.Action)null, source);
                            // EndSubItem has to run before the next header is read. Otherwise the
                            // reader would still be inside the previous action's bytes.
                            global::ProtoBuf.ProtoReader.EndSubItem(tok, source);
                            __dst.Add(__newval);
                        } while (source.TryReadFieldHeader(i));
                    }
                    continue;
                default:
                    if (instance == null)
                    {
                        instance = new global::Protocol.Round();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.Round();
            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// Encodes SaveMercenaryTeam_Ack: success as a boolean varint (field 1) and saveId as an int32
    /// varint (field 2), each omitted at its default value.
    /// </summary>
    private static void Write(global::Protocol.SaveMercenaryTeam_Ack instance, global::ProtoBuf.ProtoWriter dest)
    {
        if (((object)instance).GetType() != typeof(global::Protocol.SaveMercenaryTeam_Ack)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.SaveMercenaryTeam_Ack), ((object)instance).GetType());
        // false is skipped. true goes out as 08 01.
        if (instance.success != false)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteBoolean(instance.success, dest);
        }
        if (instance.saveId != (int)0)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(instance.saveId, dest);
        }
        global::ProtoBuf.ProtoWriter.AppendExtensionData(instance, dest);
    }
    /// <summary>
    /// Decodes SaveMercenaryTeam_Ack. Each field overwrites the previous value, and unknown fields
    /// are kept as extension data.
    /// </summary>
    private static global::Protocol.SaveMercenaryTeam_Ack Read(global::Protocol.SaveMercenaryTeam_Ack instance, global::ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                    if (instance == null)
                    {
                        instance = new global::Protocol.SaveMercenaryTeam_Ack();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    // ReadBoolean reads the varint written by WriteBoolean. A message with no
                    // field 1 leaves success at its existing value, which is false on a new
                    // instance.
                    instance.success = source.ReadBoolean();
                    continue;
                case 2:
                    if (instance == null)
                    {
                        instance = new global::Protocol.SaveMercenaryTeam_Ack();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    instance.saveId = source.ReadInt32();
                    continue;
                default:
                    if (instance == null)
                    {
                        instance = new global::Protocol.SaveMercenaryTeam_Ack();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.SaveMercenaryTeam_Ack();
            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// Writes the Type enum as field 1, emitting its header before the value. The only case, id, is
    /// written as the number 8234, which yields the bytes 08 AA 40.
    /// </summary>
    private static void Write(global::Protocol.SaveMercenaryTeam_Ack.Type instance, global::ProtoBuf.ProtoWriter dest)
    {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        switch (instance)
        {
            case global::Protocol.SaveMercenaryTeam_Ack.Type.id:
                global::ProtoBuf.ProtoWriter.WriteInt32(8234, dest);
                break;
            default:
                // Any other enum value goes to ThrowEnumException, after the header has already
                // been written.
                global::ProtoBuf.ProtoWriter.ThrowEnumException(dest, instance);
                break;
        }
    }
    /// <summary>
    /// Reads the int32 and maps 8234 to id. Any other number goes to ThrowEnumException, so result
    /// is returned only when a match was found.
    /// </summary>
    private static global::Protocol.SaveMercenaryTeam_Ack.Type Read(global::Protocol.SaveMercenaryTeam_Ack.Type instance, global::ProtoBuf.ProtoReader source)
    {
        global::Protocol.SaveMercenaryTeam_Ack.Type result = default(global::Protocol.SaveMercenaryTeam_Ack.Type);
        int token;
        switch (token = source.ReadInt32())
        {
            case 8234:
                result = global::Protocol.SaveMercenaryTeam_Ack.Type.id;
                break;
            default:
                source.ThrowEnumException(typeof(global::Protocol.SaveMercenaryTeam_Ack.Type), token);
                break;
        }
        return result;
    }

    /// <summary>
    /// Encodes SaveMercenaryTeam_Req. team is written as a nested length-delimited message in field
    /// 1, and teamIndex as an int32 varint in field 3. This writer uses no field 2.
    /// </summary>
    private static void Write(global::Protocol.SaveMercenaryTeam_Req instance, global::ProtoBuf.ProtoWriter dest)
    {
        if (((object)instance).GetType() != typeof(global::Protocol.SaveMercenaryTeam_Req)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.SaveMercenaryTeam_Req), ((object)instance).GetType());
        // A null team writes nothing. On reading, the missing field 1 leaves team as it was on the
        // target object.
        if (instance.team != null)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
            // The nested MercenaryTeam body is wrapped between StartSubItem and EndSubItem, which
            // supply its length prefix.
            var tok = global::ProtoBuf.ProtoWriter.StartSubItem(instance.team, dest);
            Write(instance.team, dest);
            global::ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
        }
        if (instance.teamIndex != (int)0)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(instance.teamIndex, dest);
        }
        global::ProtoBuf.ProtoWriter.AppendExtensionData(instance, dest);
    }
    /// <summary>
    /// Decodes SaveMercenaryTeam_Req. A field-2 entry from another writer has no case here, so it
    /// falls to the default branch and is kept as extension data.
    /// </summary>
    private static global::Protocol.SaveMercenaryTeam_Req Read(global::Protocol.SaveMercenaryTeam_Req instance, global::ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                    if (instance == null)
                    {
                        instance = new global::Protocol.SaveMercenaryTeam_Req();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    {
                        // The current team, possibly null, is handed to the MercenaryTeam reader,
                        // so a second field-1 occurrence merges into the same object instead of
                        // replacing it.
                        global::Protocol.MercenaryTeam val = instance.team;
                        var tok = global::ProtoBuf.ProtoReader.StartSubItem(source);
                        global::Protocol.MercenaryTeam newVal = Read(val, source);
                        global::ProtoBuf.ProtoReader.EndSubItem(tok, source);
                        // team is assigned only when the nested read returned an object, so an
                        // existing team is never cleared to null here.
                        if (newVal != null) instance.team = newVal;
                    }
                    continue;
                case 3:
                    if (instance == null)
                    {
                        instance = new global::Protocol.SaveMercenaryTeam_Req();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    // teamIndex is field 3. The last occurrence wins.
                    instance.teamIndex = source.ReadInt32();
                    continue;
                default:
                    if (instance == null)
                    {
                        instance = new global::Protocol.SaveMercenaryTeam_Req();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.SaveMercenaryTeam_Req();
            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// Writes the request's Type enum as field 1. id is written as 8233, which yields the bytes 08
    /// A9 40, and any other value goes to ThrowEnumException.
    /// </summary>
    private static void Write(global::Protocol.SaveMercenaryTeam_Req.Type instance, global::ProtoBuf.ProtoWriter dest)
    {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        switch (instance)
        {
            case global::Protocol.SaveMercenaryTeam_Req.Type.id:
                global::ProtoBuf.ProtoWriter.WriteInt32(8233, dest);
                break;
            default:
                global::ProtoBuf.ProtoWriter.ThrowEnumException(dest, instance);
                break;
        }
    }
    /// <summary>
    /// Reads an int32 and maps 8233 to id. Any other number reaches ThrowEnumException.
    /// </summary>
    private static global::Protocol.SaveMercenaryTeam_Req.Type Read(global::Protocol.SaveMercenaryTeam_Req.Type instance, global::ProtoBuf.ProtoReader source)
    {
        global::Protocol.SaveMercenaryTeam_Req.Type result = default(global::Protocol.SaveMercenaryTeam_Req.Type);
        int token;
        switch (token = source.ReadInt32())
        {
            case 8233:
                result = global::Protocol.SaveMercenaryTeam_Req.Type.id;
                break;
            default:
                source.ThrowEnumException(typeof(global::Protocol.SaveMercenaryTeam_Req.Type), token);
                break;
        }
        return result;
    }

    /// <summary>
    /// Encodes StartLevelBattle_Ack as every attacks element in field 1, then every defends element
    /// in field 2, each as its own length-delimited sub-message, and finally battleId as a string
    /// in field 3.
    /// </summary>
    private static void Write(global::Protocol.StartLevelBattle_Ack instance, global::ProtoBuf.ProtoWriter dest)
    {
        if (((object)instance).GetType() != typeof(global::Protocol.StartLevelBattle_Ack)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.StartLevelBattle_Ack), ((object)instance).GetType());
        // A null attacks list writes nothing. Elements are written in list order, and the reader
        // appends them in stream order.
        if (instance.attacks != null)
        {
            foreach (var item in instance.attacks)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                var tok = global::ProtoBuf.ProtoWriter.StartSubItem(item, dest);
                Write(item, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        // defends uses field 2 and the same per-element framing as attacks.
        if (instance.defends != null)
        {
            foreach (var item in instance.defends)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                var tok = global::ProtoBuf.ProtoWriter.StartSubItem(item, dest);
                Write(item, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        // battleId is omitted when null or "", like the string fields of RoleSummary.
        if (instance.battleId != null && instance.battleId != "")
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(instance.battleId, dest);
        }
        global::ProtoBuf.ProtoWriter.AppendExtensionData(instance, dest);
    }
    /// <summary>
    /// Decodes StartLevelBattle_Ack. Field 1 and field 2 entries are each decoded into RoleData
    /// objects, and battleId is taken from field 3.
    /// </summary>
    private static global::Protocol.StartLevelBattle_Ack Read(global::Protocol.StartLevelBattle_Ack instance, global::ProtoBuf.ProtoReader source)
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
                            instance = new global::Protocol.StartLevelBattle_Ack();
                            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                        }
                        // An existing attacks list is reused, with new entries added after it.
                        // Otherwise a fresh list gathers the decoded RoleData.
                        var __list = instance.attacks;
                        if (__list == null) __list = new global::System.Collections.Generic.List<global::Protocol.RoleData>();
                        int i = source.FieldNumber;
                        do {
                            global::System.Collections.Generic.List<global::Protocol.RoleData> __dst = __list;
                            var tok = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            // Each element is read with a null target, so every RoleData comes
                            // from a new object.
                            global::Protocol.RoleData __newval = Read((global::Protocol.RoleData)null, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(tok, source);
                            __dst.Add(__newval);
                        } while (source.TryReadFieldHeader(i));
                    }
                    continue;
                case 2:
                    {
                        if (instance == null)
                        {
                            instance = new global::Protocol.StartLevelBattle_Ack();
                            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                        }
                        // defends is handled the same way as attacks, under field number 2.
                        var __list = instance.defends;
                        if (__list == null) __list = new global::System.Collections.Generic.List<global::Protocol.RoleData>();
                        int i = source.FieldNumber;
                        do {
                            global::System.Collections.Generic.List<global::Protocol.RoleData> __dst = __list;
                            var tok = global::ProtoBuf.ProtoReader.StartSubItem(source);
                            // A run of consecutive field-2 entries is consumed by this do-while.
                            // An interleaved field-1 entry ends the run and is handled by case 1
                            // on the next loop pass.
                            global::Protocol.RoleData __newval = Read((global::Protocol.RoleData)null, source);
                            global::ProtoBuf.ProtoReader.EndSubItem(tok, source);
                            __dst.Add(__newval);
                        } while (source.TryReadFieldHeader(i));
                    }
                    continue;
                case 3:
                    if (instance == null)
                    {
                        instance = new global::Protocol.StartLevelBattle_Ack();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    {
                        // Only a non-null string replaces battleId.
                        string val = source.ReadString();
                        if (val != null)
                            instance.battleId = val;
                    }
                    continue;
                default:
                    if (instance == null)
                    {
                        instance = new global::Protocol.StartLevelBattle_Ack();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.StartLevelBattle_Ack();
            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// id is written as 16385. Since that is at least 2^14, the varint takes three bytes: 08 81 80
    /// 01.
    /// </summary>
    private static void Write(global::Protocol.StartLevelBattle_Ack.Type instance, global::ProtoBuf.ProtoWriter dest)
    {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        switch (instance)
        {
            case global::Protocol.StartLevelBattle_Ack.Type.id:
                global::ProtoBuf.ProtoWriter.WriteInt32(16385, dest);
                break;
            default:
                global::ProtoBuf.ProtoWriter.ThrowEnumException(dest, instance);
                break;
        }
    }
    /// <summary>
    /// Maps 16385 back to id. Any other number goes to ThrowEnumException.
    /// </summary>
    private static global::Protocol.StartLevelBattle_Ack.Type Read(global::Protocol.StartLevelBattle_Ack.Type instance, global::ProtoBuf.ProtoReader source)
    {
        global::Protocol.StartLevelBattle_Ack.Type result = default(global::Protocol.StartLevelBattle_Ack.Type);
        int token;
        switch (token = source.ReadInt32())
        {
            case 16385:
                result = global::Protocol.StartLevelBattle_Ack.Type.id;
                break;
            default:
                source.ThrowEnumException(typeof(global::Protocol.StartLevelBattle_Ack.Type), token);
                break;
        }
        return result;
    }

    /// <summary>
    /// Encodes StartLevelBattle_Req, whose only known field is levelId (field 1). When levelId is 0
    /// and no extension data is held, the body is empty.
    /// </summary>
    private static void Write(global::Protocol.StartLevelBattle_Req instance, global::ProtoBuf.ProtoWriter dest)
    {
        if (((object)instance).GetType() != typeof(global::Protocol.StartLevelBattle_Req)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.StartLevelBattle_Req), ((object)instance).GetType());
        if (instance.levelId != (int)0)
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
            global::ProtoBuf.ProtoWriter.WriteInt32(instance.levelId, dest);
        }
        global::ProtoBuf.ProtoWriter.AppendExtensionData(instance, dest);
    }
    /// <summary>
    /// Decodes StartLevelBattle_Req. An empty body still returns a new object with levelId 0,
    /// created by the check after the loop.
    /// </summary>
    private static global::Protocol.StartLevelBattle_Req Read(global::Protocol.StartLevelBattle_Req instance, global::ProtoBuf.ProtoReader source)
    {
        int num;
        while ((num = source.ReadFieldHeader()) > 0)
        {
            switch (num)
            {
                case 1:
                    if (instance == null)
                    {
                        instance = new global::Protocol.StartLevelBattle_Req();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    // The last field-1 occurrence wins.
                    instance.levelId = source.ReadInt32();
                    continue;
                default:
                    if (instance == null)
                    {
                        instance = new global::Protocol.StartLevelBattle_Req();
                        global::ProtoBuf.ProtoReader.NoteObject(instance, source);
                    }
                    source.AppendExtensionData(instance);
                    break;
            }
        }
        if (instance == null)
        {
            instance = new global::Protocol.StartLevelBattle_Req();
            global::ProtoBuf.ProtoReader.NoteObject(instance, source);
        }
        return instance;
    }

    /// <summary>
    /// id is written as 16384, a power of two, which encodes as 08 80 80 01.
    /// </summary>
    private static void Write(global::Protocol.StartLevelBattle_Req.Type instance, global::ProtoBuf.ProtoWriter dest)
    {
        global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, dest);
        switch (instance)
        {
            case global::Protocol.StartLevelBattle_Req.Type.id:
                global::ProtoBuf.ProtoWriter.WriteInt32(16384, dest);
                break;
            default:
                global::ProtoBuf.ProtoWriter.ThrowEnumException(dest, instance);
                break;
        }
    }
    /// <summary>
    /// Accepts only 16384 and maps it to id. Other numbers reach ThrowEnumException.
    /// </summary>
    private static global::Protocol.StartLevelBattle_Req.Type Read(global::Protocol.StartLevelBattle_Req.Type instance, global::ProtoBuf.ProtoReader source)
    {
        global::Protocol.StartLevelBattle_Req.Type result = default(global::Protocol.StartLevelBattle_Req.Type);
        int token;
        switch (token = source.ReadInt32())
        {
            case 16384:
                result = global::Protocol.StartLevelBattle_Req.Type.id;
                break;
            default:
                source.ThrowEnumException(typeof(global::Protocol.StartLevelBattle_Req.Type), token);
                break;
        }
        return result;
    }

    /// <summary>
    /// Encodes StartOutBattle_Ack with the same layout as StartLevelBattle_Ack: attacks in field 1
    /// and defends in field 2, one sub-message per element, then battleId in field 3, then the
    /// extension data.
    /// </summary>
    private static void Write(global::Protocol.StartOutBattle_Ack instance, global::ProtoBuf.ProtoWriter dest)
    {
        if (((object)instance).GetType() != typeof(global::Protocol.StartOutBattle_Ack)) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.StartOutBattle_Ack), ((object)instance).GetType());
        if (instance.attacks != null)
        {
            foreach (var item in instance.attacks)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, dest);
                var tok = global::ProtoBuf.ProtoWriter.StartSubItem(item, dest);
                // The element Write overload is chosen by the element type of attacks, and each
                // call is framed by its own StartSubItem and EndSubItem pair.
                Write(item, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        if (instance.defends != null)
        {
            foreach (var item in instance.defends)
            {
                global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.String, dest);
                var tok = global::ProtoBuf.ProtoWriter.StartSubItem(item, dest);
                // defends elements use field 2 and the same framing, after all attacks have been
                // written.
                Write(item, dest);
                global::ProtoBuf.ProtoWriter.EndSubItem(tok, dest);
            }
        }
        // Null and "" are both left out, so a reader cannot tell them apart.
        if (instance.battleId != null && instance.battleId != "")
        {
            global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, dest);
            global::ProtoBuf.ProtoWriter.WriteString(instance.battleId, dest);
        }
        // Extension data comes last, after battleId.
        global::ProtoBuf.ProtoWriter.AppendExtensionData(instance, dest);
    }
}
