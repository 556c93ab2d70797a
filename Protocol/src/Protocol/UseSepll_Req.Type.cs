/*
 * Declares the request's nested Type enum, which has one member with the value shown.
 */
namespace Protocol {
  public partial class UseSepll_Req
  {
    [global::System.Serializable, global::ProtoBuf.ProtoContract(Name=@"UseSepll_Req.Type")]
    public enum Type
    {
        
      [global::ProtoBuf.ProtoEnum(Name=@"SC_UseSepll_Req", Value=12293)]
      SC_UseSepll_Req = 12293
    }
  }
  
}
