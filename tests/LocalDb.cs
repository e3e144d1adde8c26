using System.Globalization;
using ComBusinessLayer.BaseBusiness;
using Models.ClientModels;
using Models.DBModels;
using Models.DtoModels;
using SeviceLayer;

namespace Tests;

/// <summary>The tests that touch the static DbHelper and CommBusiness run one at a time.</summary>
[CollectionDefinition(LocalDb.Name, DisableParallelization = true)]
public class LocalDbCollection { }

/// <summary>
/// A fresh temp SQLite file with the program's schema (DBModelHelper.CheckModelUpdate), and the session of
/// store 1 (spid 1), user U1 (no rights granted), as after a login; the culture, and the test's user of the dialogs
/// (System.Windows.Window.User), are put back after the test.
/// </summary>
public abstract class LocalDb : IDisposable
{
    public const string Name = "LocalDb";
    private readonly List<string> files = new();
    private readonly CultureInfo culture = CultureInfo.CurrentCulture;
    private readonly int windowsBefore = WindowsShown();

    protected LocalDb()
    {
        UseNewFile();
        new DBModelHelper().CheckModelUpdate();
        CommBusiness.SID = 1;
        CommBusiness.SPID = 1;
        CommBusiness.MachNo = null;
        CommBusiness.stoken = "";
        CommBusiness.LastLoginStoreId = null;
        CommBusiness.LastLoginParentStoreId = null;
        CommBusiness.LastRequestTime = null;
        CommBusiness.roleinfos = null;
        CommBusiness.OperationMode = null;
        CommBusiness.systemParam = new SystemParam
        {
            IsOnline = false,
            StoreInfo = new sys_store { id = 1, spid = 1, code = "S01", account = "acct01", validtime = DateTime.Now.AddDays(30) },
            SysUserModel = new sys_user { sid = 1, spid = 1, userid = "U1", code = "0001", name = "张三", pwd = "123456", status = 1 },
        };
    }

    /// <summary>Points the program at a new empty database file.</summary>
    protected string UseNewFile()
    {
        string file = Path.Combine(Path.GetTempPath(), "pos_test_" + Guid.NewGuid().ToString("N") + ".db");
        files.Add(file);
        DbHelper.connectionString = "Data Source=" + file;
        DbHelper.SetDbContextNull();
        return file;
    }

    protected static DbContext Db => DbHelper.DbContext;

    protected static void Insert<T>(params T[] rows) => Db.From<T>().Insert(rows.ToList());

    /// <summary>The logged-in user holds these rights (the login's rolemap: menu code "0" + the permission's value).</summary>
    protected static void Grant(params EnumPermission[] rights) => CommBusiness.roleinfos = rights.ToDictionary(p => "0" + (int)p, p => "");

    /// <summary>The user answering a question box Yes.</summary>
    protected static bool AnswerYes(System.Windows.Window w)
    {
        dynamic d = w;
        d.Result = (dynamic)Enum.Parse(d.Result.GetType(), "Yes");
        return true;
    }

    protected static int WindowsShown()
    {
        lock (System.Windows.Window.Shown)
            return System.Windows.Window.Shown.Count;
    }

    /// <summary>The texts of the message boxes (CMessageBoxWindow) shown after the first `from` windows.</summary>
    protected static List<string> MessageBoxTexts(int from)
    {
        lock (System.Windows.Window.Shown)
            return System.Windows.Window.Shown.Skip(from).Where(w => w.GetType().Name == "CMessageBoxWindow").Select(w => (string)((dynamic)w).MessageBoxText).ToList();
    }

    /// <summary>Whether a message box of this test said text.</summary>
    protected bool Said(string text) => MessageBoxTexts(windowsBefore).Contains(text);

    public void Dispose()
    {
        System.Windows.Window.User = null;
        CultureInfo.CurrentCulture = culture;
        DbHelper.SetDbContextNull();
        foreach (var file in files)
            File.Delete(file);
    }
}

/// <summary>AutoMapper 8 takes one configuration a process: a test sets the maps its job converts with, as VelmeVel's
/// MapperProfile.InitMapperConfig makes them.</summary>
public static class Maps
{
    public static void Use(Action<AutoMapper.IMapperConfigurationExpression> maps)
    {
        AutoMapper.Mapper.Reset();
        AutoMapper.Mapper.Initialize(cfg =>
        {
            // AutoMapper 8 on .NET 10 trips over the generic-math Enumerable methods net48 lacks (MaxInteger<T>...)
            // when a map reads a list: they are left out of its source extension methods, as on net48.
            var methods = (List<System.Reflection.MethodInfo>)typeof(AutoMapper.Profile)
                .GetField("_sourceExtensionMethods", System.Reflection.BindingFlags.NonPublic | System.Reflection.BindingFlags.Instance).GetValue(cfg);
            methods.RemoveAll(m => m.GetGenericArguments().Any(a => a.GetGenericParameterConstraints().Length > 0));
            maps(cfg);
        });
    }
}
