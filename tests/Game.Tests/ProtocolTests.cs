/*
 * Checks that protocol messages come back unchanged after being serialized and deserialized by
 * ClientProtocolMapper, and that each message type carries the expected frame id. RoundTrip writes
 * a message into a memory stream, rewinds it and reads it back as the same type. TypeId reads the
 * id by reflection. The last test feeds raw bytes to check that an undefined ReturnCode value is
 * rejected.
 */
using System.IO;
using FrameworkProtocol;
using Protocol;
using Xunit;

public class ProtocolTests
{
    static T RoundTrip<T>(T msg)
    {
        var mapper = new ClientProtocolMapper();
        var stream = new MemoryStream();
        mapper.Serialize(stream, msg);
        // Serialize leaves the position at the end of what it wrote, so without this rewind
        // Deserialize would start at the end of the stream.
        stream.Position = 0;
        return (T)mapper.Deserialize(stream, null, typeof(T));
    }

    // The id ProtoClient puts in the frame header, read the way it reads it.
    static uint TypeId(object msg)
    {
        // The message class must declare a public nested type named Type with a static id field.
        // If it doesn't, GetNestedType returns null and the next line throws.
        var type = msg.GetType().GetNestedType("Type", System.Reflection.BindingFlags.Public);
        return System.Convert.ToUInt32(type.GetField("id").GetValue(null));
    }

    [Fact]
    public void ReportMeReq_the_first_frame_round_trips()
    {
        var req = new ReportMeReq { reportType = 100, reportId = 7, ip = "127.0.0.1", port = 9000 };
        var back = RoundTrip(req);
        Assert.Equal(256u, TypeId(req));
        Assert.Equal((100, 7ul, "127.0.0.1", 9000), (back.reportType, back.reportId, back.ip, back.port));
    }

    [Fact]
    public void UserCall_request_and_reply_round_trip()
    {
        var req = RoundTrip(new UserCall_Req { function = "getUserInfo", param = "{\"a\":1}" });
        var ack = RoundTrip(new UserCall_Ack { result = "{\"ok\":true}" });
        Assert.Equal(("getUserInfo", "{\"a\":1}"), (req.function, req.param));
        Assert.Equal("{\"ok\":true}", ack.result);
        Assert.Equal(8240u, TypeId(req));
        Assert.Equal(8241u, TypeId(ack));
    }

    [Fact]
    public void ReqMapLevelResult_Ack_keeps_nested_and_repeated_fields()
    {
        var reward = new BattleReward { exp = 30 };
        reward.droplist.Add(new Item { id = "a", itemid = 11, type = 2, stack = 3 });
        // This item leaves type and stack unset, so they read back as zero and it formats as
        // "b:12:0:0".
        reward.droplist.Add(new Item { id = "b", itemid = 12 });
        var back = RoundTrip(new ReqMapLevelResult_Ack { reward = reward, levelrecord = new LevelRecord { levelid = 4, score = 5 } });
        Assert.Equal(30, back.reward.exp);
        Assert.Equal(new[] { "a:11:2:3", "b:12:0:0" }, back.reward.droplist.ConvertAll(i => $"{i.id}:{i.itemid}:{i.type}:{i.stack}"));
        Assert.Equal((4, 5), (back.levelrecord.levelid, back.levelrecord.score));
    }

    [Fact]
    public void Unknown_ReturnCode_on_the_wire_is_rejected()
    {
        // field 1, varint 9: no Error member has the number 9.
        var stream = new MemoryStream(new byte[] { 0x08, 0x09 });
        Assert.Throws<ProtoBuf.ProtoException>(() => new ClientProtocolMapper().Deserialize(stream, null, typeof(ReturnCode)));
    }
}
