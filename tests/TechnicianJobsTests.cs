using System.Collections.ObjectModel;
using AutoMapper;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.WebApiBusiness;
using Models.DBModels;
using Models.DtoModels;
using Models.WebApiDto;
using Newtonsoft.Json.Linq;

namespace Tests;

/// <summary>The maps of MapperProfile.InitMapperConfig that the technician and member jobs convert with (AutoMapper 8
/// takes one configuration a process: it is reset after the class).</summary>
public sealed class StaffMaps : IDisposable
{
    public StaffMaps()
    {
        Maps.Use(cfg =>
        {
            cfg.CreateMap<sys_job, sys_jobDto>();
            cfg.CreateMap<t_shift, t_shiftDto>();
            cfg.CreateMap<t_bi_leavetype, t_bi_leavetypeDto>();
            cfg.CreateMap<sys_user, t_technician_infoDto>();
            cfg.CreateMap<t_vip_infoDto, t_vip_info>();
            cfg.CreateMap<t_vip_type, t_vip_typeDto>();
            cfg.CreateMap<t_bi_payway, t_bi_paywayDto>();
            cfg.CreateMap<t_project_info, t_project_infoDto>()
                .ForMember(dest => dest.Price, opt => opt.MapFrom(src => src.lprice))
                .ForMember(dest => dest.Min, opt => opt.MapFrom(src => src.lmin));
            // (the part of this map that the asserted fields read)
            cfg.CreateMap<RoomProjectDto, RoomDetailsDto>()
                .ForMember(dest => dest.Count, opt => opt.MapFrom(src => src.qty))
                .ForMember(dest => dest.Technician, opt => opt.MapFrom(src => src.tname))
                .ForMember(dest => dest.Name, opt => opt.MapFrom(src => src.projectname))
                .ForMember(dest => dest.ActualPrice, opt => opt.MapFrom(src => src.amt));
        });
    }

    public void Dispose() => Mapper.Reset();
}

/// <summary>The technician page, called as TechnicianManageUserControlViewModel and its dialogs call it.</summary>
[Collection(LocalDb.Name)]
public class TechnicianJobsTests : ApiJobTests, IClassFixture<StaffMaps>
{
    public TechnicianJobsTests(WebApiStubFixture stub) : base(stub) { }

    // The board's filters come from this store's shifts and technician jobs, each with its "all" entry first
    // (the board's list itself goes behind the wait window); a picked technician's current jobs (the filter goes as
    // JSON in "info") and recent sales (always status 2) read the server's paging and map the lines for the grid.
    [Fact]
    public void Board_FiltersFromTheDb_TechniciansLinesPaged()
    {
        Insert(new sys_job { sid = 1, spid = 1, jobid = "J1", name = "足疗", status = 1, tflag = 1 },
               new sys_job { sid = 1, spid = 1, jobid = "J2", name = "收银", status = 1, tflag = 0 },
               new sys_job { sid = 2, spid = 1, jobid = "J3", name = "SPA", status = 1, tflag = 1 });
        Insert(new t_shift { sid = 1, spid = 1, shiftid = "S1", name = "早班", status = 1 });
        var line = new { billid = "B1", projectname = "足浴", qty = 2, rprice = 98, amt = 196, discount = 100, tname = "小王" };
        Ok("/artificer/getArtificerInfo", new { userid = "U7", code = "007", detail = new { pageNum = 2, total = 11, pages = 3, pageSize = 5, list = new[] { line } } });
        Ok("/artificer/getArtificerSaleDetailList", new { pageNum = 1, total = 2, pages = 1, pageSize = 10, list = new[] { line, line } });
        var technicians = new TechnicianBusiness();
        var users = new ApiUserBusiness();

        var jobs = technicians.GetTechnicianType(true, "");
        var shifts = technicians.GetWorkList(true);
        var info = (UserInfoDto)users.GetArtificerInfo(new UserInfoDto { userid = "U7", pageindex = 1, pagesize = 5 }, 2, 5).Data;
        var sales = (UserInfoDto)users.GetArtificerSaleDetailList("U7", 1, 10, "BED1").Data;

        Assert.Equal(new[] { ("", "全部分类"), ("J1", "足疗") }, jobs.Select(j => (j.jobid, j.name)));
        Assert.Equal(new[] { "", "S1" }, shifts.Select(s => s.shiftid));
        Assert.Equal("U7", (string)JObject.Parse((string)Form("/artificer/getArtificerInfo")["info"])["userid"]);
        Assert.Equal((2, 11, 3, 5), (info.pageindex, info.total, info.pages, info.pagesize));
        var row = info.list.Single();
        Assert.Equal(("B1", "足浴", 2m, 196m, "小王"), (row.billid, row.Name, row.Count, row.ActualPrice, row.Technician));
        Assert.Equal("U7|1|10|BED1|2", Fields(Form("/artificer/getArtificerSaleDetailList"), "userid", "page", "pagesize", "bedid", "status"));
        Assert.Equal((2, 2), (sales.total, sales.list.Count));
    }

    // Replacing the technician of a line from the technician side prices it from the local project
    // (钟 = lprice, ctype 1) and sends the edit as a clock change (jobeditflag 1); the line comes back mapped.
    [Fact]
    public void ReplaceTechnician_SendsTheProjectPriceAndReturnsTheLine()
    {
        Insert(new t_project_info { sid = 1, spid = 1, projectid = "P1", name = "足浴", lprice = 128, xprice = 60 });
        Ok("/salebill/updateTid", new { billid = "B1", projectname = "足浴", qty = 2, rprice = 128, amt = 256, discount = 100, tid = "U2", tname = "李四" });
        var project = new ProjectBusiness().GetProjectByProjectId("P1");

        var result = new ApiUserBusiness().UpdateTid("B1", "U2", "李四", project.lprice, project.lprice * 2, 2, "1", "0002", 1, "", "");

        Assert.True(result.Success, result.Message);
        Assert.Equal("B1|U2|李四|128|256|2|1|0002|1", Fields(Form("/salebill/updateTid"), "billid", "tid", "tname", "prict", "amt", "qty", "ctype", "tcode", "jobeditflag"));
        var line = (RoomDetailsDto)result.Data;
        Assert.Equal(("U2", "李四", 2m), (line.tid, line.Technician, line.Count));
    }

    // The rotation dialog loads the checked job and shift (daily flag "0"; the initial ranking "1"),
    // and "confirm" sends the new order as userid/isort pairs in display order.
    [Fact]
    public void Rotation_LoadsTheQueue_AndSendsTheNewOrder()
    {
        Ok("/artificer/getArtificerChangeList", new[] { new { userid = "U1", code = "001", name = "甲", isort = 1 }, new { userid = "U2", code = "002", name = "乙", isort = 2 } });
        Ok("/artificer/changeSort", "ok");
        var users = new ApiUserBusiness();

        var queue = (ObservableCollection<ArtificerChangeDto>)users.GetArtificerChangeList("J1", "S1", "", "", "", "", "", "0").Data;
        queue.Move(1, 0);
        var sent = users.ChangeSort(queue.Select((t, i) => new { userid = t.userid, isort = i + 1 }).ToList<object>());

        Assert.Equal("J1|S1||||0", Fields(Form("/artificer/getArtificerChangeList"), "jobid", "shiftid", "tlid", "sex", "ctype", "daycsflag"));
        Assert.True(sent.Success, sent.Message);
        Assert.Equal("[{\"userid\":\"U2\",\"isort\":1},{\"userid\":\"U1\",\"isort\":2}]", (string)Form("/artificer/changeSort")["detaillist"]);
    }

    // Marking a technician sets user status 3, unmarking sets 0; a refusal brings the server's message.
    [Fact]
    public void MarkAndUnmark_SendTheStatus_RefusalKeepsTheMessage()
    {
        Ok("/sysuser/updateUserStatus", null);
        Assert.True(new ApiUserBusiness().UpdateUserStatus("U7", "3").Success);
        Assert.Equal("U7|3", Fields(Form("/sysuser/updateUserStatus"), "userid", "status"));

        Refuse("/sysuser/updateUserStatus", "技师上钟中");
        var refused = new ApiUserBusiness().UpdateUserStatus("U7", "0");
        Assert.Equal((false, "技师上钟中"), (refused.Success, refused.Message));
    }

    // Punch-in (also of a booked technician not yet at work): one punch records the user, this
    // machine's time, place "公司" and the technician's service name.
    [Fact]
    public void PunchIn_SendsTheUserAndTheLocalTime()
    {
        Ok("/place/punchin", null);
        var before = DateTime.Now.AddSeconds(-1);

        Assert.True(new ApiUserBusiness().Userpunchin("U7", "足疗师").Success);

        var form = Form("/place/punchin");
        Assert.Equal("U7|公司|足疗师", Fields(form, "userid", "adr", "clockname"));
        var time = DateTime.ParseExact((string)form["clockintime"], "yyyy-MM-dd HH:mm:ss", null);
        Assert.InRange(time, before, DateTime.Now);
    }

    // A leave request takes the leave type from the store's list and the name and branch of the local
    // user; a cancel sends the bill, the user, the reason and status 0.
    [Fact]
    public void Leave_AskAndCancel()
    {
        Insert(new t_bi_leavetype { sid = 1, spid = 1, leavetypeid = "L1", name = "事假", status = 1 },
               new t_bi_leavetype { sid = 1, spid = 1, leavetypeid = "L0", name = "停用", status = 0 });
        Insert(new sys_user { sid = 1, spid = 1, userid = "U7", code = "007", name = "小王", branchname = "足疗部", status = 1, tflag = 1 });
        Ok("/leave/insert", null);
        Ok("/leave/updatestatus", null);
        var type = new TechnicianBusiness().GetLeaveTypeList().Single();
        var users = new ApiUserBusiness();

        var asked = users.userLeaveInsert(new UserAskLeaveDto { userid = "U7", leavetypeid = type.leavetypeid, leavetypename = type.name, starttime = new DateTime(2025, 3, 1, 14, 30, 0), endtime = new DateTime(2025, 3, 2, 14, 30, 0), hours = 24, remark = "家事" });
        var cancelled = users.CanceluserLeaveInsert(new UserAskLeaveDto { billid = "LV1", userid = "U7", remark = "提前回来" });

        Assert.True(asked.Success && cancelled.Success);
        Assert.Equal("U7|L1|事假|2025-03-01 14:30:00|2025-03-02 14:30:00|24|家事|小王|足疗部",
            Fields(Form("/leave/insert"), "userid", "leavetypeid", "leavetypename", "starttime", "endtime", "hours", "remark", "name", "branchname"));
        Assert.Equal("LV1|U7|提前回来|0", Fields(Form("/leave/updatestatus"), "billid", "userid", "cencelremark", "status"));
    }

    // The leave list sends the period and leaves a blank leave type out; an answer without rows is an
    // empty list (the dialog iterates it).
    [Theory]
    [InlineData("", false, 0)]
    [InlineData("L1", true, 2)]
    public void LeaveList_PeriodAndOptionalType(string leavetype, bool typeSent, int rows)
    {
        Ok("/leave/getList", rows == 0 ? (object)new { } : new { list = new[] { new { billid = "LV1", userid = "U7" }, new { billid = "LV2", userid = "U8" } } });

        var result = new ApiUserBusiness().LeaveUsergetList("007", new DateTime(2025, 3, 1), new DateTime(2025, 3, 1, 23, 59, 59), leavetype, "");

        Assert.True(result.Success, result.Message);
        Assert.Equal(rows, ((List<UserAskLeaveDto>)result.Data).Count);
        var form = Form("/leave/getList");
        Assert.Equal("007|2025-03-01 00:00:00|2025-03-01 23:59:59", Fields(form, "cond", "starttime", "endtime"));
        Assert.Equal(typeSent, form["leavetype"] != null);
    }

    // The batch dialog lists the job's technicians, then sends the ticked ones as one JSON list with the
    // status (mark) or the clock flag (punch).
    [Fact]
    public void Batch_SendsTheTickedTechniciansAsOneList()
    {
        Ok("/artificer/getArtificerListBat", new[] { new { userid = "U1", code = "001" }, new { userid = "U2", code = "002" } });
        Ok("/sysuser/batchupdateUserStatus", null);
        Ok("/sysuser/batchPunch", null);
        var users = new ApiUserBusiness();

        var listed = (ObservableCollection<ArtificerChangeDto>)users.GetArtificerListBat("J1", "S1", "").Data;
        var ids = listed.Select(t => t.userid).ToList();

        Assert.True(users.UserBatchstatus(ids, "3").Success);
        Assert.True(users.UserBatchPunchIn(ids, "1").Success);
        Assert.Equal("J1|S1", Fields(Form("/artificer/getArtificerListBat"), "jobid", "shiftid"));
        Assert.Equal("[\"U1\",\"U2\"]|3", Fields(Form("/sysuser/batchupdateUserStatus"), "tlist", "status"));
        Assert.Equal("[\"U1\",\"U2\"]|1", Fields(Form("/sysuser/batchPunch"), "tlist", "clockflag"));
    }

    // Clearing a stuck technician sends only the user to the bill-error endpoint.
    [Fact]
    public void ClearState_SendsTheUser()
    {
        Ok("/sale/clearErrBill", null);

        Assert.True(new ApiUserBusiness().ClearStateTechnician("U7").Success);

        Assert.Equal("U7", (string)Form("/sale/clearErrBill")["userid"]);
    }

    // Rotation (room page, returning a line): the technician is set free and the count of that service type
    // goes back by one, never below zero.
    [Theory]
    [InlineData(1, 2, 1)]
    [InlineData(1, 0, 0)]
    [InlineData(3, 1, 0)]
    public void Rotation_CancelledDispatch_TakesBackOneCount_NotBelowZero(int serviceType, int before, int after)
    {
        Insert(new sys_user { sid = 1, spid = 1, userid = "U7", code = "007", status = 1, tflag = 1, tstatus = 1 });
        Insert(new t_sort_technician { sid = 1, spid = 1, tid = "U7", iTodayLzNums = before, iTodayDzNums = before },
               new t_sort_technician { sid = 1, spid = 1, tid = "U8", iTodayLzNums = 5, iTodayDzNums = 5 });
        var technicians = new TechnicianBusiness();

        technicians.TechnicianChangeState("U7", 0);
        technicians.TechnicianCancelPaiGong(1, 1, "U7", serviceType);

        string column = serviceType == 1 ? "iTodayLzNums" : "iTodayDzNums";
        Assert.Equal(after, Db.ExecuteScalar<int>($"select {column} from t_sort_technician where tid = 'U7'"));
        Assert.Equal(5, Db.ExecuteScalar<int>($"select {column} from t_sort_technician where tid = 'U8'"));
        Assert.Single(technicians.GetTechnicianList());
    }

    // Rotation pick with nobody named (service type 1): of today's free, clocked-in staff the one with the fewest
    // rotation picks is chosen, and that count goes up by one.
    [Fact]
    public void Rotation_AutomaticPick_TakesTheFewestPicks_AndCountsIt()
    {
        Insert(new sys_user { sid = 1, spid = 1, userid = "U7", code = "007", status = 1, tflag = 1, tstatus = 0, clockflag = 1 },
               new sys_user { sid = 1, spid = 1, userid = "U8", code = "008", status = 1, tflag = 1, tstatus = 0, clockflag = 1 });
        Insert(new t_user_scheduling { sid = 1, spid = 1, usid = "S7", userid = "U7", shiftid = "S1", status = 1, datetime = DateTime.Today },
               new t_user_scheduling { sid = 1, spid = 1, usid = "S8", userid = "U8", shiftid = "S1", status = 1, datetime = DateTime.Today });
        Insert(new t_sort_technician { sid = 1, spid = 1, tid = "U7", Sort = 1, iTodayLzNums = 2 },
               new t_sort_technician { sid = 1, spid = 1, tid = "U8", Sort = 5, iTodayLzNums = 1 });

        var picked = new TechnicianBusiness().TechnicianPaiGong("-1", "-1", -1, "-1", 1);

        Assert.Equal("U8", Assert.Single(picked).tid);
        Assert.Equal(2, Db.ExecuteScalar<int>("select iTodayLzNums from t_sort_technician where tid = 'U8'"));
    }

    // Every technician call: a refused call carries the server's message, and an empty answer (as when the
    // server can't be reached) is a failure, not an exception.
    [Theory]
    [InlineData("/artificer/getArtificerChangeList")]
    [InlineData("/leave/insert")]
    [InlineData("/sysuser/batchPunch")]
    public void TechnicianCalls_RefusedOrUnanswered_FailWithTheMessage(string path)
    {
        var users = new ApiUserBusiness();
        Func<Models.ClientModels.BusinessResult> call = path switch
        {
            "/artificer/getArtificerChangeList" => () => users.GetArtificerChangeList("J1", "", ""),
            "/leave/insert" => () => users.userLeaveInsert(new UserAskLeaveDto { userid = "U7" }),
            _ => () => users.UserBatchPunchIn(new List<string> { "U7" }, "0"),
        };
        Refuse(path, "无权限");

        var refused = call();
        stub.Reply(path, "\"\"");
        var unanswered = call();

        Assert.Equal((false, "无权限"), (refused.Success, refused.Message));
        Assert.False(unanswered.Success);
    }
}
