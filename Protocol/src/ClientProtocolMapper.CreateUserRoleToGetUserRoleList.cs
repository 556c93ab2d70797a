/*
 * Converts a set of request and acknowledgement messages, and each message's one-member Type enum,
 * to and from the protobuf wire format through paired static Write and Read overloads on the
 * TypeModel. Each message Write first rejects any runtime subtype. It then emits only fields
 * holding non-default values, each behind a field header, and ends by appending the extension data
 * captured earlier. Each message Read loops over field headers until the reader reports zero. It
 * creates its instance lazily, registers it with NoteObject and routes unrecognised field numbers
 * into extension data. Nested messages are bracketed by StartSubItem/EndSubItem tokens and passed
 * to the matching overload, and each Type enum pair maps its single member to one fixed integer.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System;
using System.Collections.Generic;

public sealed partial class ClientProtocolMapper : TypeModel
{
	/// <summary>
	/// The argument a is ignored, and the varint read from the stream decides the result. Only 8230
	/// maps to id, and any other number, such as 8229, is passed to ThrowEnumException.
	/// </summary>
	private static Protocol.CreateUserRole_Ack.Type Read(Protocol.CreateUserRole_Ack.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.CreateUserRole_Ack.Type result = default(Protocol.CreateUserRole_Ack.Type);
		int num = b.ReadInt32();
		if (num != 8230)
		{
			b.ThrowEnumException(typeof(Protocol.CreateUserRole_Ack.Type), num);
		}
		else
		{
			result = Protocol.CreateUserRole_Ack.Type.id;
		}
		return result;
	}

	/// <summary>
	/// The exact-type check rejects subclasses, because only this class's fields are written below.
	/// The prototype field goes out as field 2 varint and is skipped when 0. The rname field goes
	/// out as field 3 string and is skipped when null or empty. For example, prototype=5 with
	/// rname="" emits only the field 2 header and 5.
	/// </summary>
	private static void Write(Protocol.CreateUserRole_Req a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.CreateUserRole_Req))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.CreateUserRole_Req), a.GetType());
		}
		int num = a.prototype;
		if (num != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
			ProtoWriter.WriteInt32(num, b);
		}
		string text = a.rname;
		if (text != null)
		{
			if (!(text == ""))
			{
				ProtoWriter.WriteFieldHeader(3, WireType.String, b);
				ProtoWriter.WriteString(text, b);
			}
		}
		// Fields gathered by AppendExtensionData during Read are written back here after the known
		// fields, so unknown field numbers survive a read-then-write round trip.
		ProtoWriter.AppendExtensionData(a, b);
	}

	/// <summary>
	/// The argument a may be null. In that case an instance is built on the first field header, or
	/// after the loop if the message has none. The loop ends when ReadFieldHeader returns 0, which
	/// happens at the end of the message or of the enclosing sub-item.
	/// </summary>
	private static Protocol.CreateUserRole_Req Read(Protocol.CreateUserRole_Req a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			if (num != 2)
			{
				if (num != 3)
				{
					// The instance must exist before extension data can be attached to it, which
					// is why every branch repeats the lazy creation.
					if (a == null)
					{
						Protocol.CreateUserRole_Req createUserRole_Req;
						a = (createUserRole_Req = new Protocol.CreateUserRole_Req());
						// NoteObject registers the new object with the reader before any of its
						// fields are filled.
						ProtoReader.NoteObject(createUserRole_Req, b);
					}
					b.AppendExtensionData(a);
				}
				else
				{
					if (a == null)
					{
						Protocol.CreateUserRole_Req createUserRole_Req2;
						a = (createUserRole_Req2 = new Protocol.CreateUserRole_Req());
						ProtoReader.NoteObject(createUserRole_Req2, b);
					}
					string text = b.ReadString();
					// A null string leaves any rname already on the object unchanged.
					if (text != null)
					{
						a.rname = text;
					}
				}
			}
			else
			{
				if (a == null)
				{
					Protocol.CreateUserRole_Req createUserRole_Req3;
					a = (createUserRole_Req3 = new Protocol.CreateUserRole_Req());
					ProtoReader.NoteObject(createUserRole_Req3, b);
				}
				// If field 2 appears more than once, each read overwrites the previous one, so the
				// last value wins.
				int num2 = b.ReadInt32();
				a.prototype = num2;
			}
		}
		// An empty message still yields a non-null object, with prototype 0 and rname at its
		// default.
		if (a == null)
		{
			Protocol.CreateUserRole_Req createUserRole_Req4;
			a = (createUserRole_Req4 = new Protocol.CreateUserRole_Req());
			ProtoReader.NoteObject(createUserRole_Req4, b);
		}
		return a;
	}

	/// <summary>
	/// The field 1 varint header is written before the value is checked, so an out-of-range enum
	/// throws after the header is already in the stream. Only id is accepted, and it is encoded as
	/// 8229.
	/// </summary>
	private static void Write(Protocol.CreateUserRole_Req.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.CreateUserRole_Req.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			ProtoWriter.WriteInt32(8229, b);
		}
	}

	/// <summary>
	/// This is the inverse of the Write above, where only 8229 becomes id and every other integer
	/// is rejected.
	/// </summary>
	private static Protocol.CreateUserRole_Req.Type Read(Protocol.CreateUserRole_Req.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.CreateUserRole_Req.Type result = default(Protocol.CreateUserRole_Req.Type);
		int num = b.ReadInt32();
		if (num != 8229)
		{
			b.ThrowEnumException(typeof(Protocol.CreateUserRole_Req.Type), num);
		}
		else
		{
			result = Protocol.CreateUserRole_Req.Type.id;
		}
		return result;
	}

	/// <summary>
	/// The success flag goes out as field 1 only when true. A false value is omitted, and the
	/// reader then keeps the type's default.
	/// </summary>
	private static void Write(Protocol.EnterMap_Ack a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.EnterMap_Ack))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.EnterMap_Ack), a.GetType());
		}
		bool flag = a.success;
		if (flag)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
			ProtoWriter.WriteBoolean(flag, b);
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	/// <summary>
	/// Field 1 holds the boolean, and every other field number is kept as extension data. A message
	/// with no fields returns a new object.
	/// </summary>
	private static Protocol.EnterMap_Ack Read(Protocol.EnterMap_Ack a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (a == null)
				{
					Protocol.EnterMap_Ack enterMap_Ack;
					a = (enterMap_Ack = new Protocol.EnterMap_Ack());
					ProtoReader.NoteObject(enterMap_Ack, b);
				}
				b.AppendExtensionData(a);
			}
			else
			{
				if (a == null)
				{
					Protocol.EnterMap_Ack enterMap_Ack2;
					a = (enterMap_Ack2 = new Protocol.EnterMap_Ack());
					ProtoReader.NoteObject(enterMap_Ack2, b);
				}
				// Repeated occurrences of field 1 overwrite one another, so the last one wins.
				bool flag = b.ReadBoolean();
				a.success = flag;
			}
		}
		if (a == null)
		{
			Protocol.EnterMap_Ack enterMap_Ack3;
			a = (enterMap_Ack3 = new Protocol.EnterMap_Ack());
			ProtoReader.NoteObject(enterMap_Ack3, b);
		}
		return a;
	}

	/// <summary>
	/// Only id is accepted here, and it is encoded as 8433.
	/// </summary>
	private static void Write(Protocol.EnterMap_Ack.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.EnterMap_Ack.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			ProtoWriter.WriteInt32(8433, b);
		}
	}

	/// <summary>
	/// Only 8433 is accepted and turned back into id, and any other value throws.
	/// </summary>
	private static Protocol.EnterMap_Ack.Type Read(Protocol.EnterMap_Ack.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.EnterMap_Ack.Type result = default(Protocol.EnterMap_Ack.Type);
		int num = b.ReadInt32();
		if (num != 8433)
		{
			b.ThrowEnumException(typeof(Protocol.EnterMap_Ack.Type), num);
		}
		else
		{
			result = Protocol.EnterMap_Ack.Type.id;
		}
		return result;
	}

	/// <summary>
	/// The mapId value is written as field 1 varint only when nonzero. A map id of 0 is therefore
	/// indistinguishable from an absent field on the reading side.
	/// </summary>
	private static void Write(Protocol.EnterMap_Req a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.EnterMap_Req))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.EnterMap_Req), a.GetType());
		}
		int num = a.mapId;
		if (num != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
			ProtoWriter.WriteInt32(num, b);
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	/// <summary>
	/// Field 1 sets mapId, and anything else becomes extension data.
	/// </summary>
	private static Protocol.EnterMap_Req Read(Protocol.EnterMap_Req a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (a == null)
				{
					Protocol.EnterMap_Req enterMap_Req;
					a = (enterMap_Req = new Protocol.EnterMap_Req());
					ProtoReader.NoteObject(enterMap_Req, b);
				}
				b.AppendExtensionData(a);
			}
			else
			{
				if (a == null)
				{
					Protocol.EnterMap_Req enterMap_Req2;
					a = (enterMap_Req2 = new Protocol.EnterMap_Req());
					ProtoReader.NoteObject(enterMap_Req2, b);
				}
				int num2 = b.ReadInt32();
				a.mapId = num2;
			}
		}
		if (a == null)
		{
			Protocol.EnterMap_Req enterMap_Req3;
			a = (enterMap_Req3 = new Protocol.EnterMap_Req());
			ProtoReader.NoteObject(enterMap_Req3, b);
		}
		return a;
	}

	/// <summary>
	/// Only id is accepted here, and it is encoded as 8432.
	/// </summary>
	private static void Write(Protocol.EnterMap_Req.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.EnterMap_Req.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			ProtoWriter.WriteInt32(8432, b);
		}
	}

	/// <summary>
	/// Only 8432 is decoded to id, and any other value throws.
	/// </summary>
	private static Protocol.EnterMap_Req.Type Read(Protocol.EnterMap_Req.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.EnterMap_Req.Type result = default(Protocol.EnterMap_Req.Type);
		int num = b.ReadInt32();
		if (num != 8432)
		{
			b.ThrowEnumException(typeof(Protocol.EnterMap_Req.Type), num);
		}
		else
		{
			result = Protocol.EnterMap_Req.Type.id;
		}
		return result;
	}

	/// <summary>
	/// The success flag goes out as field 1 only when true, the same shape as the EnterMap_Ack
	/// writer.
	/// </summary>
	private static void Write(Protocol.EquipSpell_Ack a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.EquipSpell_Ack))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.EquipSpell_Ack), a.GetType());
		}
		bool flag = a.success;
		if (flag)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
			ProtoWriter.WriteBoolean(flag, b);
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	/// <summary>
	/// Field 1 is read as a boolean, and all other fields are kept as extension data.
	/// </summary>
	private static Protocol.EquipSpell_Ack Read(Protocol.EquipSpell_Ack a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (a == null)
				{
					Protocol.EquipSpell_Ack equipSpell_Ack;
					a = (equipSpell_Ack = new Protocol.EquipSpell_Ack());
					ProtoReader.NoteObject(equipSpell_Ack, b);
				}
				b.AppendExtensionData(a);
			}
			else
			{
				if (a == null)
				{
					Protocol.EquipSpell_Ack equipSpell_Ack2;
					a = (equipSpell_Ack2 = new Protocol.EquipSpell_Ack());
					ProtoReader.NoteObject(equipSpell_Ack2, b);
				}
				bool flag = b.ReadBoolean();
				a.success = flag;
			}
		}
		if (a == null)
		{
			Protocol.EquipSpell_Ack equipSpell_Ack3;
			a = (equipSpell_Ack3 = new Protocol.EquipSpell_Ack());
			ProtoReader.NoteObject(equipSpell_Ack3, b);
		}
		return a;
	}

	/// <summary>
	/// Only id is accepted here, and it is encoded as 8238.
	/// </summary>
	private static void Write(Protocol.EquipSpell_Ack.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.EquipSpell_Ack.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			ProtoWriter.WriteInt32(8238, b);
		}
	}

	/// <summary>
	/// Only 8238 maps to id.
	/// </summary>
	private static Protocol.EquipSpell_Ack.Type Read(Protocol.EquipSpell_Ack.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.EquipSpell_Ack.Type result = default(Protocol.EquipSpell_Ack.Type);
		int num = b.ReadInt32();
		if (num != 8238)
		{
			b.ThrowEnumException(typeof(Protocol.EquipSpell_Ack.Type), num);
		}
		else
		{
			result = Protocol.EquipSpell_Ack.Type.id;
		}
		return result;
	}

	/// <summary>
	/// The spells list is written unpacked, so each element gets its own field 1 varint header. For
	/// example, [3, 7] emits header, 3, header, 7. A null or empty list writes nothing. The rid
	/// value follows as field 2 and is skipped when null or empty.
	/// </summary>
	private static void Write(Protocol.EquipSpell_Req a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.EquipSpell_Req))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.EquipSpell_Req), a.GetType());
		}
		List<int> list = a.spells;
		if (list != null)
		{
			List<int>.Enumerator enumerator = list.GetEnumerator();
			while (enumerator.MoveNext())
			{
				int num = enumerator.Current;
				ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
				ProtoWriter.WriteInt32(num, b);
			}
		}
		string rid = a.rid;
		if (rid != null)
		{
			if (!(rid == ""))
			{
				ProtoWriter.WriteFieldHeader(2, WireType.String, b);
				ProtoWriter.WriteString(rid, b);
			}
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	/// <summary>
	/// Field 1 feeds the spells list and field 2 sets rid. All other fields become extension data.
	/// </summary>
	private static Protocol.EquipSpell_Req Read(Protocol.EquipSpell_Req a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (num != 2)
				{
					if (a == null)
					{
						Protocol.EquipSpell_Req equipSpell_Req;
						a = (equipSpell_Req = new Protocol.EquipSpell_Req());
						ProtoReader.NoteObject(equipSpell_Req, b);
					}
					b.AppendExtensionData(a);
				}
				else
				{
					if (a == null)
					{
						Protocol.EquipSpell_Req equipSpell_Req2;
						a = (equipSpell_Req2 = new Protocol.EquipSpell_Req());
						ProtoReader.NoteObject(equipSpell_Req2, b);
					}
					string text = b.ReadString();
					if (text != null)
					{
						a.rid = text;
					}
				}
			}
			else
			{
				if (a == null)
				{
					Protocol.EquipSpell_Req equipSpell_Req3;
					a = (equipSpell_Req3 = new Protocol.EquipSpell_Req());
					ProtoReader.NoteObject(equipSpell_Req3, b);
				}
				// The existing list on the object is reused when present, so values read here go
				// after any elements it already holds.
				List<int> list = a.spells;
				if (list == null)
				{
					list = new List<int>();
				}
				// Both encodings of a repeated int are accepted. A varint wire type means
				// unpacked: one value is read, then more are read while the next header repeats
				// the same field number. A String wire type means packed: one length-delimited
				// block whose varints are read until the block is used up.
				if (b.WireType != WireType.String)
				{
					int fieldNumber = b.FieldNumber;
					do
					{
						list.Add(b.ReadInt32());
					}
					while (b.TryReadFieldHeader(fieldNumber));
				}
				else
				{
					// The token must be closed by EndSubItem so that the reader returns to the
					// outer message's bounds.
					SubItemToken token3 = ProtoReader.StartSubItem(b);
					while (ProtoReader.HasSubValue(WireType.Variant, b))
					{
						list.Add(b.ReadInt32());
					}
					ProtoReader.EndSubItem(token3, b);
				}
			}
		}
		if (a == null)
		{
			Protocol.EquipSpell_Req equipSpell_Req4;
			a = (equipSpell_Req4 = new Protocol.EquipSpell_Req());
			ProtoReader.NoteObject(equipSpell_Req4, b);
		}
		return a;
	}

	/// <summary>
	/// Only id is accepted here, and it is encoded as 8237.
	/// </summary>
	private static void Write(Protocol.EquipSpell_Req.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.EquipSpell_Req.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			ProtoWriter.WriteInt32(8237, b);
		}
	}

	/// <summary>
	/// Only 8237 is decoded to id, and other values throw.
	/// </summary>
	private static Protocol.EquipSpell_Req.Type Read(Protocol.EquipSpell_Req.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.EquipSpell_Req.Type result = default(Protocol.EquipSpell_Req.Type);
		int num = b.ReadInt32();
		if (num != 8237)
		{
			b.ThrowEnumException(typeof(Protocol.EquipSpell_Req.Type), num);
		}
		else
		{
			result = Protocol.EquipSpell_Req.Type.id;
		}
		return result;
	}

	/// <summary>
	/// The success flag goes out as field 1 only when true.
	/// </summary>
	private static void Write(Protocol.ExitMap_Ack a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.ExitMap_Ack))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.ExitMap_Ack), a.GetType());
		}
		bool flag = a.success;
		if (flag)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
			ProtoWriter.WriteBoolean(flag, b);
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	/// <summary>
	/// Field 1 is read as a boolean, and anything else is extension data.
	/// </summary>
	private static Protocol.ExitMap_Ack Read(Protocol.ExitMap_Ack a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (a == null)
				{
					Protocol.ExitMap_Ack exitMap_Ack;
					a = (exitMap_Ack = new Protocol.ExitMap_Ack());
					ProtoReader.NoteObject(exitMap_Ack, b);
				}
				b.AppendExtensionData(a);
			}
			else
			{
				if (a == null)
				{
					Protocol.ExitMap_Ack exitMap_Ack2;
					a = (exitMap_Ack2 = new Protocol.ExitMap_Ack());
					ProtoReader.NoteObject(exitMap_Ack2, b);
				}
				bool flag = b.ReadBoolean();
				a.success = flag;
			}
		}
		if (a == null)
		{
			Protocol.ExitMap_Ack exitMap_Ack3;
			a = (exitMap_Ack3 = new Protocol.ExitMap_Ack());
			ProtoReader.NoteObject(exitMap_Ack3, b);
		}
		return a;
	}

	/// <summary>
	/// Only id is accepted here, and it is encoded as 8435.
	/// </summary>
	private static void Write(Protocol.ExitMap_Ack.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.ExitMap_Ack.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			ProtoWriter.WriteInt32(8435, b);
		}
	}

	/// <summary>
	/// Only 8435 is decoded to id.
	/// </summary>
	private static Protocol.ExitMap_Ack.Type Read(Protocol.ExitMap_Ack.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.ExitMap_Ack.Type result = default(Protocol.ExitMap_Ack.Type);
		int num = b.ReadInt32();
		if (num != 8435)
		{
			b.ThrowEnumException(typeof(Protocol.ExitMap_Ack.Type), num);
		}
		else
		{
			result = Protocol.ExitMap_Ack.Type.id;
		}
		return result;
	}

	/// <summary>
	/// This message has no declared fields, so only its extension data is written.
	/// </summary>
	private static void Write(Protocol.ExitMap_Req a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.ExitMap_Req))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.ExitMap_Req), a.GetType());
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	/// <summary>
	/// Every field header read here is stored as extension data. An empty stream still returns a
	/// fresh object.
	/// </summary>
	private static Protocol.ExitMap_Req Read(Protocol.ExitMap_Req a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			if (a == null)
			{
				Protocol.ExitMap_Req exitMap_Req;
				a = (exitMap_Req = new Protocol.ExitMap_Req());
				ProtoReader.NoteObject(exitMap_Req, b);
			}
			b.AppendExtensionData(a);
		}
		if (a == null)
		{
			Protocol.ExitMap_Req exitMap_Req2;
			a = (exitMap_Req2 = new Protocol.ExitMap_Req());
			ProtoReader.NoteObject(exitMap_Req2, b);
		}
		return a;
	}

	/// <summary>
	/// Only id is accepted here, and it is encoded as 8434.
	/// </summary>
	private static void Write(Protocol.ExitMap_Req.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.ExitMap_Req.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			ProtoWriter.WriteInt32(8434, b);
		}
	}

	/// <summary>
	/// Only 8434 is decoded to id.
	/// </summary>
	private static Protocol.ExitMap_Req.Type Read(Protocol.ExitMap_Req.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.ExitMap_Req.Type result = default(Protocol.ExitMap_Req.Type);
		int num = b.ReadInt32();
		if (num != 8434)
		{
			b.ThrowEnumException(typeof(Protocol.ExitMap_Req.Type), num);
		}
		else
		{
			result = Protocol.ExitMap_Req.Type.id;
		}
		return result;
	}

	/// <summary>
	/// Each MapRecord in maps is written as its own field 1 length-delimited sub-item. The
	/// StartSubItem/EndSubItem pair around the nested Write is what frames the record's bytes so
	/// the reader can find where it ends. A null list writes nothing.
	/// </summary>
	private static void Write(Protocol.ExploreRecord a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.ExploreRecord))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.ExploreRecord), a.GetType());
		}
		List<Protocol.MapRecord> list = a.maps;
		if (list != null)
		{
			List<Protocol.MapRecord>.Enumerator enumerator = list.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Protocol.MapRecord mapRecord = enumerator.Current;
				ProtoWriter.WriteFieldHeader(1, WireType.String, b);
				SubItemToken token = ProtoWriter.StartSubItem(mapRecord, b);
				Write(mapRecord, b);
				ProtoWriter.EndSubItem(token, b);
			}
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	/// <summary>
	/// Field 1 occurrences become MapRecord entries, and other fields go to extension data.
	/// </summary>
	private static Protocol.ExploreRecord Read(Protocol.ExploreRecord a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (a == null)
				{
					Protocol.ExploreRecord exploreRecord;
					a = (exploreRecord = new Protocol.ExploreRecord());
					ProtoReader.NoteObject(exploreRecord, b);
				}
				b.AppendExtensionData(a);
			}
			else
			{
				if (a == null)
				{
					Protocol.ExploreRecord exploreRecord2;
					a = (exploreRecord2 = new Protocol.ExploreRecord());
					ProtoReader.NoteObject(exploreRecord2, b);
				}
				List<Protocol.MapRecord> list = a.maps;
				if (list == null)
				{
					list = new List<Protocol.MapRecord>();
				}
				// Consecutive field 1 headers are consumed in this one loop. Each pass opens a
				// sub-item, reads a fresh MapRecord (null is passed, so a new one is built) and
				// closes the sub-item before adding the record.
				int fieldNumber = b.FieldNumber;
				do
				{
					List<Protocol.MapRecord> list2 = list;
					SubItemToken token2 = ProtoReader.StartSubItem(b);
					Protocol.MapRecord item = Read((Protocol.MapRecord)null, b);
					ProtoReader.EndSubItem(token2, b);
					list2.Add(item);
				}
				while (b.TryReadFieldHeader(fieldNumber));
			}
		}
		if (a == null)
		{
			Protocol.ExploreRecord exploreRecord3;
			a = (exploreRecord3 = new Protocol.ExploreRecord());
			ProtoReader.NoteObject(exploreRecord3, b);
		}
		return a;
	}

	/// <summary>
	/// The record is written as field 1 sub-item only when non-null, with its bytes framed by the
	/// StartSubItem/EndSubItem pair.
	/// </summary>
	private static void Write(Protocol.GetBattleProcess_Ack a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.GetBattleProcess_Ack))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.GetBattleProcess_Ack), a.GetType());
		}
		Protocol.BattleRecord battleRecord = a.record;
		if (battleRecord != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, b);
			SubItemToken token = ProtoWriter.StartSubItem(battleRecord, b);
			Write(battleRecord, b);
			ProtoWriter.EndSubItem(token, b);
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	/// <summary>
	/// Field 1 carries the nested BattleRecord, and all other fields are kept as extension data.
	/// </summary>
	private static Protocol.GetBattleProcess_Ack Read(Protocol.GetBattleProcess_Ack a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (a == null)
				{
					Protocol.GetBattleProcess_Ack getBattleProcess_Ack;
					a = (getBattleProcess_Ack = new Protocol.GetBattleProcess_Ack());
					ProtoReader.NoteObject(getBattleProcess_Ack, b);
				}
				b.AppendExtensionData(a);
			}
			else
			{
				if (a == null)
				{
					Protocol.GetBattleProcess_Ack getBattleProcess_Ack2;
					a = (getBattleProcess_Ack2 = new Protocol.GetBattleProcess_Ack());
					ProtoReader.NoteObject(getBattleProcess_Ack2, b);
				}
				// The current record is passed to the nested Read. The Read overloads in this file
				// fill a non-null argument instead of building a new object, so a repeated field 1
				// adds to the same record.
				Protocol.BattleRecord battleRecord = a.record;
				SubItemToken token = ProtoReader.StartSubItem(b);
				Protocol.BattleRecord battleRecord2 = Read(battleRecord, b);
				ProtoReader.EndSubItem(token, b);
				Protocol.BattleRecord battleRecord3 = battleRecord2;
				// Only a non-null result replaces the stored record.
				if (battleRecord3 != null)
				{
					a.record = battleRecord3;
				}
			}
		}
		if (a == null)
		{
			Protocol.GetBattleProcess_Ack getBattleProcess_Ack3;
			a = (getBattleProcess_Ack3 = new Protocol.GetBattleProcess_Ack());
			ProtoReader.NoteObject(getBattleProcess_Ack3, b);
		}
		return a;
	}

	/// <summary>
	/// Only id is accepted here, and it is encoded as 12290.
	/// </summary>
	private static void Write(Protocol.GetBattleProcess_Ack.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.GetBattleProcess_Ack.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			ProtoWriter.WriteInt32(12290, b);
		}
	}

	/// <summary>
	/// Only 12290 maps back to id, and anything else throws.
	/// </summary>
	private static Protocol.GetBattleProcess_Ack.Type Read(Protocol.GetBattleProcess_Ack.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.GetBattleProcess_Ack.Type result = default(Protocol.GetBattleProcess_Ack.Type);
		int num = b.ReadInt32();
		if (num != 12290)
		{
			b.ThrowEnumException(typeof(Protocol.GetBattleProcess_Ack.Type), num);
		}
		else
		{
			result = Protocol.GetBattleProcess_Ack.Type.id;
		}
		return result;
	}

	/// <summary>
	/// BattleId is written as field 1 string, skipped when null or empty. The round value is
	/// written as field 2 unsigned varint, skipped when 0.
	/// </summary>
	private static void Write(Protocol.GetBattleProcess_Req a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.GetBattleProcess_Req))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.GetBattleProcess_Req), a.GetType());
		}
		string battleId = a.BattleId;
		if (battleId != null)
		{
			if (!(battleId == ""))
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, b);
				ProtoWriter.WriteString(battleId, b);
			}
		}
		uint num = a.round;
		if (num != 0u)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
			ProtoWriter.WriteUInt32(num, b);
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	/// <summary>
	/// Field 1 sets BattleId, and field 2 sets round as an unsigned 32-bit value. Other field
	/// numbers become extension data.
	/// </summary>
	private static Protocol.GetBattleProcess_Req Read(Protocol.GetBattleProcess_Req a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			if (num != 1)
			{
				if (num != 2)
				{
					if (a == null)
					{
						Protocol.GetBattleProcess_Req getBattleProcess_Req;
						a = (getBattleProcess_Req = new Protocol.GetBattleProcess_Req());
						ProtoReader.NoteObject(getBattleProcess_Req, b);
					}
					b.AppendExtensionData(a);
				}
				else
				{
					if (a == null)
					{
						Protocol.GetBattleProcess_Req getBattleProcess_Req2;
						a = (getBattleProcess_Req2 = new Protocol.GetBattleProcess_Req());
						ProtoReader.NoteObject(getBattleProcess_Req2, b);
					}
					uint num2 = b.ReadUInt32();
					a.round = num2;
				}
			}
			else
			{
				if (a == null)
				{
					Protocol.GetBattleProcess_Req getBattleProcess_Req3;
					a = (getBattleProcess_Req3 = new Protocol.GetBattleProcess_Req());
					ProtoReader.NoteObject(getBattleProcess_Req3, b);
				}
				// A null string leaves the current BattleId in place.
				string text = b.ReadString();
				if (text != null)
				{
					a.BattleId = text;
				}
			}
		}
		if (a == null)
		{
			Protocol.GetBattleProcess_Req getBattleProcess_Req4;
			a = (getBattleProcess_Req4 = new Protocol.GetBattleProcess_Req());
			ProtoReader.NoteObject(getBattleProcess_Req4, b);
		}
		return a;
	}

	/// <summary>
	/// Only id is accepted here, and it is encoded as 12289.
	/// </summary>
	private static void Write(Protocol.GetBattleProcess_Req.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.GetBattleProcess_Req.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			ProtoWriter.WriteInt32(12289, b);
		}
	}

	/// <summary>
	/// Only 12289 maps back to id.
	/// </summary>
	private static Protocol.GetBattleProcess_Req.Type Read(Protocol.GetBattleProcess_Req.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.GetBattleProcess_Req.Type result = default(Protocol.GetBattleProcess_Req.Type);
		int num = b.ReadInt32();
		if (num != 12289)
		{
			b.ThrowEnumException(typeof(Protocol.GetBattleProcess_Req.Type), num);
		}
		else
		{
			result = Protocol.GetBattleProcess_Req.Type.id;
		}
		return result;
	}

	/// <summary>
	/// Each RoleSummary in roleList is written as a separate field 1 length-delimited sub-item
	/// framed by a token pair. A null list emits no entries, and extension data is appended
	/// afterwards as in the other writers.
	/// </summary>
	private static void Write(Protocol.GetUserRoleList_Ack a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.GetUserRoleList_Ack))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.GetUserRoleList_Ack), a.GetType());
		}
		List<Protocol.RoleSummary> list = a.roleList;
		if (list != null)
		{
			List<Protocol.RoleSummary>.Enumerator enumerator = list.GetEnumerator();
			while (enumerator.MoveNext())
			{
				Protocol.RoleSummary roleSummary = enumerator.Current;
				ProtoWriter.WriteFieldHeader(1, WireType.String, b);
				SubItemToken token = ProtoWriter.StartSubItem(roleSummary, b);
				Write(roleSummary, b);
				ProtoWriter.EndSubItem(token, b);
			}
		}
		ProtoWriter.AppendExtensionData(a, b);
	}
}
