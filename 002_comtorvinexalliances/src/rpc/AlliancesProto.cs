/*
 * Defines the request and response messages for fetching a batch of alliances, each carrying its
 * payload in field 1.
 */
using raksha;
namespace com.torvinex.alliances.rpc {
  public class GetABunchOfAlliancesRequest : ProtoItem {
    public int count;
    public GetABunchOfAlliancesRequest() { }
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
        case 1: count = _input.ReadInt(); break;
        default: _input.Skip(); break;
      }
    }
    public override void Write(ProtoOutput _output) {
      // Count is always written, even when it is 0.
      _output.Write(1, count);
    }
  }
  public class GetABunchOfAlliancesResponse : ProtoItem {
    /// <summary>
    /// Starts as an empty array, so a response with no field 1 still gives a non-null array.
    /// </summary>
    public com.torvinex.alliances.model.AllianceTO[] alliance = new com.torvinex.alliances.model.AllianceTO[0];
    public GetABunchOfAlliancesResponse() { }
    protected override void ReadKey(int _key, ProtoInput _input) {
      switch (_key) {
        case 1: alliance = (com.torvinex.alliances.model.AllianceTO[])_input.ReadObjects(typeof(com.torvinex.alliances.model.AllianceTO)); break;
        default: _input.Skip(); break;
      }
    }
    public override void Write(ProtoOutput _output) {
      // A null array is left out of the output and reads back as the empty default.
      if (alliance != null) {
        _output.Write(1, alliance);
      }
    }
  }
}
