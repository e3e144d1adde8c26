/*
 * Brings database tables in line with the classes in the Models.DBModels namespace of Models.dll,
 * reading their properties by reflection. CheckModelUpdate first makes sure the
 * t_tableupdate_state table exists and loads its rows. For each model class it then either creates
 * a missing table or, when the class carries a LastUpdateDateTimeAttribute dated later than the
 * recorded LastUpdateDateTime, adds missing columns or changes column types. SQL is built from
 * property names and ConvetDbType, with separate type maps for MsSql and Sqlite chosen from
 * DbHelper.DbContext.DbContextType. Each successful schema change writes the attribute date back
 * to the state table, so it is not applied again on the next start.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Models.DBModels;
using SeviceLayer;
using System.Reflection;
using System.Data.SQLite;
using Models.Attributes;
using Table.Model;
using Models;
using System.ComponentModel.DataAnnotations;
using System.ComponentModel;
using System.IO;
using Dapper;

namespace ComBusinessLayer.BaseBusiness
{
    /// <summary>
    /// 创建的数据模型
    /// </summary>
    public class DBModelHelper
    {
        /// <summary>
        /// 检查数据库更新
        /// </summary>
        public void CheckModelUpdate()
        {
            // Any exception, including failing to load Models.dll or to parse an attribute date,
            // is caught once for the whole loop, so the classes after the failing one are not
            // processed.
            try
            {
                var assembly = Assembly.LoadFrom("Models.dll");
                Type[] types = assembly.GetTypes();
                // The state class lives in the Table.Model namespace, so the loop below, which
                // only takes Models.DBModels types, never handles it a second time.
                var stateType = Assembly.LoadFrom("Models.dll").GetType("Table.Model.t_tableupdate_state");

                // U_Table stays null when the state table has just been created, so on that run
                // existing tables are never compared or altered; only missing tables are created.
                List<t_tableupdate_state> U_Table = null;
                if (!IsExistsTable(stateType.Name))
                {
                    var pArray = stateType.GetProperties();
                    // CreateTable also inserts a state row for t_tableupdate_state itself.
                    CreateTable(stateType.Name, pArray);

                }
                else
                {
                    // All state rows are loaded once, and the loop matches them by TableName in
                    // memory.
                    U_Table = DbHelper.DbContext.From<t_tableupdate_state>(null).Select(null).ToList();
                }
                for (int i = 0; i < types.Length; i++)
                {
                    // Only the exact namespace matches; types in sub-namespaces are skipped.
                    if (types[i].Namespace == "Models.DBModels")
                    {
                        if (!IsExistsTable(types[i].Name))//如果当前数据库不存在这张表，那么就创建它。
                        {
                            var pArray = types[i].GetProperties();
                            CreateTable(types[i].Name, pArray);
                        }
                        else
                        {
                            if (U_Table != null)
                            {
                                // If several state rows carry the same table name, the last one
                                // returned decides.
                                var tableinfo = U_Table.LastOrDefault(j => j.TableName == types[i].Name);
                                //如果类有LastUpdateDateTimeAttribute 且这表已经存在
                                if (tableinfo != null && types[i].GetCustomAttributes(typeof(global::Model.Attributes.LastUpdateDateTimeAttribute), true).FirstOrDefault() != null)
                                {
                                    // The attribute holds its date as a string parsed with
                                    // DateTime.Parse under the current culture; the table is
                                    // upgraded only when that date is strictly later than the
                                    // stored LastUpdateDateTime.
                                    var dateTime = DateTime.Parse((types[i].GetCustomAttributes(typeof(global::Model.Attributes.LastUpdateDateTimeAttribute), true).FirstOrDefault() as global::Model.Attributes.LastUpdateDateTimeAttribute).DateTime);

                                    //最后更新日期小于记录日期
                                    if (dateTime > tableinfo.LastUpdateDateTime)
                                    {
                                        //升级系统表 
                                        if (tableinfo.TableName == "t_bi_parameter")
                                        {
                                            // t_bi_parameter is rebuilt by UpdateDB with its
                                            // composite key, and the column comparison below still
                                            // runs for it afterwards.
                                            var ppArray = types[i].GetProperties();
                                            UpdateDB(types[i].Name, ppArray, dateTime);
                                        }
                                        //比较列名
                                        var fProptyInfos = types[i].GetProperties();
                                        var finfos = GetTableColumnLists(types[i].Name);

                                        //对比列数
                                        if (fProptyInfos.Count() >= finfos.Count())
                                        {
                                            // Columns are added only when the class has more
                                            // properties than the table has columns; with fewer
                                            // properties nothing is done, so columns dropped from
                                            // a class stay in the table.
                                            if (fProptyInfos.Count() > finfos.Count())
                                            {

                                                //添加字段
                                                List<PropertyInfo> addField = new List<PropertyInfo>();
                                                var pro = fProptyInfos;
                                                foreach (var item in pro)
                                                {
                                                    // A property counts as new when no column has
                                                    // exactly the same name; for example, properties id,
                                                    // name and price against columns id and name give
                                                    // addField = [price].
                                                    if (finfos.Any(j => j.name == item.Name) == false)
                                                    {
                                                        addField.Add(item);
                                                    }
                                                }
                                                if (addField != null && addField.Count != 0)
                                                {
                                                    foreach (var model in addField)
                                                    {
                                                        // FieldExist reports true only when selecting the
                                                        // column returns a non-null first value, and the
                                                        // ALTER is issued only when it reports false.
                                                        if (FieldExist(types[i].Name, model.Name) == false)
                                                        {
                                                            // The type starts with a space, for example " int"
                                                            // for an Int32 property on MsSql.
                                                            string type = ConvetDbType(model);
                                                            string defaultValue = string.Empty;
                                                            var defaults = model.GetCustomAttributes(typeof(DefaultValueAttribute), true).FirstOrDefault() as DefaultValueAttribute;
                                                            if (defaults != null)
                                                            {
                                                                // The value is wrapped in quotes, as in
                                                                // GetCreateTableSQL. For example, DefaultValue(0)
                                                                // gives "default  '0'".
                                                                defaultValue = "default  '" + defaults.Value?.ToString() + "'";
                                                            }
                                                            // Each successful addition also stamps this table's
                                                            // state row with dateTime.
                                                            AddColumn(types[i].Name, model.Name, type, defaultValue, dateTime);

                                                        }
                                                    }
                                                }
                                            }
                                            else if (fProptyInfos.Count() == finfos.Count())
                                            {
                                                //修改字段
                                                foreach (var model in fProptyInfos)
                                                {

                                                    // With equal counts, each property is checked
                                                    // against the live columns; on MsSql a column
                                                    // matches only when its name and its typelength both
                                                    // equal the property name and the trimmed
                                                    // ConvetDbType result.
                                                    if (DbHelper.DbContext.DbContextType == DbContextType.MsSql)
                                                    {
                                                        var findcol = finfos.FirstOrDefault(j => j.name == model.Name && j.typelength == ConvetDbType(model).Trim());
                                                        if (findcol == null)
                                                        {
                                                            string type = ConvetDbType(model);
                                                            // UpdateColumn issues one ALTER COLUMN per
                                                            // mismatched property and stamps the date after each
                                                            // success.
                                                            UpdateColumn(types[i].Name, model.Name, type, dateTime);
                                                        }
                                                    }
                                                    else if (DbHelper.DbContext.DbContextType == DbContextType.Sqlite)
                                                    {

                                                        // SQLite cannot change a column type in place, so a
                                                        // missing name or a differing declared type rebuilds
                                                        // the whole table from the current class.
                                                        var findcol = finfos.FirstOrDefault(j => j.name == model.Name);
                                                        var fieldtype = ConvetDbType(model).Trim();
                                                        // For example, a string with MaxLength(100) gives
                                                        // "VARCHAR (100)", which differs from a column
                                                        // declared "VARCHAR (50)" and triggers a rebuild.
                                                        var dbtype = findcol?.type.Trim();
                                                        if (findcol == null || fieldtype != dbtype)
                                                        {
                                                            var pyinfo = types[i].GetProperties();
                                                            string createtablesql = GetCreateTableSQL(types[i].Name, pyinfo);
                                                            // Each mismatched property in this loop calls the
                                                            // rebuild, using the column list read before the
                                                            // loop; no index SQL is passed.
                                                            AlterColumnByTable(types[i].Name, createtablesql, "", dateTime);

                                                        }
                                                    }
                                                }

                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
            catch (Exception ex)
            {
                // Only the message is logged; the caller gets no sign that the check failed.
                Log4NetService.NotesToFile("初始化数据库失败" + ex.Message);
            }
        }

        /// <summary>
        /// 创建表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="pArray"></param>
        private void CreateTable(string tableName, PropertyInfo[] pArray)
        {

            //生成创建数据表的sql命令  
            string createTable = GetCreateTableSQL(tableName, pArray);

            // Runs outside any transaction, so the table remains even if the state insert fails.
            DbHelper.DbContext.Execute(createTable);

            // The fixed creation and update date means any LastUpdateDateTimeAttribute dated later
            // than it makes the table eligible for comparison on a later run.
            var model = new t_tableupdate_state()
            {
                CreateDateTime = DateTime.Parse("2022-01-01 00:00:00"),
                LastUpdateDateTime = DateTime.Parse("2022-01-01 00:00:00"),
                TableName = tableName
            };
            DbHelper.DbContext.From<t_tableupdate_state>().Insert(model);
        }

        /// <summary>
        /// 插入数据表
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="pArray"></param>
        /// <returns></returns>
        private string GetCreateTableSQL(string tableName, PropertyInfo[] pArray)
        {
            StringBuilder builder = new StringBuilder();
            string sql = string.Empty;
            // Both branches use the same template; the column text differs only through
            // ConvetDbType.
            if (DbHelper.DbContext.DbContextType == DbContextType.MsSql)
            {
                sql = "CREATE TABLE {0} (  {1} );";
            }
            else
            {
                sql = "CREATE TABLE {0} (  {1} );";
            }



            foreach (PropertyInfo p in pArray)
            {
                // A property named id in any letter case becomes an INTEGER primary key, with
                // AUTOINCREMENT only when it has IdentityAttribute.
                if (p.Name.ToLower() == "id")
                {
                    //如果是ID 那么就是主键和自增。
                    builder.Append(p.Name);

                    if (p.GetCustomAttributes(typeof(global::Model.Attributes.IdentityAttribute), true).FirstOrDefault() != null)
                    {
                        builder.Append(" INTEGER PRIMARY KEY   AUTOINCREMENT");
                    }
                    else
                    {
                        builder.Append(" INTEGER  NOT NULL PRIMARY KEY");
                    }
                    builder.Append(",");
                }
                else
                {
                    builder.Append(p.Name);
                    // No separator is added because ConvetDbType's result begins with a space,
                    // giving for example "name VARCHAR (50)".
                    builder.Append(ConvetDbType(p));
                    if (p.GetCustomAttributes(typeof(DefaultValueAttribute), true).FirstOrDefault() != null)
                    {
                        var model = p.GetCustomAttributes(typeof(DefaultValueAttribute), true).FirstOrDefault() as DefaultValueAttribute;
                        // Defaults are quoted as text; DefaultValue(true) gives " DEFAULT 'True'
                        // ".
                        builder.Append(" DEFAULT '" + model.Value?.ToString() + "' ");
                    }
                    // Every column ends in a comma; the last one is cut off when the statement is
                    // formatted.
                    builder.Append(",");
                }
            }
            // t_bi_parameter gets a composite primary key on sid, code and type, the same key
            // UpdateDB removes duplicates on.
            if (tableName == "t_bi_parameter")
            {
                builder.Append(" PRIMARY KEY (sid,code,type),");
            }

            // For example, an identity id and a plain string name give "CREATE TABLE t (  id
            // INTEGER PRIMARY KEY   AUTOINCREMENT,name VARCHAR (50) );". With no properties and
            // any other table name the builder is empty and Substring(0, -1) throws.
            return string.Format(sql, tableName, builder.ToString().Substring(0, builder.Length - 1));
        }

        //判断是否存在某表
        public bool IsExistsTable(string TableName)
        {

            // The name is bound as a parameter and must match a row of type table exactly; any
            // context type other than the two known gives false.
            if (DbHelper.DbContext.DbContextType == DbContextType.Sqlite)
            {
                var sql = "SELECT COUNT(*) FROM sqlite_master where type='table' and name=@TableName;";
                return DbHelper.DbContext.ExecuteScalar<int>(sql, new { TableName }) > 0;
            }
            else if (DbHelper.DbContext.DbContextType == DbContextType.MsSql)
            {
                var sql = "select Count(*) from sqlite_master where name = @TableName COLLATE NOCASE";
                return DbHelper.DbContext.ExecuteScalar<int>(sql, new { TableName }) > 0;
            }
            else
                return false;

        }
        //获取某表的所有列
        public List<TableColumnList> GetTableColumnLists(string TableName)
        {
            if (DbHelper.DbContext.DbContextType == DbContextType.Sqlite)
            {
                var sql = "PRAGMA table_info('" + TableName + "')";
                return DbHelper.DbContext.Query<TableColumnList>(sql).ToList();
            }
            else if (DbHelper.DbContext.DbContextType == DbContextType.MsSql)
            {
                // Columns are aliased to length, name and type to fit TableColumnList.
                var sql = "select CHARACTER_MAXIMUM_LENGTH as length,column_name as name,data_type as [type] from information_schema.columns where table_name=@TableName";
                return DbHelper.DbContext.Query<TableColumnList>(sql, new { TableName }).ToList();
            }
            else
                return null;
        }

        //检查某表的某列是否存在
        public bool FieldExist(string sTableName, string sFieldName)
        {
            try
            {
                // The select fails when the column or table is missing; ExecuteScalar reads the
                // first column of the first row, so an empty table or a NULL in the first row also
                // yields false.
                string sql = "select " + sFieldName + " from  " + sTableName;
                var model = DbHelper.DbContext.ExecuteScalar<object>(sql);

                return model != null;

            }
            catch (Exception ex)
            {
                // Any exception gives false.
                return false;
            }

        }

        //为某表添加某列
        public bool AddColumn(string sTableName, string sFieldName, string type, string defaultvalue, DateTime dateTime)
        {
            string sql = string.Empty;
            if (DbHelper.DbContext.DbContextType == DbContextType.MsSql)
            {

                // MsSql takes "add", Sqlite "add column".
                sql = "alter table " + sTableName + " add  " + sFieldName + " " + type;
            }
            else
            {
                sql = "alter table " + sTableName + " add column " + sFieldName + " " + type;
            }


            // With a default the column becomes NOT NULL; for example table t, field qty, type "
            // INTEGER" and "default  '0'" give "alter table t add column qty  INTEGER not NULL
            // default  '0'".
            if (!string.IsNullOrWhiteSpace(defaultvalue))
            {
                sql += (" not NULL  " + defaultvalue);
            }
            if (DbHelper.DbContext.ExecuteBool(sql))//先修改表里面的字段，再修改日期。
            {
                // True only when the state update touched at least one row, so a table without a
                // state row reports false even though the column was added.
                return DbHelper.DbContext.From<t_tableupdate_state>(null).Set(s => s.LastUpdateDateTime, dateTime, isnull: true).Where(i => i.TableName == sTableName, true).Update(null) > 0;
            }
            return false;
        }

        //修改某表某列的类型（不能有数据？，否则失败）
        public bool UpdateColumn(string sTableName, string sFieldName, string type, DateTime updateDateTime)
        {
            // The column is always declared NULL after the new type; for example " varchar(100) "
            // gives "alter table t alter column name  varchar(100)  NULL;".
            string sql = "alter table " + sTableName + " alter column " + sFieldName + " " + type + " NULL;";
            if (DbHelper.DbContext.ExecuteBool(sql))//先修改表里面的字段，再修改日期。
            {
                return DbHelper.DbContext.From<t_tableupdate_state>(null).Set(s => s.LastUpdateDateTime, updateDateTime, isnull: true).Where(i => i.TableName == sTableName, true).Update(null) > 0;
            }
            return false;
        }
        /// <summary>
        /// 更新修改表
        /// </summary>
        /// <param name="_tablename"></param>
        /// <param name="_tableSyntax"></param>
        /// <param name="_indexSyntax"></param>
        /// <returns></returns>
        public bool AlterColumnByTable(string _tablename, string _tableSyntax, string _indexSyntax, DateTime dateTime)
        {
            try
            {
                // All steps share one transaction on DbHelper.DbContext: every path that returns
                // false rolls back, and only the full success path commits.
                DbHelper.DbContext.BeginTransaction();
                bool r = false;
                string sql = "";
                //1.准备表名称
                string temptablename = "temp_" + _tablename;
                //2.如果旧表存在，则删除
                if (IsExistsTable(temptablename))
                {
                    // A temp table left by an earlier attempt is dropped so the rename can reuse
                    // its name.
                    DbHelper.DbContext.ExecuteBool(string.Format("DROP TABLE {0} ", temptablename));
                }
                // If the source table is missing nothing runs and the method returns false.
                if (IsExistsTable(_tablename))
                {
                    //3.备份旧表
                    sql = string.Format("ALTER TABLE {0} RENAME TO {1} ", _tablename, temptablename);

                    r = DbHelper.DbContext.ExecuteBool(sql);

                    if (r)
                    {
                        //4.创建新表
                        sql = _tableSyntax;
                        r = DbHelper.DbContext.ExecuteBool(sql);
                        if (r)
                        {
                            //5.迁移旧表中的数据

                            sql = string.Format("INSERT INTO {0} SELECT * FROM {1} ", _tablename, temptablename);
                            // INSERT ... SELECT * copies by column position, so the new table
                            // needs the old column count and order; CheckModelUpdate rebuilds only
                            // when the property count equals the column count.
                            r = DbHelper.DbContext.ExecuteBool(sql);

                            if (r)
                            {
                                //6.创建新表中的索引
                                if (!string.IsNullOrWhiteSpace(_indexSyntax))
                                {
                                    // CheckModelUpdate passes an empty string, so this step is
                                    // skipped there.
                                    sql = _indexSyntax;
                                    r = DbHelper.DbContext.ExecuteBool(sql);
                                }
                                if (r)
                                {
                                    //7.删除旧表
                                    DbHelper.DbContext.Execute(string.Format("DROP TABLE {0} ", temptablename));
                                    //8.更新最后更新时间
                                    DbHelper.DbContext.From<t_tableupdate_state>(null).Set(s => s.LastUpdateDateTime, dateTime, isnull: true).Where(i => i.TableName == _tablename, true).Update(null);

                                    // The date stamp is written inside the transaction and commits
                                    // together with the rebuilt table.
                                    DbHelper.DbContext.CommitTransaction();
                                    return true;
                                }
                            }
                        }
                    }
                }

                DbHelper.DbContext.RollbackTransaction();
                return false;
            }
            catch (Exception ex)
            {
                // Rolls back whatever ran before the failure, including the rename.
                DbHelper.DbContext.RollbackTransaction();
                Log4NetService.NotesToFile("更新列出错了" + ex.Message);
                return false;
            }
        }

        /// <summary>
        /// 类型转换
        /// </summary>
        /// <param name="type"></param>
        /// <returns></returns>
        public string ConvetDbType(PropertyInfo type)
        {
            string sqlType = string.Empty;

            // Matches on Type.ToString(); every result starts with a space so it can follow a
            // column name directly. Nullable types other than int, DateTime and decimal fall to
            // the default case.
            if (DbHelper.DbContext.DbContextType == DbContextType.MsSql)
            {
                switch (type.PropertyType.ToString())
                {
                    case "System.Int32":
                        sqlType = " int";
                        break;
                    case "System.Nullable`1[System.Int32]":
                        sqlType = " int";
                        break;
                    case "System.Boolean":
                        sqlType = " bit";
                        break;
                    case "System.DateTime":
                        sqlType = " datetime";
                        break;
                    case "System.Nullable`1[System.DateTime]":
                        sqlType = " datetime";
                        break;
                    case "System.Double":
                        sqlType = " decimal(18, 4)";
                        break;
                    case "System.Decimal":
                        sqlType = " decimal(18, 4)";
                        break;
                    case "System.Nullable`1[System.Decimal]":
                        sqlType = " decimal(18, 4)";
                        break;
                    case "System.String":

                        // MaxLengthAttribute wins over TextAttribute; with neither, strings get
                        // varchar(50).
                        if (type.GetCustomAttributes(typeof(MaxLengthAttribute), true).FirstOrDefault() == null)
                        {
                            if (type.GetCustomAttributes(typeof(TextAttribute), true).FirstOrDefault() is TextAttribute)
                            {
                                sqlType = " text ";
                            }
                            else
                            {
                                sqlType = " varchar(50)";
                            }

                        }
                        else
                        {
                            var model = type.GetCustomAttributes(typeof(MaxLengthAttribute), true).FirstOrDefault() as MaxLengthAttribute;
                            // MaxLength(200) gives " varchar(200) " with a trailing space, which
                            // the comparisons in CheckModelUpdate trim.
                            sqlType = " varchar(" + model.Length.ToString() + ") ";
                        }
                        break;
                    default:
                        // Enums become int. A bool? property reports Nullable`1[System.Boolean],
                        // whose BaseType is ValueType, so it becomes varchar(50).
                        if (type.PropertyType.BaseType.FullName == "System.Enum")
                        {
                            sqlType = " int";
                        }
                        else
                        {
                            sqlType = " varchar(50)";
                        }
                        break;
                }
            }
            else//sqlite数据库针对sqlite类型转换
            {
                // The Sqlite map; Double and nullable decimal carry two leading spaces, which Trim
                // removes before the Sqlite type comparison.
                switch (type.PropertyType.ToString())
                {
                    case "System.Int32":
                        sqlType = " INTEGER";
                        break;
                    case "System.Nullable`1[System.Int32]":
                        sqlType = " INTEGER";
                        break;
                    case "System.Boolean":
                        sqlType = " BOOLEAN";
                        break;
                    case "System.DateTime":
                        sqlType = " DATETIME";
                        break;
                    case "System.Nullable`1[System.DateTime]":
                        sqlType = " DATETIME";
                        break;
                    case "System.Decimal":
                        sqlType = " NUMERIC (16, 4)";
                        break;
                    case "System.Double":
                        sqlType = "  NUMERIC (16, 4)";
                        break;
                    case "System.Nullable`1[System.Decimal]":
                        sqlType = "  NUMERIC (16, 4)";
                        break;
                    case "System.String":
                        if (type.GetCustomAttributes(typeof(MaxLengthAttribute), true).FirstOrDefault() == null)
                        {
                            if (type.GetCustomAttributes(typeof(TextAttribute), true).FirstOrDefault() is TextAttribute)
                            {
                                sqlType = " text ";
                            }
                            else
                            {
                                sqlType = " VARCHAR (50)";
                            }
                        }
                        else
                        {
                            var model = type.GetCustomAttributes(typeof(MaxLengthAttribute), true).FirstOrDefault() as MaxLengthAttribute;
                            sqlType = " VARCHAR (" + model.Length.ToString() + ") ";
                        }
                        break;
                    default:
                        // Enums become INTEGER; other unmatched types become VARCHAR (50).
                        if (type.PropertyType.BaseType.FullName == "System.Enum")
                        {
                            sqlType = " INTEGER";
                        }
                        else
                        {
                            sqlType = " VARCHAR (50)";
                        }
                        break;
                }
            }

            return sqlType;
        }


        /// <summary>
        /// Reads WriteSqlCmd.txt from the application base directory and runs its text in batches.
        /// </summary>
        private void CreateProcedure()
        {
            var dir = AppDomain.CurrentDomain.BaseDirectory;
            string file = dir + "WriteSqlCmd.txt";

            string allSqlResult = "";

            if (System.IO.File.Exists(file))
            {

                try
                {
                    string Text;
                    using (StreamReader sr = new StreamReader(file, Encoding.Default))
                    {
                        while ((Text = sr.ReadLine()) != null)
                        {
                            // A line containing GO anywhere ends the batch and is itself dropped;
                            // text after the last such line is never executed.
                            if (Text.Contains("GO"))
                            {
                                DbHelper.DbContext.Execute(allSqlResult);
                                allSqlResult = "";
                                continue;
                            }
                            allSqlResult += Text + "\r\n";
                        }
                    }

                }
                catch (Exception ex)
                {

                    // Any read or execute failure stops silently; batches already run stay
                    // applied.
                    return;
                }


            }

        }


        /// <summary>
        /// 更新数据库
        /// </summary>
        /// <param name="tableName"></param>
        /// <param name="pArray"></param>


        public void UpdateDB(string tableName, PropertyInfo[] pArray, DateTime dateTime)
        {
            try
            {
                // The whole upgrade runs only when no t_bi_parameter_old table exists. The steps
                // run in a transaction, so a failure rolls back the rename as well.
                DbHelper.DbContext.BeginTransaction();
                if (!IsExistsTable("t_bi_parameter_old"))
                {
                    string sql = string.Format("ALTER TABLE t_bi_parameter RENAME TO t_bi_parameter_old ");
                    DbHelper.DbContext.Execute(sql);
                    // The new table is built from the class, with the composite key
                    // (sid,code,type) added by GetCreateTableSQL.
                    sql = GetCreateTableSQL(tableName, pArray);
                    DbHelper.DbContext.Execute(sql);//创建t_bi_parameter

                    // Keeps only the row with the highest rowid for each (sid,code,type) before the
                    // copy, so no copied row can collide on the composite key.
                    sql = "delete from t_bi_parameter_old where t_bi_parameter_old.rowid not in (select MAX(t_bi_parameter_old.rowid) from t_bi_parameter_old group by sid,code,type)";
                    DbHelper.DbContext.Execute(sql);//删除重复值
                    // SELECT * copies by position, so the class must keep the old column count and
                    // order.
                    sql = "insert into t_bi_parameter Select * from t_bi_parameter_old";
                    DbHelper.DbContext.Execute(sql);
                    DbHelper.DbContext.Execute("Drop TABLE t_bi_parameter_old");
                    // Stamps the state row with the attribute date.
                    DbHelper.DbContext.From<t_tableupdate_state>(null).Set(s => s.LastUpdateDateTime, dateTime, isnull: true).Where(i => i.TableName == tableName, true).Update(null);

                }
                // Also commits when t_bi_parameter_old already exists, in which case nothing else
                // ran.
                DbHelper.DbContext.CommitTransaction();

            }
            catch (Exception ex)
            {
                DbHelper.DbContext.RollbackTransaction();
                Log4NetService.NotesToFile("更新系统表失败" + ex.Message);

            }



        }

    }
}
