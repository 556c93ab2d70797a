namespace Protocol
{
	using System;
	using System.ComponentModel;
	using ProtoBuf;
	
	[ProtoContract]
	public class oppResult : IExtensible
	{
		[ProtoMember(1), DefaultValue("")]
		public string target { get; set; } = "";
		/// <summary>
		/// A float is sent as a fixed four bytes.
		/// </summary>
		[ProtoMember(2)]
		public float value { get; set; }

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
	
#if false // second copies: PBMessageModule.cs defines both classes in full
	[ProtoContract]
	public class ReqMapLevelResult_Ack : IExtensible {

		/// <summary>
		/// Both members are nested messages; a null one is simply not written.
		/// </summary>
		[ProtoMember(1)]
		public BattleReward reward { get; set; }
		[ProtoMember(2)]
		public LevelRecord levelrecord { get; set; }

		public enum Type
		{
			/// <summary>
			/// One more than the request's 16386, which pairs the reply with its request.
			/// </summary>
			TYPE = 16387,
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}

	[ProtoContract]
	public class ReqMapLevelResult_Req : IExtensible {

		[ProtoMember(1), DefaultValue("")]
		public string battleId { get; set; }

		public enum Type
		{
			TYPE = 16386,
		}

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}
	}
#endif
}
