/*
 * Acknowledgement for a spell use: one boolean, success, under tag 1, plus a store for unknown
 * fields.
 */
namespace Protocol {
  [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UseSpell_Ack")]
  public partial class UseSpell_Ack : global::ProtoBuf.IExtensible
  {
    public UseSpell_Ack() {}
    
    private bool _success = default(bool);
    /// <summary>
    /// Because the default is false, only a true success is written, and a missing field reads back
    /// as false.
    /// </summary>
    [global::ProtoBuf.ProtoMember(1, IsRequired = false, Name=@"success", DataFormat = global::ProtoBuf.DataFormat.Default)]
    [global::System.ComponentModel.DefaultValue(default(bool))]
    public bool success
    {
      get { return _success; }
      set { _success = value; }
    }

    private global::ProtoBuf.IExtension extensionObject;
    global::ProtoBuf.IExtension global::ProtoBuf.IExtensible.GetExtensionObject(bool createIfMissing)
      { return global::ProtoBuf.Extensible.GetExtensionObject(ref extensionObject, createIfMissing); }
  }

}
