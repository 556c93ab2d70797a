public sealed partial class ClientProtocolMapper : ProtoBuf.Meta.TypeModel
{
  /// <summary>
  /// Static, readonly map from a runtime type to an int; being readonly, the reference can be set
  /// only by a field initializer or the static constructor, but the dictionary's entries can still
  /// change.
  /// </summary>
  private static readonly System.Collections.Generic.Dictionary<System.Type, int> knownTypes;

  /// <summary>
  /// Serializes an ArchNotice body: each ServerEntry in its list is written as a nested message
  /// under field 1, and then any stored extension data is written. The value must be non-null,
  /// because GetType is called on it first.
  /// </summary>
  private static void Write(FrameworkProtocol.ArchNotice value, ProtoBuf.ProtoWriter writer)
  {
    // The comparison is on the exact runtime type, so a subclass of ArchNotice is rejected through
    // ThrowUnexpectedSubtype instead of being written as its base type.
    if ((object) ((object) value).GetType() != (object) typeof (FrameworkProtocol.ArchNotice))
      ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (FrameworkProtocol.ArchNotice), ((object) value).GetType());
    System.Collections.Generic.List<FrameworkProtocol.ServerEntry> serverEntryList = value.list;
    // A null list and an empty list both write nothing, so a reader cannot tell them apart; each
    // comes back without any field-1 records.
    if (serverEntryList != null)
    {
      System.Collections.Generic.List<FrameworkProtocol.ServerEntry>.Enumerator enumerator = serverEntryList.GetEnumerator();
      while (enumerator.MoveNext())
      {
        // Each entry gets its own field-1 header with the length-delimited wire type, so the tag
        // byte is 0x0A before every entry. Entries are written in list order.
        ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.String, writer);
        // StartSubItem and EndSubItem bracket the nested write so the entry's encoded length can
        // be placed before its bytes; the token must be passed back to EndSubItem in the same
        // order.
        ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem((object) enumerator.Current, writer);
        ClientProtocolMapper.Write(enumerator.Current, writer);
        ProtoBuf.ProtoWriter.EndSubItem(token, writer);
      }
    }
    // Unknown fields that an earlier Read kept on this object are written back after the known
    // fields, so fields this mapper does not understand survive a read-then-write round trip.
    ProtoBuf.ProtoWriter.AppendExtensionData((ProtoBuf.IExtensible) value, writer);
  }

  /// <summary>
  /// Reads ArchNotice fields until the current message or sub-item ends. When the caller passes an
  /// existing value, fields are merged into it; when it passes null, an instance is created on the
  /// first field or at the end.
  /// </summary>
  private static FrameworkProtocol.ArchNotice Read(FrameworkProtocol.ArchNotice value, ProtoBuf.ProtoReader reader)
  {
    int fieldNumber;
    // ReadFieldHeader returns 0 at the end of the message or sub-item, which ends the loop.
    while ((fieldNumber = reader.ReadFieldHeader()) > 0)
    {
      if (fieldNumber == 1)
      {
        // The object is created only when the first field arrives, so passing an existing instance
        // lets every branch write into it directly.
        if (value == null)
        {
          FrameworkProtocol.ArchNotice instance = new FrameworkProtocol.ArchNotice();
          // NoteObject is called on every newly created instance in this mapper, right after
          // construction and before any of its fields are filled in.
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        System.Collections.Generic.List<FrameworkProtocol.ServerEntry> list = value.list;
        if (value.list == null)
          list = new System.Collections.Generic.List<FrameworkProtocol.ServerEntry>();
        // The field number is captured so the do/while below keeps reading entries only while the
        // next header repeats this same number.
        int field = reader.FieldNumber;
        // Consecutive field-1 records are read in one pass: three back-to-back entries run the
        // body three times, and then TryReadFieldHeader sees a different number or the end and
        // returns false.
        do
        {
          System.Collections.Generic.List<FrameworkProtocol.ServerEntry> serverEntryList = list;
          ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
          // Passing null makes the ServerEntry reader build a fresh entry for each record instead
          // of merging into an earlier one.
          FrameworkProtocol.ServerEntry serverEntry = ClientProtocolMapper.Read((FrameworkProtocol.ServerEntry) null, reader);
          ProtoBuf.ProtoReader.EndSubItem(token, reader);
          serverEntryList.Add(serverEntry);
        }
        while (reader.TryReadFieldHeader(field));
      }
      else
      {
        // Any field number other than 1 falls here; it is still kept on the object rather than
        // skipped.
        if (value == null)
        {
          FrameworkProtocol.ArchNotice instance = new FrameworkProtocol.ArchNotice();
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        // AppendExtensionData stores the raw field on the IExtensible object, which is what the
        // Write above later re-emits.
        reader.AppendExtensionData((ProtoBuf.IExtensible) value);
      }
    }
    // An empty message (zero fields) never enters the loop, so this ensures a non-null instance is
    // returned even then.
    if (value == null)
    {
      FrameworkProtocol.ArchNotice instance = new FrameworkProtocol.ArchNotice();
      ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
      value = instance;
    }
    return value;
  }

  /// <summary>
  /// Encodes the enum as field 1 with the varint wire type.
  /// </summary>
  private static void Write(FrameworkProtocol.ArchNotice.Type value, ProtoBuf.ProtoWriter writer)
  {
    // With field 1 and the varint type the header is the single byte 0x08, so id is written as
    // 0x08 0x82 0x02 (258 is 2 × 128 + 2).
    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
    // Only id has a wire code. Any other value throws, so adding a member to this enum
    // also needs a branch here and in the matching Read.
    if (value != FrameworkProtocol.ArchNotice.Type.id)
      ProtoBuf.ProtoWriter.ThrowEnumException(writer, (object) value);
    else
      ProtoBuf.ProtoWriter.WriteInt32(258, writer);
  }

  /// <summary>
  /// Decodes the single ArchNotice.Type member from its wire code; the value parameter is not read
  /// here.
  /// </summary>
  private static FrameworkProtocol.ArchNotice.Type Read(FrameworkProtocol.ArchNotice.Type value, ProtoBuf.ProtoReader reader)
  {
    FrameworkProtocol.ArchNotice.Type type = default (FrameworkProtocol.ArchNotice.Type);
    // The raw code is read as a signed 32-bit varint, the same form the Write above uses.
    int raw = reader.ReadInt32();
    // A value other than 258 goes to ThrowEnumException; only 258 produces id.
    if (raw != 258)
      reader.ThrowEnumException(typeof (FrameworkProtocol.ArchNotice.Type), raw);
    else
      type = FrameworkProtocol.ArchNotice.Type.id;
    return type;
  }

  /// <summary>
  /// Serializes ReportMeAck as field 1 (success) and field 2 (reportId), followed by any stored
  /// extension data.
  /// </summary>
  private static void Write(FrameworkProtocol.ReportMeAck value, ProtoBuf.ProtoWriter writer)
  {
    if ((object) ((object) value).GetType() != (object) typeof (FrameworkProtocol.ReportMeAck))
      ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (FrameworkProtocol.ReportMeAck), ((object) value).GetType());
    bool success = value.success;
    // success is written unconditionally, so false still costs two bytes, 0x08 0x00; compare
    // ActiveMercenaryTeam_Ack below, which omits false.
    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
    ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
    ulong reportId = value.reportId;
    // A zero reportId is left out entirely, so reading it back leaves whatever reportId the target
    // object already had.
    if (reportId != 0UL)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteUInt64(reportId, writer);
    }
    ProtoBuf.ProtoWriter.AppendExtensionData((ProtoBuf.IExtensible) value, writer);
  }

  /// <summary>
  /// Reads ReportMeAck fields in any order; if a field number repeats, the later occurrence
  /// overwrites the earlier one.
  /// </summary>
  private static FrameworkProtocol.ReportMeAck Read(FrameworkProtocol.ReportMeAck value, ProtoBuf.ProtoReader reader)
  {
    int fieldNumber;
    while ((fieldNumber = reader.ReadFieldHeader()) > 0)
    {
      if (fieldNumber == 1)
      {
        if (value == null)
        {
          FrameworkProtocol.ReportMeAck instance = new FrameworkProtocol.ReportMeAck();
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        // Field 1 is decoded as a boolean varint into success.
        bool success = reader.ReadBoolean();
        value.success = success;
      }
      else if (fieldNumber == 2)
      {
        if (value == null)
        {
          FrameworkProtocol.ReportMeAck instance = new FrameworkProtocol.ReportMeAck();
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        // Field 2 is read as an unsigned 64-bit varint, matching WriteUInt64 on the write side.
        ulong reportId = reader.ReadUInt64();
        value.reportId = reportId;
      }
      else
      {
        // Unknown field numbers are kept as extension data, so they are written again by the Write
        // above.
        if (value == null)
        {
          FrameworkProtocol.ReportMeAck instance = new FrameworkProtocol.ReportMeAck();
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        reader.AppendExtensionData((ProtoBuf.IExtensible) value);
      }
    }
    // Guarantees a non-null result for an empty message.
    if (value == null)
    {
      FrameworkProtocol.ReportMeAck instance = new FrameworkProtocol.ReportMeAck();
      ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
      value = instance;
    }
    return value;
  }

  /// <summary>
  /// Writes ReportMeAck.Type; this method and the Read after it both hard-code 257 and must be
  /// changed together.
  /// </summary>
  private static void Write(FrameworkProtocol.ReportMeAck.Type value, ProtoBuf.ProtoWriter writer)
  {
    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
    // Only id maps to wire code 257, which encodes as varint bytes 0x81 0x02. Every
    // other member throws on write.
    if (value != FrameworkProtocol.ReportMeAck.Type.id)
      ProtoBuf.ProtoWriter.ThrowEnumException(writer, (object) value);
    else
      ProtoBuf.ProtoWriter.WriteInt32(257, writer);
  }

  /// <summary>
  /// Accepts only wire code 257 and maps it to id.
  /// </summary>
  private static FrameworkProtocol.ReportMeAck.Type Read(FrameworkProtocol.ReportMeAck.Type value, ProtoBuf.ProtoReader reader)
  {
    FrameworkProtocol.ReportMeAck.Type type = default (FrameworkProtocol.ReportMeAck.Type);
    // Any other decoded int, including 0, goes to ThrowEnumException.
    int raw = reader.ReadInt32();
    if (raw != 257)
      reader.ThrowEnumException(typeof (FrameworkProtocol.ReportMeAck.Type), raw);
    else
      type = FrameworkProtocol.ReportMeAck.Type.id;
    return type;
  }

  /// <summary>
  /// Serializes ReportMeReq: reportType, reportId, ip and port as fields 1 to 4, then extension
  /// data.
  /// </summary>
  private static void Write(FrameworkProtocol.ReportMeReq value, ProtoBuf.ProtoWriter writer)
  {
    if ((object) ((object) value).GetType() != (object) typeof (FrameworkProtocol.ReportMeReq))
      ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (FrameworkProtocol.ReportMeReq), ((object) value).GetType());
    int reportType = value.reportType;
    // reportType is written even when it is 0, unlike the other three fields. As a varint int32, a
    // negative value is sign-extended and takes ten bytes.
    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
    ProtoBuf.ProtoWriter.WriteInt32(reportType, writer);
    ulong reportId = value.reportId;
    if (reportId != 0UL)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteUInt64(reportId, writer);
    }
    string ip = value.ip;
    // Both a null and an empty ip are omitted, so after a round trip an empty ip cannot be told
    // apart from a missing one.
    if (ip != null && ip != "")
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
      ProtoBuf.ProtoWriter.WriteString(ip, writer);
    }
    int port = value.port;
    // Port 0 is omitted; any other value, negative included, is written as an int32 varint.
    if (port != 0)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteInt32(port, writer);
    }
    ProtoBuf.ProtoWriter.AppendExtensionData((ProtoBuf.IExtensible) value, writer);
  }

  /// <summary>
  /// Reads ReportMeReq by field number; each case creates the instance on demand and then continues
  /// the loop with the next header.
  /// </summary>
  private static FrameworkProtocol.ReportMeReq Read(FrameworkProtocol.ReportMeReq value, ProtoBuf.ProtoReader reader)
  {
    int fieldNumber;
    while ((fieldNumber = reader.ReadFieldHeader()) > 0)
    {
      // Each case ends in continue, so after one field is stored control returns to
      // ReadFieldHeader for the next.
      switch (fieldNumber)
      {
        case 1:
          if (value == null)
          {
            FrameworkProtocol.ReportMeReq instance = new FrameworkProtocol.ReportMeReq();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          int reportType = reader.ReadInt32();
          value.reportType = reportType;
          continue;
        case 2:
          if (value == null)
          {
            FrameworkProtocol.ReportMeReq instance = new FrameworkProtocol.ReportMeReq();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          ulong reportId = reader.ReadUInt64();
          value.reportId = reportId;
          continue;
        case 3:
          if (value == null)
          {
            FrameworkProtocol.ReportMeReq instance = new FrameworkProtocol.ReportMeReq();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          // A null string leaves the existing ip unchanged instead of clearing it.
          string str = reader.ReadString();
          if (str != null)
          {
            value.ip = str;
            continue;
          }
          continue;
        case 4:
          if (value == null)
          {
            FrameworkProtocol.ReportMeReq instance = new FrameworkProtocol.ReportMeReq();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          int port = reader.ReadInt32();
          value.port = port;
          continue;
        // Unlisted field numbers are preserved as extension data rather than skipped.
        default:
          if (value == null)
          {
            FrameworkProtocol.ReportMeReq instance = new FrameworkProtocol.ReportMeReq();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          reader.AppendExtensionData((ProtoBuf.IExtensible) value);
          continue;
      }
    }
    // An empty message still returns a new, registered instance.
    if (value == null)
    {
      FrameworkProtocol.ReportMeReq instance = new FrameworkProtocol.ReportMeReq();
      ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
      value = instance;
    }
    return value;
  }

  /// <summary>
  /// Writes ReportMeReq.Type as field 1; the paired Read below must accept the same code.
  /// </summary>
  private static void Write(FrameworkProtocol.ReportMeReq.Type value, ProtoBuf.ProtoWriter writer)
  {
    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
    // Only id maps to wire code 256, which encodes as varint bytes 0x80 0x02.
    if (value != FrameworkProtocol.ReportMeReq.Type.id)
      ProtoBuf.ProtoWriter.ThrowEnumException(writer, (object) value);
    else
      ProtoBuf.ProtoWriter.WriteInt32(256, writer);
  }

  /// <summary>
  /// Decodes the ReportMeReq.Type code; only 256 is accepted.
  /// </summary>
  private static FrameworkProtocol.ReportMeReq.Type Read(FrameworkProtocol.ReportMeReq.Type value, ProtoBuf.ProtoReader reader)
  {
    FrameworkProtocol.ReportMeReq.Type type = default (FrameworkProtocol.ReportMeReq.Type);
    int raw = reader.ReadInt32();
    // Any value other than 256 goes to ThrowEnumException instead of being mapped.
    if (raw != 256)
      reader.ThrowEnumException(typeof (FrameworkProtocol.ReportMeReq.Type), raw);
    else
      type = FrameworkProtocol.ReportMeReq.Type.id;
    return type;
  }

  /// <summary>
  /// Serializes one ServerEntry as five optional fields (id, type, ip, port, load), each omitted
  /// when zero, null or empty, followed by extension data; ArchNotice calls it once per list entry
  /// inside a sub-item.
  /// </summary>
  private static void Write(FrameworkProtocol.ServerEntry value, ProtoBuf.ProtoWriter writer)
  {
    if ((object) ((object) value).GetType() != (object) typeof (FrameworkProtocol.ServerEntry))
      ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (FrameworkProtocol.ServerEntry), ((object) value).GetType());
    ulong id = value.id;
    // Zero ids are not written, so an entry with id 0 and all other fields at zero encodes to no
    // bytes at all, apart from any extension data.
    if (id != 0UL)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteUInt64(id, writer);
    }
    int type = value.type;
    // type is an int and goes out as an int32 varint; zero is skipped like the other numeric
    // fields.
    if (type != 0)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteInt32(type, writer);
    }
    string ip = value.ip;
    // The ip is written as a length-delimited string under field 3 (tag byte 0x1A) only when it
    // has at least one character.
    if (ip != null && ip != "")
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.String, writer);
      ProtoBuf.ProtoWriter.WriteString(ip, writer);
    }
    int port = value.port;
    // Port goes under field 4 (tag byte 0x20) when non-zero.
    if (port != 0)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(4, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteInt32(port, writer);
    }
    int load = value.load;
    // load is field 5 (tag byte 0x28) and, like the other numbers, is skipped when zero.
    if (load != 0)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteInt32(load, writer);
    }
    ProtoBuf.ProtoWriter.AppendExtensionData((ProtoBuf.IExtensible) value, writer);
  }

  /// <summary>
  /// Reads ServerEntry fields until its sub-item ends; ArchNotice's reader calls it with null, so a
  /// new entry is created for each record.
  /// </summary>
  private static FrameworkProtocol.ServerEntry Read(FrameworkProtocol.ServerEntry value, ProtoBuf.ProtoReader reader)
  {
    int fieldNumber;
    while ((fieldNumber = reader.ReadFieldHeader()) > 0)
    {
      switch (fieldNumber)
      {
        // Field 1 is read as an unsigned 64-bit varint into id.
        case 1:
          if (value == null)
          {
            FrameworkProtocol.ServerEntry instance = new FrameworkProtocol.ServerEntry();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          ulong id = reader.ReadUInt64();
          value.id = id;
          continue;
        // Field 2 is read as a signed 32-bit varint into type.
        case 2:
          if (value == null)
          {
            FrameworkProtocol.ServerEntry instance = new FrameworkProtocol.ServerEntry();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          int type = reader.ReadInt32();
          value.type = type;
          continue;
        case 3:
          if (value == null)
          {
            FrameworkProtocol.ServerEntry instance = new FrameworkProtocol.ServerEntry();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          // A null string keeps the previous ip.
          string str = reader.ReadString();
          if (str != null)
          {
            value.ip = str;
            continue;
          }
          continue;
        // Field 4 is read as a signed 32-bit varint into port.
        case 4:
          if (value == null)
          {
            FrameworkProtocol.ServerEntry instance = new FrameworkProtocol.ServerEntry();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          int port = reader.ReadInt32();
          value.port = port;
          continue;
        // Field 5 fills load; a missing field 5 leaves load as the new object has it.
        case 5:
          if (value == null)
          {
            FrameworkProtocol.ServerEntry instance = new FrameworkProtocol.ServerEntry();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          int load = reader.ReadInt32();
          value.load = load;
          continue;
        // Fields 6 and above, and any other unknown numbers, are stored as extension data.
        default:
          if (value == null)
          {
            FrameworkProtocol.ServerEntry instance = new FrameworkProtocol.ServerEntry();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          reader.AppendExtensionData((ProtoBuf.IExtensible) value);
          continue;
      }
    }
    // An empty sub-item still yields a new entry, so an ArchNotice list can contain entries whose
    // fields were all omitted.
    if (value == null)
    {
      FrameworkProtocol.ServerEntry instance = new FrameworkProtocol.ServerEntry();
      ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
      value = instance;
    }
    return value;
  }

  /// <summary>
  /// Serializes UserRouterEnterNotice: serverType, serverId and user_source as fields 1 to 3, each
  /// skipped when zero.
  /// </summary>
  private static void Write(FrameworkProtocol.UserRouterEnterNotice value, ProtoBuf.ProtoWriter writer)
  {
    if ((object) ((object) value).GetType() != (object) typeof (FrameworkProtocol.UserRouterEnterNotice))
      ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (FrameworkProtocol.UserRouterEnterNotice), ((object) value).GetType());
    int serverType = value.serverType;
    // serverType uses int32 varint encoding, so a negative value would take ten bytes.
    if (serverType != 0)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteInt32(serverType, writer);
    }
    ulong serverId = value.serverId;
    // serverId and user_source both use unsigned 64-bit varints.
    if (serverId != 0UL)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteUInt64(serverId, writer);
    }
    // The user_source value is written under field 3 with tag byte 0x18 when non-zero.
    ulong userSource = value.user_source;
    if (userSource != 0UL)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteUInt64(userSource, writer);
    }
    ProtoBuf.ProtoWriter.AppendExtensionData((ProtoBuf.IExtensible) value, writer);
  }

  /// <summary>
  /// Reads UserRouterEnterNotice fields, merging them into value when it is non-null.
  /// </summary>
  private static FrameworkProtocol.UserRouterEnterNotice Read(FrameworkProtocol.UserRouterEnterNotice value, ProtoBuf.ProtoReader reader)
  {
    int fieldNumber;
    while ((fieldNumber = reader.ReadFieldHeader()) > 0)
    {
      switch (fieldNumber)
      {
        // Field 1 is read back as an int32 into serverType, matching the writer.
        case 1:
          if (value == null)
          {
            FrameworkProtocol.UserRouterEnterNotice instance = new FrameworkProtocol.UserRouterEnterNotice();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          int serverType = reader.ReadInt32();
          value.serverType = serverType;
          continue;
        case 2:
          if (value == null)
          {
            FrameworkProtocol.UserRouterEnterNotice instance = new FrameworkProtocol.UserRouterEnterNotice();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          ulong serverId = reader.ReadUInt64();
          value.serverId = serverId;
          continue;
        // Field 3 fills user_source.
        case 3:
          if (value == null)
          {
            FrameworkProtocol.UserRouterEnterNotice instance = new FrameworkProtocol.UserRouterEnterNotice();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          ulong userSource = reader.ReadUInt64();
          value.user_source = userSource;
          continue;
        // Unknown fields go to extension data so they can be written again.
        default:
          if (value == null)
          {
            FrameworkProtocol.UserRouterEnterNotice instance = new FrameworkProtocol.UserRouterEnterNotice();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          reader.AppendExtensionData((ProtoBuf.IExtensible) value);
          continue;
      }
    }
    // Ensures a non-null instance for an empty message.
    if (value == null)
    {
      FrameworkProtocol.UserRouterEnterNotice instance = new FrameworkProtocol.UserRouterEnterNotice();
      ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
      value = instance;
    }
    return value;
  }

  /// <summary>
  /// Writes UserRouterEnterNotice.Type as field 1, with the tag byte 0x08 before the code.
  /// </summary>
  private static void Write(FrameworkProtocol.UserRouterEnterNotice.Type value, ProtoBuf.ProtoWriter writer)
  {
    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
    // id maps to wire code 259, which encodes as varint bytes 0x83 0x02.
    if (value != FrameworkProtocol.UserRouterEnterNotice.Type.id)
      ProtoBuf.ProtoWriter.ThrowEnumException(writer, (object) value);
    else
      ProtoBuf.ProtoWriter.WriteInt32(259, writer);
  }

  /// <summary>
  /// Accepts only wire code 259 for UserRouterEnterNotice.Type.
  /// </summary>
  private static FrameworkProtocol.UserRouterEnterNotice.Type Read(FrameworkProtocol.UserRouterEnterNotice.Type value, ProtoBuf.ProtoReader reader)
  {
    FrameworkProtocol.UserRouterEnterNotice.Type type = default (FrameworkProtocol.UserRouterEnterNotice.Type);
    int raw = reader.ReadInt32();
    // Any other code, such as the 260 used by the exit notice's Type, goes to ThrowEnumException.
    if (raw != 259)
      reader.ThrowEnumException(typeof (FrameworkProtocol.UserRouterEnterNotice.Type), raw);
    else
      type = FrameworkProtocol.UserRouterEnterNotice.Type.id;
    return type;
  }

  /// <summary>
  /// Writes UserRouterExitNotice with the same field layout as the enter notice: 1 is serverType, 2
  /// is serverId, 3 is user_source, each omitted when zero.
  /// </summary>
  private static void Write(FrameworkProtocol.UserRouterExitNotice value, ProtoBuf.ProtoWriter writer)
  {
    if ((object) ((object) value).GetType() != (object) typeof (FrameworkProtocol.UserRouterExitNotice))
      ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (FrameworkProtocol.UserRouterExitNotice), ((object) value).GetType());
    int serverType = value.serverType;
    // A zero serverType is not sent.
    if (serverType != 0)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteInt32(serverType, writer);
    }
    ulong serverId = value.serverId;
    if (serverId != 0UL)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteUInt64(serverId, writer);
    }
    // A zero user_source is left out, like the other two fields.
    ulong userSource = value.user_source;
    if (userSource != 0UL)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteUInt64(userSource, writer);
    }
    ProtoBuf.ProtoWriter.AppendExtensionData((ProtoBuf.IExtensible) value, writer);
  }

  /// <summary>
  /// Reads UserRouterExitNotice fields into value, creating an instance on the first field when
  /// value is null.
  /// </summary>
  private static FrameworkProtocol.UserRouterExitNotice Read(FrameworkProtocol.UserRouterExitNotice value, ProtoBuf.ProtoReader reader)
  {
    int fieldNumber;
    while ((fieldNumber = reader.ReadFieldHeader()) > 0)
    {
      switch (fieldNumber)
      {
        case 1:
          if (value == null)
          {
            FrameworkProtocol.UserRouterExitNotice instance = new FrameworkProtocol.UserRouterExitNotice();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          int serverType = reader.ReadInt32();
          value.serverType = serverType;
          continue;
        // Field 2 is read as an unsigned 64-bit varint into serverId.
        case 2:
          if (value == null)
          {
            FrameworkProtocol.UserRouterExitNotice instance = new FrameworkProtocol.UserRouterExitNotice();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          ulong serverId = reader.ReadUInt64();
          value.serverId = serverId;
          continue;
        case 3:
          if (value == null)
          {
            FrameworkProtocol.UserRouterExitNotice instance = new FrameworkProtocol.UserRouterExitNotice();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          ulong userSource = reader.ReadUInt64();
          value.user_source = userSource;
          continue;
        // Unknown numbers are preserved as extension data.
        default:
          if (value == null)
          {
            FrameworkProtocol.UserRouterExitNotice instance = new FrameworkProtocol.UserRouterExitNotice();
            ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
            value = instance;
          }
          reader.AppendExtensionData((ProtoBuf.IExtensible) value);
          continue;
      }
    }
    // An empty message still returns an instance.
    if (value == null)
    {
      FrameworkProtocol.UserRouterExitNotice instance = new FrameworkProtocol.UserRouterExitNotice();
      ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
      value = instance;
    }
    return value;
  }

  /// <summary>
  /// Writes UserRouterExitNotice.Type as field 1.
  /// </summary>
  private static void Write(FrameworkProtocol.UserRouterExitNotice.Type value, ProtoBuf.ProtoWriter writer)
  {
    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
    // id maps to wire code 260, which encodes as varint bytes 0x84 0x02.
    if (value != FrameworkProtocol.UserRouterExitNotice.Type.id)
      ProtoBuf.ProtoWriter.ThrowEnumException(writer, (object) value);
    else
      ProtoBuf.ProtoWriter.WriteInt32(260, writer);
  }

  /// <summary>
  /// Accepts only wire code 260 for UserRouterExitNotice.Type.
  /// </summary>
  private static FrameworkProtocol.UserRouterExitNotice.Type Read(FrameworkProtocol.UserRouterExitNotice.Type value, ProtoBuf.ProtoReader reader)
  {
    FrameworkProtocol.UserRouterExitNotice.Type type = default (FrameworkProtocol.UserRouterExitNotice.Type);
    int raw = reader.ReadInt32();
    // Any other code goes to ThrowEnumException.
    if (raw != 260)
      reader.ThrowEnumException(typeof (FrameworkProtocol.UserRouterExitNotice.Type), raw);
    else
      type = FrameworkProtocol.UserRouterExitNotice.Type.id;
    return type;
  }

  /// <summary>
  /// Serializes Action with fields 2, 3, 5 and 6; no known field uses number 1 or 4, so such fields
  /// in input end up in extension data on read.
  /// </summary>
  private static void Write(Protocol.Action value, ProtoBuf.ProtoWriter writer)
  {
    if ((object) ((object) value).GetType() != (object) typeof (Protocol.Action))
      ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (Protocol.Action), ((object) value).GetType());
    string launcher = value.launcher;
    // The launcher string is written under field 2 (tag 0x12) only when it is non-null and
    // non-empty.
    if (launcher != null && launcher != "")
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(2, ProtoBuf.WireType.String, writer);
      ProtoBuf.ProtoWriter.WriteString(launcher, writer);
    }
    int opp = value.opp;
    // opp is field 3 and is skipped when zero.
    if (opp != 0)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(3, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteInt32(opp, writer);
    }
    uint roundElapse = value.roundElapse;
    // roundElapse is an unsigned 32-bit value under field 5; zero is not written.
    if (roundElapse != 0U)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(5, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteUInt32(roundElapse, writer);
    }
    System.Collections.Generic.List<Protocol.oppResult> results = value.results;
    // A null results list writes nothing, exactly like an empty one.
    if (results != null)
    {
      System.Collections.Generic.List<Protocol.oppResult>.Enumerator enumerator = results.GetEnumerator();
      while (enumerator.MoveNext())
      {
        // Each oppResult gets its own field-6 length-delimited header (tag byte 0x32) and is
        // written inside a sub-item by the matching oppResult writer.
        ProtoBuf.ProtoWriter.WriteFieldHeader(6, ProtoBuf.WireType.String, writer);
        ProtoBuf.SubItemToken token = ProtoBuf.ProtoWriter.StartSubItem((object) enumerator.Current, writer);
        ClientProtocolMapper.Write(enumerator.Current, writer);
        ProtoBuf.ProtoWriter.EndSubItem(token, writer);
      }
    }
    // Extension data is written last, after the results.
    ProtoBuf.ProtoWriter.AppendExtensionData((ProtoBuf.IExtensible) value, writer);
  }

  /// <summary>
  /// Reads Action fields; an if/else chain dispatches on the number, and any number outside 2, 3, 5
  /// and 6 becomes extension data.
  /// </summary>
  private static Protocol.Action Read(Protocol.Action value, ProtoBuf.ProtoReader reader)
  {
    int fieldNumber;
    while ((fieldNumber = reader.ReadFieldHeader()) > 0)
    {
      if (fieldNumber == 2)
      {
        if (value == null)
        {
          Protocol.Action instance = new Protocol.Action();
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        string str = reader.ReadString();
        // A null string leaves launcher unchanged.
        if (str != null)
          value.launcher = str;
      }
      else if (fieldNumber == 3)
      {
        if (value == null)
        {
          Protocol.Action instance = new Protocol.Action();
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        // Field 3 is read as an int32 into opp.
        int opp = reader.ReadInt32();
        value.opp = opp;
      }
      else if (fieldNumber == 5)
      {
        if (value == null)
        {
          Protocol.Action instance = new Protocol.Action();
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        // Field 5 is read as an unsigned 32-bit varint into roundElapse.
        uint roundElapse = reader.ReadUInt32();
        value.roundElapse = roundElapse;
      }
      else if (fieldNumber == 6)
      {
        if (value == null)
        {
          Protocol.Action instance = new Protocol.Action();
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        System.Collections.Generic.List<Protocol.oppResult> oppResultList = value.results;
        if (value.results == null)
          oppResultList = new System.Collections.Generic.List<Protocol.oppResult>();
        // The captured number keeps the do/while reading only while the next header is also field
        // 6.
        int field = reader.FieldNumber;
        do
        {
          System.Collections.Generic.List<Protocol.oppResult> targetList = oppResultList;
          ProtoBuf.SubItemToken token = ProtoBuf.ProtoReader.StartSubItem(reader);
          // Each result is read with null so a fresh oppResult is built per record, inside its own
          // sub-item.
          Protocol.oppResult oppResult = ClientProtocolMapper.Read((Protocol.oppResult) null, reader);
          ProtoBuf.ProtoReader.EndSubItem(token, reader);
          targetList.Add(oppResult);
        }
        while (reader.TryReadFieldHeader(field));
      }
      else
      {
        // Unknown fields, including 1 and 4, are stored as extension data.
        if (value == null)
        {
          Protocol.Action instance = new Protocol.Action();
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        reader.AppendExtensionData((ProtoBuf.IExtensible) value);
      }
    }
    // Returns a new instance when the message had no fields.
    if (value == null)
    {
      Protocol.Action instance = new Protocol.Action();
      ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
      value = instance;
    }
    return value;
  }

  /// <summary>
  /// Writes Action.OpCode as field 1; only MSGTYPE_GAME has a code, and any other member throws.
  /// </summary>
  private static void Write(Protocol.Action.OpCode value, ProtoBuf.ProtoWriter writer)
  {
    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
    // MSGTYPE_GAME is sent as 1001, which encodes after the 0x08 header as the varint bytes 0xE9
    // 0x07 (7 × 128 + 105).
    if (value != Protocol.Action.OpCode.MSGTYPE_GAME)
      ProtoBuf.ProtoWriter.ThrowEnumException(writer, (object) value);
    else
      ProtoBuf.ProtoWriter.WriteInt32(1001, writer);
  }

  /// <summary>
  /// Decodes Action.OpCode; the value argument is not used.
  /// </summary>
  private static Protocol.Action.OpCode Read(Protocol.Action.OpCode value, ProtoBuf.ProtoReader reader)
  {
    Protocol.Action.OpCode opCode = default (Protocol.Action.OpCode);
    int raw = reader.ReadInt32();
    // Only 1001 maps to MSGTYPE_GAME; any other code goes to ThrowEnumException.
    if (raw != 1001)
      reader.ThrowEnumException(typeof (Protocol.Action.OpCode), raw);
    else
      opCode = Protocol.Action.OpCode.MSGTYPE_GAME;
    return opCode;
  }

  /// <summary>
  /// Serializes ActiveMercenaryTeam_Ack, whose only known field is success.
  /// </summary>
  private static void Write(Protocol.ActiveMercenaryTeam_Ack value, ProtoBuf.ProtoWriter writer)
  {
    if ((object) ((object) value).GetType() != (object) typeof (Protocol.ActiveMercenaryTeam_Ack))
      ProtoBuf.Meta.TypeModel.ThrowUnexpectedSubtype(typeof (Protocol.ActiveMercenaryTeam_Ack), ((object) value).GetType());
    bool success = value.success;
    // Unlike ReportMeAck, false is omitted here, so a false ack encodes to no bytes beyond any
    // extension data, and a reader sees no field 1.
    if (success)
    {
      ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
      ProtoBuf.ProtoWriter.WriteBoolean(success, writer);
    }
    ProtoBuf.ProtoWriter.AppendExtensionData((ProtoBuf.IExtensible) value, writer);
  }

  /// <summary>
  /// Reads ActiveMercenaryTeam_Ack; with field 1 absent, success stays as the target object already
  /// holds it.
  /// </summary>
  private static Protocol.ActiveMercenaryTeam_Ack Read(Protocol.ActiveMercenaryTeam_Ack value, ProtoBuf.ProtoReader reader)
  {
    int fieldNumber;
    while ((fieldNumber = reader.ReadFieldHeader()) > 0)
    {
      if (fieldNumber == 1)
      {
        if (value == null)
        {
          Protocol.ActiveMercenaryTeam_Ack instance = new Protocol.ActiveMercenaryTeam_Ack();
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        // Field 1 is decoded as a boolean varint.
        bool success = reader.ReadBoolean();
        value.success = success;
      }
      else
      {
        // Any field other than 1 is kept as extension data.
        if (value == null)
        {
          Protocol.ActiveMercenaryTeam_Ack instance = new Protocol.ActiveMercenaryTeam_Ack();
          ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
          value = instance;
        }
        reader.AppendExtensionData((ProtoBuf.IExtensible) value);
      }
    }
    // A message with no fields still yields a non-null instance.
    if (value == null)
    {
      Protocol.ActiveMercenaryTeam_Ack instance = new Protocol.ActiveMercenaryTeam_Ack();
      ProtoBuf.ProtoReader.NoteObject((object) instance, reader);
      value = instance;
    }
    return value;
  }

  /// <summary>
  /// Writes ActiveMercenaryTeam_Ack.Type under field 1 using the varint wire type.
  /// </summary>
  private static void Write(Protocol.ActiveMercenaryTeam_Ack.Type value, ProtoBuf.ProtoWriter writer)
  {
    // The header byte here is 0x08, so id goes out as 0x08 0xAC 0x40 in total.
    ProtoBuf.ProtoWriter.WriteFieldHeader(1, ProtoBuf.WireType.Variant, writer);
    // id maps to wire code 8236, which encodes as varint bytes 0xAC 0x40.
    // Any other member throws.
    if (value != Protocol.ActiveMercenaryTeam_Ack.Type.id)
      ProtoBuf.ProtoWriter.ThrowEnumException(writer, (object) value);
    else
      ProtoBuf.ProtoWriter.WriteInt32(8236, writer);
  }
}
