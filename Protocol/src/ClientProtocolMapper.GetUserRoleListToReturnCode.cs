/*
 * Hand-written protobuf-net serialization for the role-list request and ack, inventory items,
 * level and map records, mercenary teams, per-target action results, the map-level result request
 * and ack, and return codes, working directly against ProtoReader and ProtoWriter. Each message
 * reader loops over field headers. It creates its target on the first field, or at the end if no
 * field came, so it never returns null, and it sends unknown fields to extension data. Each writer
 * rejects subclasses, skips fields that hold their default, wraps nested messages in sub-item
 * tokens, and appends kept unknown fields last. The Type enum pairs carry a message's single id as
 * a varint in field 1. Nested messages go through the overload for their type, so a MapRecord's
 * levels pass through the LevelRecord pair.
 */
using ProtoBuf;
using ProtoBuf.Meta;
using System.Collections.Generic;

/// <summary>
/// Keys 50 to 63, between the CreateUserRoleToGetUserRoleList and ReturnCodeToRoleSpell pieces: Read of
/// GetUserRoleList_Ack through Write of ReturnCode, in the same order and layout as the pieces
/// around them.
/// </summary>
public sealed partial class ClientProtocolMapper : TypeModel
{
	/// <summary>
	/// The other message readers here work the same way. a is either null or an instance to merge
	/// into. ReadFieldHeader returns 0 at the end of the current message or sub-item, which ends
	/// the loop. The instance is only created once a field arrives.
	/// </summary>
	private static Protocol.GetUserRoleList_Ack Read(Protocol.GetUserRoleList_Ack a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				// The instance is registered with the reader through NoteObject before any of its
				// fields are filled. Every case repeats this check because any field can be the
				// first one on the wire.
				if (a == null)
				{
					a = new Protocol.GetUserRoleList_Ack();
					ProtoReader.NoteObject(a, b);
				}
				List<Protocol.RoleSummary> roleList = a.roleList;
				if (roleList == null)
				{
					roleList = new List<Protocol.RoleSummary>();
				}
				// A run of field-1 entries is consumed in a single pass. TryReadFieldHeader only
				// moves forward when the next header has this same field number, so any other
				// field drops back to the outer switch.
				int fieldNumber1 = b.FieldNumber;
				do
				{
					// Each RoleSummary is length-delimited. The token limits the nested Read to
					// that entry's bytes, and EndSubItem returns the reader to the outer message.
					SubItemToken token1 = ProtoReader.StartSubItem(b);
					Protocol.RoleSummary item = Read((Protocol.RoleSummary)null, b);
					ProtoReader.EndSubItem(token1, b);
					roleList.Add(item);
				}
				while (b.TryReadFieldHeader(fieldNumber1));
				continue;
			// Unknown field numbers are kept as extension data, not dropped, so that a later Write
			// of this instance can append them again.
			default:
				if (a == null)
				{
					a = new Protocol.GetUserRoleList_Ack();
					ProtoReader.NoteObject(a, b);
				}
				b.AppendExtensionData(a);
				continue;
			}
		}
		// An empty payload (no headers at all) still produces an empty instance rather than null.
		if (a == null)
		{
			a = new Protocol.GetUserRoleList_Ack();
			ProtoReader.NoteObject(a, b);
		}
		return a;
	}

	/// <summary>
	/// The header is written before the value check, so an unexpected value throws after field 1's
	/// header is already in the output. Type.id travels as the varint 8226.
	/// </summary>
	private static void Write(Protocol.GetUserRoleList_Ack.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.GetUserRoleList_Ack.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			ProtoWriter.WriteInt32(8226, b);
		}
	}

	private static Protocol.GetUserRoleList_Ack.Type Read(Protocol.GetUserRoleList_Ack.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.GetUserRoleList_Ack.Type result = default(Protocol.GetUserRoleList_Ack.Type);
		// Any wire value other than 8226 throws. For example, the request's 8225 arriving here is
		// rejected rather than mapped to id.
		int num = b.ReadInt32();
		if (num != 8226)
		{
			b.ThrowEnumException(typeof(Protocol.GetUserRoleList_Ack.Type), num);
		}
		else
		{
			result = Protocol.GetUserRoleList_Ack.Type.id;
		}
		return result;
	}

	/// <summary>
	/// The request has no fields; only unknown fields kept from a read are written.
	/// </summary>
	private static void Write(Protocol.GetUserRoleList_Req a, ProtoBuf.ProtoWriter b)
	{
		// Only the exact type can be written. A derived instance throws instead of being silently
		// cut down to the base layout.
		if (a.GetType() != typeof(Protocol.GetUserRoleList_Req))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.GetUserRoleList_Req), a.GetType());
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	private static Protocol.GetUserRoleList_Req Read(Protocol.GetUserRoleList_Req a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			if (a == null)
			{
				a = new Protocol.GetUserRoleList_Req();
				ProtoReader.NoteObject(a, b);
			}
			// The request declares no fields, so every header it meets, whatever its number, is
			// kept as extension data.
			b.AppendExtensionData(a);
		}
		if (a == null)
		{
			a = new Protocol.GetUserRoleList_Req();
			ProtoReader.NoteObject(a, b);
		}
		return a;
	}

	private static void Write(Protocol.GetUserRoleList_Req.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.GetUserRoleList_Req.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			// The request id is 8225, one below the ack's 8226.
			ProtoWriter.WriteInt32(8225, b);
		}
	}

	private static Protocol.GetUserRoleList_Req.Type Read(Protocol.GetUserRoleList_Req.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.GetUserRoleList_Req.Type result = default(Protocol.GetUserRoleList_Req.Type);
		int num = b.ReadInt32();
		// Any value other than 8225 throws.
		if (num != 8225)
		{
			b.ThrowEnumException(typeof(Protocol.GetUserRoleList_Req.Type), num);
		}
		else
		{
			result = Protocol.GetUserRoleList_Req.Type.id;
		}
		return result;
	}

	private static void Write(Protocol.Item a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.Item))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.Item), a.GetType());
		}
		string id = a.id;
		// A null or empty id writes nothing, so after a round trip both read back as the contract
		// default.
		if (id != null && id != "")
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, b);
			ProtoWriter.WriteString(id, b);
		}
		int itemid = a.itemid;
		// A zero itemid, type or stack is left off the wire. The reader then keeps whatever value
		// the instance already had, which for a new Item is 0.
		if (itemid != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
			ProtoWriter.WriteInt32(itemid, b);
		}
		int type = a.type;
		if (type != 0)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
			ProtoWriter.WriteInt32(type, b);
		}
		int stack = a.stack;
		if (stack != 0)
		{
			ProtoWriter.WriteFieldHeader(4, WireType.Variant, b);
			ProtoWriter.WriteInt32(stack, b);
		}
		// Unknown fields kept from an earlier read go after all known fields.
		ProtoWriter.AppendExtensionData(a, b);
	}

	private static Protocol.Item Read(Protocol.Item a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (a == null)
				{
					a = new Protocol.Item();
					ProtoReader.NoteObject(a, b);
				}
				string id = b.ReadString();
				// Only a non-null result overwrites a.id, so an instance passed in to merge keeps
				// its existing id otherwise.
				if (id != null)
				{
					a.id = id;
				}
				continue;
			case 2:
				if (a == null)
				{
					a = new Protocol.Item();
					ProtoReader.NoteObject(a, b);
				}
				// A repeated field 2 simply overwrites the earlier value, so the last occurrence
				// wins.
				a.itemid = b.ReadInt32();
				continue;
			case 3:
				if (a == null)
				{
					a = new Protocol.Item();
					ProtoReader.NoteObject(a, b);
				}
				a.type = b.ReadInt32();
				continue;
			case 4:
				if (a == null)
				{
					a = new Protocol.Item();
					ProtoReader.NoteObject(a, b);
				}
				a.stack = b.ReadInt32();
				continue;
			default:
				if (a == null)
				{
					a = new Protocol.Item();
					ProtoReader.NoteObject(a, b);
				}
				b.AppendExtensionData(a);
				continue;
			}
		}
		if (a == null)
		{
			a = new Protocol.Item();
			ProtoReader.NoteObject(a, b);
		}
		return a;
	}

	private static void Write(Protocol.LevelRecord a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.LevelRecord))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.LevelRecord), a.GetType());
		}
		// levelid and score are each written only when non-zero. A record with both at 0 writes
		// only its extension data.
		int levelid = a.levelid;
		if (levelid != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
			ProtoWriter.WriteInt32(levelid, b);
		}
		int score = a.score;
		if (score != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
			ProtoWriter.WriteInt32(score, b);
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	private static Protocol.LevelRecord Read(Protocol.LevelRecord a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (a == null)
				{
					a = new Protocol.LevelRecord();
					ProtoReader.NoteObject(a, b);
				}
				a.levelid = b.ReadInt32();
				continue;
			case 2:
				if (a == null)
				{
					a = new Protocol.LevelRecord();
					ProtoReader.NoteObject(a, b);
				}
				a.score = b.ReadInt32();
				continue;
			default:
				if (a == null)
				{
					a = new Protocol.LevelRecord();
					ProtoReader.NoteObject(a, b);
				}
				b.AppendExtensionData(a);
				continue;
			}
		}
		if (a == null)
		{
			a = new Protocol.LevelRecord();
			ProtoReader.NoteObject(a, b);
		}
		return a;
	}

	private static void Write(Protocol.MapRecord a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.MapRecord))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.MapRecord), a.GetType());
		}
		int mapId = a.mapId;
		if (mapId != 0)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
			ProtoWriter.WriteInt32(mapId, b);
		}
		int score = a.score;
		if (score != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
			ProtoWriter.WriteInt32(score, b);
		}
		List<Protocol.LevelRecord> levels = a.levels;
		// A null or empty levels list writes nothing. Each level becomes its own field-10
		// length-delimited message, so three levels produce three separate field-10 entries.
		if (levels != null)
		{
			foreach (Protocol.LevelRecord item in levels)
			{
				ProtoWriter.WriteFieldHeader(10, WireType.String, b);
				SubItemToken token10 = ProtoWriter.StartSubItem(item, b);
				Write(item, b);
				ProtoWriter.EndSubItem(token10, b);
			}
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	private static Protocol.MapRecord Read(Protocol.MapRecord a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (a == null)
				{
					a = new Protocol.MapRecord();
					ProtoReader.NoteObject(a, b);
				}
				a.mapId = b.ReadInt32();
				continue;
			case 2:
				if (a == null)
				{
					a = new Protocol.MapRecord();
					ProtoReader.NoteObject(a, b);
				}
				a.score = b.ReadInt32();
				continue;
			case 10:
				if (a == null)
				{
					a = new Protocol.MapRecord();
					ProtoReader.NoteObject(a, b);
				}
				List<Protocol.LevelRecord> levels = a.levels;
				if (levels == null)
				{
					levels = new List<Protocol.LevelRecord>();
				}
				// Consecutive field-10 entries are read in one loop, each bounded by its own
				// sub-item token.
				int fieldNumber10 = b.FieldNumber;
				do
				{
					SubItemToken token10 = ProtoReader.StartSubItem(b);
					Protocol.LevelRecord item = Read((Protocol.LevelRecord)null, b);
					ProtoReader.EndSubItem(token10, b);
					levels.Add(item);
				}
				while (b.TryReadFieldHeader(fieldNumber10));
				continue;
			default:
				if (a == null)
				{
					a = new Protocol.MapRecord();
					ProtoReader.NoteObject(a, b);
				}
				b.AppendExtensionData(a);
				continue;
			}
		}
		if (a == null)
		{
			a = new Protocol.MapRecord();
			ProtoReader.NoteObject(a, b);
		}
		return a;
	}

	/// <summary>
	/// Each member name is its own field-1 string, so an empty team writes no field 1.
	/// </summary>
	private static void Write(Protocol.MercenaryTeam a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.MercenaryTeam))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.MercenaryTeam), a.GetType());
		}
		List<string> members = a.members;
		// A null or empty members list writes no field 1. Names are written in list order, which
		// is the order the reader appends them back.
		if (members != null)
		{
			foreach (string item in members)
			{
				ProtoWriter.WriteFieldHeader(1, WireType.String, b);
				ProtoWriter.WriteString(item, b);
			}
		}
		int teamId = a.teamId;
		if (teamId != 0)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Variant, b);
			ProtoWriter.WriteInt32(teamId, b);
		}
		int type = a.type;
		if (type != 0)
		{
			ProtoWriter.WriteFieldHeader(3, WireType.Variant, b);
			ProtoWriter.WriteInt32(type, b);
		}
		string name = a.name;
		if (name != null && name != "")
		{
			ProtoWriter.WriteFieldHeader(4, WireType.String, b);
			ProtoWriter.WriteString(name, b);
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	private static Protocol.MercenaryTeam Read(Protocol.MercenaryTeam a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (a == null)
				{
					a = new Protocol.MercenaryTeam();
					ProtoReader.NoteObject(a, b);
				}
				List<string> members = a.members;
				if (members == null)
				{
					members = new List<string>();
				}
				// Consecutive field-1 strings are gathered in one loop. A member name that comes
				// after some other field starts a fresh pass through this case.
				int fieldNumber1 = b.FieldNumber;
				do
				{
					members.Add(b.ReadString());
				}
				while (b.TryReadFieldHeader(fieldNumber1));
				continue;
			case 2:
				if (a == null)
				{
					a = new Protocol.MercenaryTeam();
					ProtoReader.NoteObject(a, b);
				}
				a.teamId = b.ReadInt32();
				continue;
			case 3:
				if (a == null)
				{
					a = new Protocol.MercenaryTeam();
					ProtoReader.NoteObject(a, b);
				}
				a.type = b.ReadInt32();
				continue;
			case 4:
				if (a == null)
				{
					a = new Protocol.MercenaryTeam();
					ProtoReader.NoteObject(a, b);
				}
				string name = b.ReadString();
				if (name != null)
				{
					a.name = name;
				}
				continue;
			default:
				if (a == null)
				{
					a = new Protocol.MercenaryTeam();
					ProtoReader.NoteObject(a, b);
				}
				b.AppendExtensionData(a);
				continue;
			}
		}
		if (a == null)
		{
			a = new Protocol.MercenaryTeam();
			ProtoReader.NoteObject(a, b);
		}
		return a;
	}

	/// <summary>
	/// value is a float, sent as a fixed four bytes (wire type Fixed32).
	/// </summary>
	private static void Write(Protocol.oppResult a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.oppResult))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.oppResult), a.GetType());
		}
		string target = a.target;
		if (target != null && target != "")
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, b);
			ProtoWriter.WriteString(target, b);
		}
		float value = a.value;
		// Because -0f == 0f in C#, negative zero is skipped like zero. NaN is not equal to 0f, so
		// NaN is written.
		if (value != 0f)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.Fixed32, b);
			ProtoWriter.WriteSingle(value, b);
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	private static Protocol.oppResult Read(Protocol.oppResult a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (a == null)
				{
					a = new Protocol.oppResult();
					ProtoReader.NoteObject(a, b);
				}
				string target = b.ReadString();
				if (target != null)
				{
					a.target = target;
				}
				continue;
			case 2:
				if (a == null)
				{
					a = new Protocol.oppResult();
					ProtoReader.NoteObject(a, b);
				}
				// ReadSingle expects the four fixed bytes that Fixed32 put on the wire.
				a.value = b.ReadSingle();
				continue;
			default:
				if (a == null)
				{
					a = new Protocol.oppResult();
					ProtoReader.NoteObject(a, b);
				}
				b.AppendExtensionData(a);
				continue;
			}
		}
		if (a == null)
		{
			a = new Protocol.oppResult();
			ProtoReader.NoteObject(a, b);
		}
		return a;
	}

	private static void Write(Protocol.ReqMapLevelResult_Ack a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.ReqMapLevelResult_Ack))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.ReqMapLevelResult_Ack), a.GetType());
		}
		Protocol.BattleReward reward = a.reward;
		// Nested messages that are null are omitted entirely. A non-null one is written through
		// its own type's Write inside a length-delimited field.
		if (reward != null)
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, b);
			SubItemToken token1 = ProtoWriter.StartSubItem(reward, b);
			Write(reward, b);
			ProtoWriter.EndSubItem(token1, b);
		}
		Protocol.LevelRecord levelrecord = a.levelrecord;
		if (levelrecord != null)
		{
			ProtoWriter.WriteFieldHeader(2, WireType.String, b);
			SubItemToken token2 = ProtoWriter.StartSubItem(levelrecord, b);
			Write(levelrecord, b);
			ProtoWriter.EndSubItem(token2, b);
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	/// <summary>
	/// A repeated nested field merges into the value already there, as GetBattleProcess_Ack does.
	/// </summary>
	private static Protocol.ReqMapLevelResult_Ack Read(Protocol.ReqMapLevelResult_Ack a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (a == null)
				{
					a = new Protocol.ReqMapLevelResult_Ack();
					ProtoReader.NoteObject(a, b);
				}
				SubItemToken token1 = ProtoReader.StartSubItem(b);
				Protocol.BattleReward reward = Read(a.reward, b);
				ProtoReader.EndSubItem(token1, b);
				// A null result leaves a.reward unchanged rather than clearing it.
				if (reward != null)
				{
					a.reward = reward;
				}
				continue;
			case 2:
				if (a == null)
				{
					a = new Protocol.ReqMapLevelResult_Ack();
					ProtoReader.NoteObject(a, b);
				}
				SubItemToken token2 = ProtoReader.StartSubItem(b);
				Protocol.LevelRecord levelrecord = Read(a.levelrecord, b);
				ProtoReader.EndSubItem(token2, b);
				if (levelrecord != null)
				{
					a.levelrecord = levelrecord;
				}
				continue;
			default:
				if (a == null)
				{
					a = new Protocol.ReqMapLevelResult_Ack();
					ProtoReader.NoteObject(a, b);
				}
				b.AppendExtensionData(a);
				continue;
			}
		}
		if (a == null)
		{
			a = new Protocol.ReqMapLevelResult_Ack();
			ProtoReader.NoteObject(a, b);
		}
		return a;
	}

	private static void Write(Protocol.ReqMapLevelResult_Ack.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.ReqMapLevelResult_Ack.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			// The ack's id is 16387.
			ProtoWriter.WriteInt32(16387, b);
		}
	}

	private static Protocol.ReqMapLevelResult_Ack.Type Read(Protocol.ReqMapLevelResult_Ack.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.ReqMapLevelResult_Ack.Type result = default(Protocol.ReqMapLevelResult_Ack.Type);
		int num = b.ReadInt32();
		// Any value other than 16387 throws.
		if (num != 16387)
		{
			b.ThrowEnumException(typeof(Protocol.ReqMapLevelResult_Ack.Type), num);
		}
		else
		{
			result = Protocol.ReqMapLevelResult_Ack.Type.id;
		}
		return result;
	}

	private static void Write(Protocol.ReqMapLevelResult_Req a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.ReqMapLevelResult_Req))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.ReqMapLevelResult_Req), a.GetType());
		}
		string battleId = a.battleId;
		// A null or empty battleId writes nothing, which makes a request with no battle id a
		// zero-length message apart from extension data.
		if (battleId != null && battleId != "")
		{
			ProtoWriter.WriteFieldHeader(1, WireType.String, b);
			ProtoWriter.WriteString(battleId, b);
		}
		ProtoWriter.AppendExtensionData(a, b);
	}

	private static Protocol.ReqMapLevelResult_Req Read(Protocol.ReqMapLevelResult_Req a, ProtoBuf.ProtoReader b)
	{
		int num;
		while ((num = b.ReadFieldHeader()) > 0)
		{
			switch (num)
			{
			case 1:
				if (a == null)
				{
					a = new Protocol.ReqMapLevelResult_Req();
					ProtoReader.NoteObject(a, b);
				}
				string battleId = b.ReadString();
				if (battleId != null)
				{
					a.battleId = battleId;
				}
				continue;
			default:
				if (a == null)
				{
					a = new Protocol.ReqMapLevelResult_Req();
					ProtoReader.NoteObject(a, b);
				}
				b.AppendExtensionData(a);
				continue;
			}
		}
		if (a == null)
		{
			a = new Protocol.ReqMapLevelResult_Req();
			ProtoReader.NoteObject(a, b);
		}
		return a;
	}

	private static void Write(Protocol.ReqMapLevelResult_Req.Type a, ProtoBuf.ProtoWriter b)
	{
		ProtoWriter.WriteFieldHeader(1, WireType.Variant, b);
		if (a != Protocol.ReqMapLevelResult_Req.Type.id)
		{
			ProtoWriter.ThrowEnumException(b, a);
		}
		else
		{
			// The request's id is 16386, one below its ack.
			ProtoWriter.WriteInt32(16386, b);
		}
	}

	private static Protocol.ReqMapLevelResult_Req.Type Read(Protocol.ReqMapLevelResult_Req.Type a, ProtoBuf.ProtoReader b)
	{
		Protocol.ReqMapLevelResult_Req.Type result = default(Protocol.ReqMapLevelResult_Req.Type);
		int num = b.ReadInt32();
		// Any value other than 16386 throws.
		if (num != 16386)
		{
			b.ThrowEnumException(typeof(Protocol.ReqMapLevelResult_Req.Type), num);
		}
		else
		{
			result = Protocol.ReqMapLevelResult_Req.Type.id;
		}
		return result;
	}

	private static void Write(Protocol.ReturnCode a, ProtoBuf.ProtoWriter b)
	{
		if (a.GetType() != typeof(Protocol.ReturnCode))
		{
			TypeModel.ThrowUnexpectedSubtype(typeof(Protocol.ReturnCode), a.GetType());
		}
		// code is required, so it is written even when None. The Error writer writes the field-1
		// header itself, which is this field's header.
		Write(a.code, b);
		// Kept unknown fields follow the code field.
		ProtoWriter.AppendExtensionData(a, b);
	}
}
