/*
 * Protobuf-net contract carrying a single Error status code, with the codes defined as a nested
 * enum.
 */
using ProtoBuf;

namespace Protocol {
	[ProtoContract]
	public class ReturnCode : IExtensible {
		/// <summary>
		/// IsRequired makes protobuf-net write the code even when it is OK (0), which would
		/// otherwise be skipped as the default.
		/// </summary>
		[ProtoMember(1, IsRequired = true)]
		public Error code { get; set; }

		private IExtension extensionObject;
		IExtension IExtensible.GetExtensionObject(bool createIfMissing)
		{
			return Extensible.GetExtensionObject(ref extensionObject, createIfMissing);
		}

		/// <summary>
		/// Values travel as integers, so the numbers, not the names, must match the peer.
		/// </summary>
		public enum Error {		
				OK = 0,		
				ERROR_FORMAT_ERROR = 1,		
				ERROR_SERVICE_NOT_FOUND = 2,		
				ERROR_REGIST_EXISTED = 3,		
				ERROR_USER_PASS_ERROR = 4,		
				ERROR_ROLENAME_EXISTED = 5,		
				ERROR_USERNOTEXIST = 6,		
				ERROR_TOONOOVERMAX = 7,		
				ERROR_MAILNOSEND = 8,		
				ERROR_CHEAT = 1025,		
				ERROR_OBJECT_EXIST = 1026,		
				ERROR_OBJECT_NOTEXIST = 1027,		
				ERROR_OBJECT_ONPOOLE = 1028,		
				ERROR_OBJECT_NOTENOUGH = 1029,		
				ERROR_BATTLE_NOT_FIND = 1100,		
				ERROR_BATTLE_ALREADY_END = 1101,		
				ERROR_BATTLE_DATA_NOT_SAVE = 1102,		
				ERROR_BATTLE_SKILL_NOT_USABLE = 1103,		
				ERROR_TEAM_USING = 1104,		
				ERROR_MAP_IS_LOCK = 1200,		
				ERROR_UNKNOWN = 0x00010000,	} }
}
