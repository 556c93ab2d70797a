public sealed partial class ClientProtocolMapper : global::ProtoBuf.Meta.TypeModel
{
    /// <summary>
    /// Decodes a ReturnCode message field by field until ReadFieldHeader returns zero at the end of
    /// the message or sub-item. When a is not null, decoded fields are merged into that instance.
    /// Otherwise an instance is created lazily and registered through NoteObject. Field 1 is read
    /// as a varint int32 and matched against the listed Error values. Any other number goes to
    /// ThrowEnumException, so an unexpected code stops the read instead of storing an undeclared
    /// enum value.
    /// </summary>
    private static global::Protocol.ReturnCode Read(global::Protocol.ReturnCode a, global::ProtoBuf.ProtoReader b) { global::Protocol.ReturnCode c = a; int fieldNumber; while ((fieldNumber = b.ReadFieldHeader()) > 0) switch (fieldNumber) { case 1: { if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.ReturnCode(), b); global::Protocol.ReturnCode.Error z0 = default; int v0 = b.ReadInt32(); switch (v0) { case 0: z0 = ((global::Protocol.ReturnCode.Error)0); break; case 1: z0 = ((global::Protocol.ReturnCode.Error)1); break; case 2: z0 = ((global::Protocol.ReturnCode.Error)2); break; case 3: z0 = ((global::Protocol.ReturnCode.Error)3); break; case 4: z0 = ((global::Protocol.ReturnCode.Error)4); break; case 5: z0 = ((global::Protocol.ReturnCode.Error)5); break; case 6: z0 = ((global::Protocol.ReturnCode.Error)6); break; case 7: z0 = ((global::Protocol.ReturnCode.Error)7); break; case 8: z0 = ((global::Protocol.ReturnCode.Error)8); break; case 1025: z0 = ((global::Protocol.ReturnCode.Error)1025); break; case 1026: z0 = ((global::Protocol.ReturnCode.Error)1026); break; case 1027: z0 = ((global::Protocol.ReturnCode.Error)1027); break; case 1028: z0 = ((global::Protocol.ReturnCode.Error)1028); break; case 1029: z0 = ((global::Protocol.ReturnCode.Error)1029); break; case 1100: z0 = ((global::Protocol.ReturnCode.Error)1100); break; case 1101: z0 = ((global::Protocol.ReturnCode.Error)1101); break; case 1102: z0 = ((global::Protocol.ReturnCode.Error)1102); break; case 1103: z0 = ((global::Protocol.ReturnCode.Error)1103); break; case 1104: z0 = ((global::Protocol.ReturnCode.Error)1104); break; case 1200: z0 = ((global::Protocol.ReturnCode.Error)1200); break; case 65536: z0 = ((global::Protocol.ReturnCode.Error)65536); break; default: b.ThrowEnumException(typeof(global::Protocol.ReturnCode.Error), v0); break; }
 // Field numbers other than 1 are kept through AppendExtensionData, so unknown data survives a
 // read/write cycle. The closing null check means an empty message yields a new ReturnCode, never
 // null. The Error writer that follows emits its own field-1 varint header before the value. For
 // example, 1025 becomes tag byte 0x08 followed by the varint bytes 0x81 0x08.
 c.code = z0; break; } default: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.ReturnCode(), b); b.AppendExtensionData(c); break; } if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.ReturnCode(), b); return c; } private static void Write(global::Protocol.ReturnCode.Error a, global::ProtoBuf.ProtoWriter b)
 { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b); if (a == ((global::Protocol.ReturnCode.Error)0)) global::ProtoBuf.ProtoWriter.WriteInt32(0, b);
 else if (a == ((global::Protocol.ReturnCode.Error)1)) global::ProtoBuf.ProtoWriter.WriteInt32(1, b);
 else if (a == ((global::Protocol.ReturnCode.Error)2)) global::ProtoBuf.ProtoWriter.WriteInt32(2, b);
 else if (a == ((global::Protocol.ReturnCode.Error)3)) global::ProtoBuf.ProtoWriter.WriteInt32(3, b);
 else if (a == ((global::Protocol.ReturnCode.Error)4)) global::ProtoBuf.ProtoWriter.WriteInt32(4, b);
 else if (a == ((global::Protocol.ReturnCode.Error)5)) global::ProtoBuf.ProtoWriter.WriteInt32(5, b);
 else if (a == ((global::Protocol.ReturnCode.Error)6)) global::ProtoBuf.ProtoWriter.WriteInt32(6, b);
 else if (a == ((global::Protocol.ReturnCode.Error)7)) global::ProtoBuf.ProtoWriter.WriteInt32(7, b);
 else if (a == ((global::Protocol.ReturnCode.Error)8)) global::ProtoBuf.ProtoWriter.WriteInt32(8, b);
 else if ((int)a == 1025) global::ProtoBuf.ProtoWriter.WriteInt32(1025, b);
 else if ((int)a == 1026) global::ProtoBuf.ProtoWriter.WriteInt32(1026, b);
 else if ((int)a == 1027) global::ProtoBuf.ProtoWriter.WriteInt32(1027, b);
 else if ((int)a == 1028) global::ProtoBuf.ProtoWriter.WriteInt32(1028, b);
 else if ((int)a == 1029) global::ProtoBuf.ProtoWriter.WriteInt32(1029, b);
 else if ((int)a == 1100) global::ProtoBuf.ProtoWriter.WriteInt32(1100, b);
 else if ((int)a == 1101) global::ProtoBuf.ProtoWriter.WriteInt32(1101, b);
 else if ((int)a == 1102) global::ProtoBuf.ProtoWriter.WriteInt32(1102, b);
 else if ((int)a == 1103) global::ProtoBuf.ProtoWriter.WriteInt32(1103, b);
 else if ((int)a == 1104) global::ProtoBuf.ProtoWriter.WriteInt32(1104, b);
 else if ((int)a == 1200) global::ProtoBuf.ProtoWriter.WriteInt32(1200, b);
 else if ((int)a == 65536) global::ProtoBuf.ProtoWriter.WriteInt32(65536, b);
 else global::ProtoBuf.ProtoWriter.ThrowEnumException(b, a);
 }
    /// <summary>
    /// Reads a bare varint with no field header, because the caller has already consumed it. The
    /// argument a is never consulted, so the result depends only on the wire value. Accepted
    /// numbers are the same set as the ReturnCode reader's; anything else throws. The trailing
    /// return default only satisfies the compiler after the throw call.
    /// </summary>
    private static global::Protocol.ReturnCode.Error Read(global::Protocol.ReturnCode.Error a, global::ProtoBuf.ProtoReader b) { int v0 = b.ReadInt32(); switch (v0) { case 0: return ((global::Protocol.ReturnCode.Error)0); case 1: return ((global::Protocol.ReturnCode.Error)1); case 2: return ((global::Protocol.ReturnCode.Error)2); case 3: return ((global::Protocol.ReturnCode.Error)3); case 4: return ((global::Protocol.ReturnCode.Error)4); case 5: return ((global::Protocol.ReturnCode.Error)5); case 6: return ((global::Protocol.ReturnCode.Error)6); case 7: return ((global::Protocol.ReturnCode.Error)7); case 8: return ((global::Protocol.ReturnCode.Error)8); case 1025: return ((global::Protocol.ReturnCode.Error)1025); case 1026: return ((global::Protocol.ReturnCode.Error)1026); case 1027: return ((global::Protocol.ReturnCode.Error)1027); case 1028: return ((global::Protocol.ReturnCode.Error)1028); case 1029: return ((global::Protocol.ReturnCode.Error)1029); case 1100: return ((global::Protocol.ReturnCode.Error)1100); case 1101: return ((global::Protocol.ReturnCode.Error)1101); case 1102: return ((global::Protocol.ReturnCode.Error)1102); case 1103: return ((global::Protocol.ReturnCode.Error)1103); case 1104: return ((global::Protocol.ReturnCode.Error)1104); case 1200: return ((global::Protocol.ReturnCode.Error)1200); case 65536: return ((global::Protocol.ReturnCode.Error)65536); default: b.ThrowEnumException(typeof(global::Protocol.ReturnCode.Error), v0); return default; } }
    /// <summary>
    /// ReturnCode.Type has a single accepted value, 1. It is written under field 1 as a varint, and
    /// every other value goes to ThrowEnumException.
    /// </summary>
    private static void Write(global::Protocol.ReturnCode.Type a, global::ProtoBuf.ProtoWriter b)
 { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b); if (a == ((global::Protocol.ReturnCode.Type)1)) global::ProtoBuf.ProtoWriter.WriteInt32(1, b);
 else global::ProtoBuf.ProtoWriter.ThrowEnumException(b, a);
 }
    /// <summary>
    /// Mirror of the writer above: only the wire value 1 decodes, and the incoming a is ignored.
    /// </summary>
    private static global::Protocol.ReturnCode.Type Read(global::Protocol.ReturnCode.Type a, global::ProtoBuf.ProtoReader b) { int v0 = b.ReadInt32(); switch (v0) { case 1: return ((global::Protocol.ReturnCode.Type)1); default: b.ThrowEnumException(typeof(global::Protocol.ReturnCode.Type), v0); return default; } }
    /// <summary>
    /// The exact-type check rejects subclasses, since this writer knows only the four declared
    /// fields. Each attribute is written only when it is non-zero. For example, strength 5 with the
    /// rest zero produces just 08 05, and a reader leaves the absent fields at 0. Extension data
    /// captured on an earlier read is appended after the known fields.
    /// </summary>
    private static void Write(global::Protocol.RoleAttributes a, global::ProtoBuf.ProtoWriter b) { if (!ReferenceEquals(a.GetType(), typeof(global::Protocol.RoleAttributes))) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.RoleAttributes), a.GetType()); if (a.strength != default(int)) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b); global::ProtoBuf.ProtoWriter.WriteInt32(a.strength, b); } if (a.agility != default(int)) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b); global::ProtoBuf.ProtoWriter.WriteInt32(a.agility, b); } if (a.intellect != default(int)) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b); global::ProtoBuf.ProtoWriter.WriteInt32(a.intellect, b); } if (a.stamina != default(int)) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(4, global::ProtoBuf.WireType.Variant, b); global::ProtoBuf.ProtoWriter.WriteInt32(a.stamina, b); } global::ProtoBuf.ProtoWriter.AppendExtensionData(a, b); }
    /// <summary>
    /// Each of fields 1 to 4 overwrites its attribute, so a field repeated on the wire keeps its
    /// last value. Fields absent from the wire keep whatever the passed-in instance held, which is
    /// how merging into an existing object works.
    /// </summary>
    private static global::Protocol.RoleAttributes Read(global::Protocol.RoleAttributes a, global::ProtoBuf.ProtoReader b) { global::Protocol.RoleAttributes c = a; int fieldNumber; while ((fieldNumber = b.ReadFieldHeader()) > 0) switch (fieldNumber) { case 1: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleAttributes(), b); c.strength = b.ReadInt32(); break; case 2: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleAttributes(), b); c.agility = b.ReadInt32(); break; case 3: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleAttributes(), b); c.intellect = b.ReadInt32(); break; case 4: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleAttributes(), b); c.stamina = b.ReadInt32(); break; default: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleAttributes(), b); b.AppendExtensionData(c); break; } if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleAttributes(), b); return c; }
    /// <summary>
    /// userInfo is written as a length-delimited field 1 only when it is neither null nor empty.
    /// Both null and "" therefore produce no bytes, and a reader cannot tell them apart.
    /// </summary>
    private static void Write(global::Protocol.RoleData a, global::ProtoBuf.ProtoWriter b) { if (!ReferenceEquals(a.GetType(), typeof(global::Protocol.RoleData))) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.RoleData), a.GetType()); if (!(a.userInfo is null) && !string.IsNullOrEmpty(a.userInfo)) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, b); global::ProtoBuf.ProtoWriter.WriteString(a.userInfo, b); } global::ProtoBuf.ProtoWriter.AppendExtensionData(a, b); }
    /// <summary>
    /// A null string from the reader is not assigned, so userInfo keeps its previous value in that
    /// case. Unknown fields are stored as extension data just as in the other readers.
    /// </summary>
    private static global::Protocol.RoleData Read(global::Protocol.RoleData a, global::ProtoBuf.ProtoReader b) { global::Protocol.RoleData c = a; int fieldNumber; while ((fieldNumber = b.ReadFieldHeader()) > 0) switch (fieldNumber) { case 1: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleData(), b); string z0 = b.ReadString(); if (!(z0 is null)) c.userInfo = z0; break; default: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleData(), b); b.AppendExtensionData(c); break; } if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleData(), b); return c; }
    /// <summary>
    /// The nested RoleData is bracketed by StartSubItem and EndSubItem, so the writer can emit its
    /// length prefix under field 1. A null role writes nothing, so the decoded notice has role left
    /// at its constructed value.
    /// </summary>
    private static void Write(global::Protocol.RoleDataChange_Notice a, global::ProtoBuf.ProtoWriter b) { if (!ReferenceEquals(a.GetType(), typeof(global::Protocol.RoleDataChange_Notice))) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.RoleDataChange_Notice), a.GetType()); if (!(a.role is null)) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, b); { var token = global::ProtoBuf.ProtoWriter.StartSubItem(a.role, b); Write(a.role, b); global::ProtoBuf.ProtoWriter.EndSubItem(token, b); } } global::ProtoBuf.ProtoWriter.AppendExtensionData(a, b); }
    /// <summary>
    /// The current c.role is passed into the RoleData reader, so a second occurrence of field 1
    /// merges into the existing object rather than replacing it. The sub-item token limits the
    /// inner loop to the nested message's length. EndSubItem then returns the reader to the outer
    /// message. role is only overwritten when the inner read returns a non-null result.
    /// </summary>
    private static global::Protocol.RoleDataChange_Notice Read(global::Protocol.RoleDataChange_Notice a, global::ProtoBuf.ProtoReader b) { global::Protocol.RoleDataChange_Notice c = a; int fieldNumber; while ((fieldNumber = b.ReadFieldHeader()) > 0) switch (fieldNumber) { case 1: { if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleDataChange_Notice(), b); var token = global::ProtoBuf.ProtoReader.StartSubItem(b); global::Protocol.RoleData z0 = Read(c.role, b); global::ProtoBuf.ProtoReader.EndSubItem(token, b); if (!(z0 is null)) c.role = z0; break; } default: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleDataChange_Notice(), b); b.AppendExtensionData(c); break; } if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleDataChange_Notice(), b); return c; }
    /// <summary>
    /// The only accepted value is 8273, written under field 1 as a varint. Any other value raises
    /// ThrowEnumException.
    /// </summary>
    private static void Write(global::Protocol.RoleDataChange_Notice.Type a, global::ProtoBuf.ProtoWriter b) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b); if ((int)a == 8273) global::ProtoBuf.ProtoWriter.WriteInt32(8273, b); else global::ProtoBuf.ProtoWriter.ThrowEnumException(b, a); }
    /// <summary>
    /// Inverse of the writer above: only 8273 decodes, and every other value throws.
    /// </summary>
    private static global::Protocol.RoleDataChange_Notice.Type Read(global::Protocol.RoleDataChange_Notice.Type a, global::ProtoBuf.ProtoReader b) { int v0 = b.ReadInt32(); switch (v0) { case 8273: return ((global::Protocol.RoleDataChange_Notice.Type)8273); default: b.ThrowEnumException(typeof(global::Protocol.RoleDataChange_Notice.Type), v0); return default; } }
    /// <summary>
    /// The three ulong counters go out as varints under fields 1 to 3 and are skipped when zero.
    /// Each list entry is written as its own field-15 length-delimited record, with tag byte
    /// (15&lt;&lt;3)|2 = 0x7A, rather than as one packed block. A null list and an empty list both
    /// produce no bytes.
    /// </summary>
    private static void Write(global::Protocol.RoleInventory a, global::ProtoBuf.ProtoWriter b) { if (!ReferenceEquals(a.GetType(), typeof(global::Protocol.RoleInventory))) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.RoleInventory), a.GetType()); if (a.coins != default(ulong)) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b); global::ProtoBuf.ProtoWriter.WriteUInt64(a.coins, b); } if (a.cryticals != default(ulong)) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b); global::ProtoBuf.ProtoWriter.WriteUInt64(a.cryticals, b); } if (a.foods != default(ulong)) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b); global::ProtoBuf.ProtoWriter.WriteUInt64(a.foods, b); } if (!(a.items is null)) { foreach (var item in a.items) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(15, global::ProtoBuf.WireType.String, b); { var token = global::ProtoBuf.ProtoWriter.StartSubItem(item, b); Write(item, b); global::ProtoBuf.ProtoWriter.EndSubItem(token, b); } } } global::ProtoBuf.ProtoWriter.AppendExtensionData(a, b); }
    /// <summary>
    /// The counters are read as UInt64 and overwrite existing values. For field 15 the reader
    /// starts from the current c.items, so when a list already exists, decoded items are appended
    /// to it. n0 remembers the field number so the loop below can recognise repeats.
    /// </summary>
    private static global::Protocol.RoleInventory Read(global::Protocol.RoleInventory a, global::ProtoBuf.ProtoReader b) { global::Protocol.RoleInventory c = a; int fieldNumber; while ((fieldNumber = b.ReadFieldHeader()) > 0) switch (fieldNumber) { case 1: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleInventory(), b); c.coins = b.ReadUInt64(); break; case 2: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleInventory(), b); c.cryticals = b.ReadUInt64(); break; case 3: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleInventory(), b); c.foods = b.ReadUInt64(); break; case 15: { if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleInventory(), b); var x0 = c.items; if (x0 is null) x0 = new global::System.Collections.Generic.List<global::Protocol.Item>(); int n0 = b.FieldNumber;
 // The outer loop has already consumed the first header. TryReadFieldHeader(n0) consumes the next
 // header only if it carries the same field number, so a contiguous run of field-15 records is
 // read in one pass. A different number is left for the outer switch. Each element is read with a
 // null target, so entries are never merged into one another.
 do { var token = global::ProtoBuf.ProtoReader.StartSubItem(b); global::Protocol.Item y0 = Read((global::Protocol.Item)null, b); global::ProtoBuf.ProtoReader.EndSubItem(token, b); x0.Add(y0); } while (b.TryReadFieldHeader(n0)); break; } default: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleInventory(), b); b.AppendExtensionData(c); break; } if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleInventory(), b); return c; }
    /// <summary>
    /// Fields are written in number order: teams as repeated field-1 sub-messages, then index as a
    /// varint field 2 only when non-zero, then allMercenaries as repeated field-3 RoleData
    /// sub-messages. Null lists are skipped entirely.
    /// </summary>
    private static void Write(global::Protocol.RoleMercenaries a, global::ProtoBuf.ProtoWriter b) { if (!ReferenceEquals(a.GetType(), typeof(global::Protocol.RoleMercenaries))) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.RoleMercenaries), a.GetType()); if (!(a.teams is null)) { foreach (var item in a.teams) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.String, b); { var token = global::ProtoBuf.ProtoWriter.StartSubItem(item, b); Write(item, b); global::ProtoBuf.ProtoWriter.EndSubItem(token, b); } } } if (a.index != default(int)) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b); global::ProtoBuf.ProtoWriter.WriteInt32(a.index, b); } if (!(a.allMercenaries is null)) { foreach (var item in a.allMercenaries) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.String, b); { var token = global::ProtoBuf.ProtoWriter.StartSubItem(item, b); Write(item, b); global::ProtoBuf.ProtoWriter.EndSubItem(token, b); } } } global::ProtoBuf.ProtoWriter.AppendExtensionData(a, b); }
    /// <summary>
    /// Case 1 gathers MercenaryTeam entries starting from the current c.teams list. Field number 1
    /// is remembered in n0 for the repeat loop.
    /// </summary>
    private static global::Protocol.RoleMercenaries Read(global::Protocol.RoleMercenaries a, global::ProtoBuf.ProtoReader b) { global::Protocol.RoleMercenaries c = a; int fieldNumber; while ((fieldNumber = b.ReadFieldHeader()) > 0) switch (fieldNumber) { case 1: { if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleMercenaries(), b); var x0 = c.teams; if (x0 is null) x0 = new global::System.Collections.Generic.List<global::Protocol.MercenaryTeam>(); int n0 = b.FieldNumber;
 // The loop reads the run of consecutive field-1 records, each as a fresh MercenaryTeam. Case 2
 // overwrites index with the last value seen. Case 3 starts from the existing allMercenaries list
 // and records its field number in n1.
 do { var token = global::ProtoBuf.ProtoReader.StartSubItem(b); global::Protocol.MercenaryTeam y0 = Read((global::Protocol.MercenaryTeam)null, b); global::ProtoBuf.ProtoReader.EndSubItem(token, b); x0.Add(y0); } while (b.TryReadFieldHeader(n0)); break; } case 2: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleMercenaries(), b); c.index = b.ReadInt32(); break; case 3: { if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleMercenaries(), b); var x1 = c.allMercenaries; if (x1 is null) x1 = new global::System.Collections.Generic.List<global::Protocol.RoleData>(); int n1 = b.FieldNumber;
 // Each consecutive field-3 record is decoded into a fresh RoleData via a null target, so list
 // entries stay independent. Field numbers outside 1 to 3 fall through to extension data, and an
 // empty message still yields a new instance.
 do { var token = global::ProtoBuf.ProtoReader.StartSubItem(b); global::Protocol.RoleData y1 = Read((global::Protocol.RoleData)null, b); global::ProtoBuf.ProtoReader.EndSubItem(token, b); x1.Add(y1); } while (b.TryReadFieldHeader(n1)); break; } default: if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleMercenaries(), b); b.AppendExtensionData(c); break; } if (c is null) global::ProtoBuf.ProtoReader.NoteObject(c = new global::Protocol.RoleMercenaries(), b); return c; }
    /// <summary>
    /// All three spell-id lists are written unpacked, one varint field header per element. For
    /// example, fixSpellId [3, 7] produces 08 03 08 07, and element order on the wire follows list
    /// order. Because WriteInt32 uses plain varints, a negative id is sign-extended and takes ten
    /// bytes. Null lists produce nothing.
    /// </summary>
    private static void Write(global::Protocol.RoleSpell a, global::ProtoBuf.ProtoWriter b) { if (!ReferenceEquals(a.GetType(), typeof(global::Protocol.RoleSpell))) global::ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof(global::Protocol.RoleSpell), a.GetType()); if (!(a.fixSpellId is null)) { foreach (var item in a.fixSpellId) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(1, global::ProtoBuf.WireType.Variant, b); global::ProtoBuf.ProtoWriter.WriteInt32(item, b); } } if (!(a.baseSpellId is null)) { foreach (var item in a.baseSpellId) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(2, global::ProtoBuf.WireType.Variant, b); global::ProtoBuf.ProtoWriter.WriteInt32(item, b); } } if (!(a.spellId is null)) { foreach (var item in a.spellId) { global::ProtoBuf.ProtoWriter.WriteFieldHeader(3, global::ProtoBuf.WireType.Variant, b); global::ProtoBuf.ProtoWriter.WriteInt32(item, b); } } global::ProtoBuf.ProtoWriter.AppendExtensionData(a, b); }
}
