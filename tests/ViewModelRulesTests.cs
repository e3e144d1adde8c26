using System.Collections.ObjectModel;
using ComBusinessLayer.BaseBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using Newtonsoft.Json.Linq;
using VelmeVel.ViewModel.DataQueryFolder;
using VelmeVel.ViewModel.OnlineDataQueryFolder;
using VelmeVel.ViewModel.PayFolder;
using VelmeVel.ViewModel.TechnicianManageFolder;
using VelmeVel.ViewModelHelper;

namespace Tests;

/// <summary>Rules that live only in the program's view models, run through the view model as its view calls it
/// (WPF types the view models name load from the test-only shims; no window is shown).</summary>
[Collection(LocalDb.Name)]
public class ViewModelRulesTests : StubTests, IClassFixture<TimesCardMaps>
{
    public ViewModelRulesTests(WebApiStubFixture stub) : base(stub) => UseStubGateways();

    /// <summary>The pay window of room R1 with a project line (3 × 38) and a product line (1 × 10).
    /// Picking a discount package in the combo box reprices the lines (D85: project 85 %, product 50 %; DSP: special
    /// prices 30 and 8; "0": none), AmountHandle rounds the whole bill (0 to the yuan, 2 down), and a deposit the back
    /// office writes off for the room lowers what is still to pay.</summary>
    [Theory]
    [InlineData("0", null, 0, 124.00, 0.00, 0.00, 124.00)]
    [InlineData("D85", null, 0, 101.90, 22.10, 0.00, 101.90)]
    [InlineData("DSP", null, 0, 98.00, 26.00, 0.00, 98.00)]
    [InlineData("D85", "0", 0, 101.90, 22.10, -0.10, 102.00)]
    [InlineData("D85", "2", 0, 101.90, 22.10, 0.90, 101.00)]
    [InlineData("D85", null, 50, 101.90, 22.10, 0.00, 51.90)]
    public void PayWindow_BillAmountsAfterDiscountRoundingAndDeposit(string billid, string amountHandleType, double deposit,
        double actual, double discount, double maLing, double receivable)
    {
        CommBusiness.systemParam.AmountHandle = amountHandleType == null ? "0" : "1";
        CommBusiness.systemParam.AmountHandleType = amountHandleType;
        if (deposit > 0)
            stub.Reply("/saledeposit/writeoffDeposit", "{\"retcode\":0,\"data\":[{\"payamt\":" + deposit + "}]}");
        Insert(new t_bi_payway { spid = 1, sid = 1, payid = "01", code = "01", name = "现金", status = 1, rate = 1 });
        Insert(new t_discount_master { spid = 1, sid = 1, billid = "D85", name = "85折", dtype = 0, status = 1, jsfdiscount = 100 },
               new t_discount_master { spid = 1, sid = 1, billid = "DSP", name = "特价", dtype = 1, status = 1, jsfdiscount = 100 });
        Insert(new t_discount_detail_project { spid = 1, sid = 1, mbillid = "D85", projectid = "P1", discount = 85 },
               new t_discount_detail_project { spid = 1, sid = 1, mbillid = "DSP", projectid = "P1", lprice = 30 });
        Insert(new t_discount_detail_product { spid = 1, sid = 1, mbillid = "D85", productid = "G1", discount = 50 },
               new t_discount_detail_product { spid = 1, sid = 1, mbillid = "DSP", productid = "G1", price = 8 });
        var room = new t_room_infoDto { roomid = "R1", RoomDetailsList = new ObservableCollection<RoomDetailsDto>
        {
            new RoomDetailsDto { projectId = "P1", ctype = "0", Count = 3, SellPrice = 38, Price = 38, OriginalPrice = 114, ActualPrice = 114, IsSelected = true },
            new RoomDetailsDto { productId = "G1", dscflag = 1, Count = 1, SellPrice = 10, Price = 10, OriginalPrice = 10, ActualPrice = 10, IsSelected = true },
        } };

        var vm = new PayViewModel(null, room, null, false);   // PayView(vipinfo, roomInfo, action, HandCardIsChecked, isAggregate)
        vm.SelectDiscountBillid = billid;                      // the discount package combo box

        Assert.Equal((decimal)actual, vm.ActualPrice);
        Assert.Equal((decimal)discount, vm.DiscountAmount);
        Assert.Equal((decimal)maLing, vm.MaLingAmount);
        Assert.Equal((decimal)receivable, vm.ReceivableAmount);
        var writeoff = JArray.Parse(stub.Requests()).Last(r => (string)r["path"] == "/saledeposit/writeoffDeposit");
        Assert.Equal("R1", (string)writeoff["form"]["roomhandcardid"]);
        Assert.Equal((decimal)receivable + (decimal)deposit, decimal.Parse((string)writeoff["form"]["writeamt"]));
    }

    // Buttons pressed with nothing to act on: order return and pay, online order return and the daily print before a
    // statement was loaded do nothing, clearing a technician's state warns, as their sibling commands do; a bill
    // opened with a reply that holds no room bill leaves the bill panel as it is.
    [Fact]
    public void NothingToActOn_NothingDoneOrWarned()
    {
        Grant(EnumPermission.订单退货);
        var orders = (OrderListUserControlViewModel)Activator.CreateInstance(typeof(OrderListUserControlViewModel), new object[] { null });
        // the technician page without its constructor, which sizes its cards from the screen (Windows Forms)
        var technicians = (TechnicianManageUserControlViewModel)System.Runtime.CompilerServices.RuntimeHelpers.GetUninitializedObject(typeof(TechnicianManageUserControlViewModel));
        int shown = WindowsShown();

        orders.OrderReturnCommand.Execute(null);
        orders.PayOrderCommand.Execute(null);
        orders.DailyStatementPrintCommand.Execute(null);
        new OnlineDataListOrderUserControlViewModel().OrderReturnCommand.Execute(null);
        technicians.ClearStateCommand.Execute(null);
        RoomOperationHelper.SetDataSource(null, "", new BusinessResult { Success = true });

        Assert.StartsWith("您还未选择要清除异常的", Assert.Single(MessageBoxTexts(shown)));
        Assert.Equal(shown + 1, WindowsShown());
        Assert.Empty(Requests("/sale/clearErrBill"));
    }
}
