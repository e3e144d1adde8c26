using System.Collections.ObjectModel;
using ComBusinessLayer.BaseBusiness;
using Models.DBModels;
using Models.DtoModels;

namespace Tests;

/// <summary>Points as cash (MemberCreditPointsView): what a member's points buy off the bill's lines.</summary>
[Collection(LocalDb.Name)]
public class MemberPointsTests : LocalDb
{
    private static (bool ok, string msg, decimal points, decimal amount) Redeem(decimal nowpoint, params RoomDetailsDto[] lines)
    {
        var result = new MemberBusiness().GetMemberPointAmt(new t_vip_infoDto { nowpoint = nowpoint },
            new t_vip_typeDto { usepoints = 100, usepointtomoney = 1 }, new ObservableCollection<RoomDetailsDto>(lines));
        var data = (object[])result.ArrayData;
        return (result.Success, result.Message, (decimal)data[0], (decimal)data[1]);
    }

    // 100 points a yuan on a 25.00 line of product type 01; the type's limit rule decides how much of the line points may pay.
    [Theory]
    [InlineData(0, 0, 0, 10000, 2500, 25.00)]   // limit 0: the whole line
    [InlineData(0, 0, 0, 1200, 1200, 12.00)]    // the points run out: the rest buys money at the line's ratio
    [InlineData(1, 20, 10, 10000, 1000, 10.00)] // limit 1: a money cap per line once the type total reaches 20
    [InlineData(2, 0, 40, 10000, 1000, 10.00)]  // limit 2: 40 percent of the line
    public void PointsAsCash_FollowTheTypesLimitRule(int limittype, double limitamt, double limitset, double nowpoint, double points, double amount)
    {
        Insert(new t_bi_type { typeid = "01", spid = 1, level = "1", status = 1, usepointflag = 1, usepoints = 100, usepointtomoney = 1,
            usepointlimittype = limittype, usepointlimitamt = (decimal)limitamt, usepointlimitset = (decimal)limitset });

        var r = Redeem((decimal)nowpoint, new RoomDetailsDto { type = 1, producttypeid = "01", ActualPrice = 25 });

        Assert.True(r.ok);
        Assert.Equal((decimal)points, r.points);
        Assert.Equal((decimal)amount, r.amount);
    }

    // Gift lines and types that don't take points buy nothing, and the checkout is told so.
    [Fact]
    public void NoLineTakesPoints_IsRefused()
    {
        Insert(new t_bi_type { typeid = "01", spid = 1, level = "1", status = 1, usepointflag = 1, usepoints = 100, usepointtomoney = 1 },
               new t_bi_type { typeid = "02", spid = 1, level = "1", status = 1, usepointflag = 0 });

        var r = Redeem(10000, new RoomDetailsDto { type = 1, producttypeid = "01", ActualPrice = 25, presentflag = 2 },
                              new RoomDetailsDto { type = 1, producttypeid = "02", ActualPrice = 30 });

        Assert.False(r.ok);
        Assert.Equal("当前订单无参与积分抵现的商品", r.msg);
        Assert.Equal(0, r.amount);
    }
}
