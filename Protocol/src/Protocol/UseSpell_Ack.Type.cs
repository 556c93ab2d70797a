/*
 * Declares the acknowledgement's nested Type enum, which has one member with the value shown.
 */
namespace Protocol {
  public partial class UseSpell_Ack
  {
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UseSpell_Ack.Type")]
    public enum Type
    {
        
      [global::ProtoBuf.ProtoEnum(Name=@"SC_UseSpell_Ack", Value=12294)]
      SC_UseSpell_Ack = 12294
    }
  }
  
}
