/*
 * Protobuf-net contracts: LevelRecord pairs a level id with a score, and MapRecord holds a map id,
 * a score and a repeated LevelRecord list.
 */
using System.Collections.Generic;
using ProtoBuf;
namespace Protocol
{
	[ProtoContract]
	public class LevelRecord : IExtensible
	{
		[ProtoMember(1)]
		public int levelid { get; set; }
		[ProtoMember(2)]
		public int score { get; set; }

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
	
	[ProtoContract]
	public class MapRecord : IExtensible
	{
		private readonly List<LevelRecord> _levels = new List<LevelRecord>();

		[ProtoMember(1)]
		public int mapId { get; set; }
		[ProtoMember(2)]
		public int score { get; set; }
		/// <summary>
		/// Field number 10, not the property order, tags the level list on the wire; numbers 3 to 9
		/// stay unused.
		/// </summary>
		[ProtoMember(10)]
		public List<LevelRecord> levels { get { return _levels; } }

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
}
