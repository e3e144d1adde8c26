using System.Reflection;
using AutoMapper;
using ComBusinessLayer.BaseBusiness;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using VelmeVel.Update;

namespace Tests;

/// <summary>Remote orders from the app, pushed to the room page and kept in the local DB.
/// The page navigation (MainViewModel.MenuCommand loading a page into the Frame) is not tested: MainViewModel builds RoomAndTechnicianView,
/// whose constructor builds RoomListUserControlViewModel (BarCodeHook.Start: a Win32 keyboard hook, kernel32) and sets
/// the DataContext of its XAML-named elements (techician, techicianright), which stay null when no XAML is loaded.</summary>
[Collection(LocalDb.Name)]
public class RemoteOrderAndMenuJobsTests : LocalDb, IDisposable
{
    public RemoteOrderAndMenuJobsTests()
    {
        Maps.Use(cfg =>
        {
            // the map of VelmeVel's MapperProfile.InitMapperConfig that the read-back converts with
            cfg.CreateMap<t_room_order_service, t_room_order_serviceDto>();
        });
    }

    // The app orders 2 × "加水" for room R1 (push 677). ReceiveMethod parses the push and hands it to the room page's
    // hook; the page's AddServiceMethods stores it with ServiceBusiness.InsertRoomOrderService (the page itself can't be
    // built here: its constructor starts BarCodeHook, a Win32 keyboard hook). ServiceBusiness.GetRoomOrderServices, with
    // the message centre's default filter (today, undelivered), reads it back as an app order of this store (no screen
    // calls it yet: the message centre lists the orders from the cloud API).
    [Fact]
    public void ServiceOrderedFromTheApp_IsStoredAsAnUndeliveredAppOrder()
    {
        string now = DateTime.Now.ToString("yyyy-MM-dd HH:mm:ss");
        MsgBusiness.AddServiceAction = d => new ServiceBusiness().InsertRoomOrderService(d);   // what AddServiceMethods stores
        var push = JObject.Parse("{\"retcode\":\"677\",\"responsetime\":\"" + now + "\",\"data\":{\"billid\":\"B1\",\"roomid\":\"R1\","
            + "\"servicelist\":[{\"serviceid\":\"SV1\",\"content\":\"加水\",\"qty\":2,\"roomname\":\"101\",\"status\":1,"
            + "\"onlyid\":\"O1\",\"createid\":\"A9\",\"createname\":\"小程序\",\"createtime\":\"" + now + "\"}]}}");

        ReceiveMethod.ReceiveData(1, push);

        var orders = new ServiceBusiness().GetRoomOrderServices(new queryConditionDto
            { startTime = DateTime.Today, endTime = DateTime.Today.AddDays(1).AddSeconds(-1), type = 0 });
        var order = Assert.Single(orders);
        Assert.Equal(("R1", "101", "SV1", "加水", 2m, "O1"), (order.roomid, order.roomname, order.serviceid, order.servicename, order.qty, order.onlyid));
        var row = Db.From<t_room_order_service>().Select().Single();
        Assert.Equal((1, 1, 0, 1), (row.sid, row.spid, row.servicestatus, row.callbyappflag));
    }

    public new void Dispose()
    {
        foreach (var hook in typeof(MsgBusiness).GetProperties(BindingFlags.Public | BindingFlags.Static))
            hook.SetValue(null, null);
        Mapper.Reset();
        base.Dispose();
    }
}
