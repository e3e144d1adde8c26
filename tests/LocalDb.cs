using ComBusinessLayer.BaseBusiness;
using Models.ClientModels;
using Models.DBModels;
using SeviceLayer;

namespace Tests;

/// <summary>The tests that touch the static DbHelper and CommBusiness run one at a time.</summary>
[CollectionDefinition(LocalDb.Name, DisableParallelization = true)]
public class LocalDbCollection { }

/// <summary>
/// A fresh temp SQLite file with the program's schema (DBModelHelper.CheckModelUpdate), and the session of
/// store 1 (spid 1), user U1, as after a login.
/// </summary>
public abstract class LocalDb : IDisposable
{
    public const string Name = "LocalDb";
    private readonly List<string> files = new();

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

    public void Dispose()
    {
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
