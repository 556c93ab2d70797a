/*
 * Spell-use request message: an int spellId and two strings, rid and BattleId, under tags 1 to 3,
 * plus a store for unknown fields.
 */
namespace Protocol {
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UseSepll_Req")]
  public partial class UseSepll_Req : global::ProtoBuf.IExtensible
  {
    public UseSepll_Req() {}
    
    private int _spellId = default(int);
    /// <summary>
    /// TwosComplement means a plain varint, which is the format the mapper reads with ReadInt32 for
    /// tag 1.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"spellId", DataFormat = global::ProtoBuf.DataFormat.TwosComplement)]
    [global::System.ComponentModel.DefaultValue(default(int))]
    public int spellId
    {
      get { return _spellId; }
      set { _spellId = value; }
    }
    private string _rid = null;
    [global::ProtoBuf.ProtoMember(2, IsRequired = false, Name=@"rid", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public string rid
    {
      get { return _rid; }
      set { _rid = value; }
    }
    private string _BattleId = null;
    [global::ProtoBuf.ProtoMember(3, IsRequired = false, Name=@"BattleId", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(null)]
    public string BattleId
    {
      get { return _BattleId; }
      set { _BattleId = value; }
    }
    /// <summary>
    /// Created on demand through GetExtensionObject. It holds fields the mapper's Read could not
    /// match, so they can be written back.
    /// </summary>
    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }
    
}
