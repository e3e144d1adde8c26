/*
 * Holds process-wide branding settings in static fields, read first from OEMConfig.xml in the
 * application base directory and then, for a nonzero OEMID, from a row of the SQLite table t_oem.
 * LoadConfig must run before LoadOEM, because LoadOEM reads the OEMID that LoadConfig parses;
 * while OEMID is still 0, LoadOEM does nothing. UpdateOEM writes a t_oem row, and LoadOEM reads
 * the matching row into OemModel.
 */
using Models.DBModels;
using SeviceLayer;
using System;
using System.Linq;
using System.Xml;

namespace ComBusinessLayer.BaseBusiness
{
    public static class OEMService
    {
        /// <summary>
        /// Zero means no OEM setting. In that case LoadConfig leaves the image paths empty and
        /// LoadOEM skips its query.
        /// </summary>
        public static int OEMID = 0;
        public static string CopyRight = null;
        public static string TicketTitle = "";
        public static string LogoPic = "";
        public static string LoadingPic = "";
        public static string ApplicationName = "";
        public static string SelfApplicationName = "";
        public static t_oem OemModel = null;

        public static void LoadConfig()
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                var xmlFilepath = GetOEMXMLPath();
                // A missing file is not an error: every field keeps its default, OEMID stays 0,
                // and the method returns at the check below.
                if (System.IO.File.Exists(xmlFilepath))
                {
                    doc.Load(xmlFilepath);
                    // If the document has no root element named Config, SelectSingleNode returns
                    // null and the ChildNodes access throws; the catch below then logs the
                    // exception.
                    XmlNodeList nodeList = doc.SelectSingleNode("Config").ChildNodes;//得到该节点的子节点
                    // Elements with other names are ignored, and a repeated element overwrites the
                    // value taken from an earlier one.
                    foreach (XmlNode _node in nodeList)
                    {
                        switch (_node.Name)
                        {
                            case "CopyRight":
                                CopyRight = _node.InnerText.Trim();
                                break;
                            case "TicketTitle":
                                TicketTitle = _node.InnerText.Trim();
                                break;
                            case "AppName":
                                ApplicationName = _node.InnerText.Trim();
                                break;
                            case "SelfAppName":
                                SelfApplicationName = _node.InnerText.Trim();
                                break;
                            case "OEMID":
                                // int.Parse throws on non-numeric text. Fields set by earlier
                                // nodes keep their values, later nodes are not read, and the image
                                // paths are not set.
                                OEMID = int.Parse(_node.InnerText.Trim());
                                break;
                        }
                    }
                }
                
                if (OEMID == 0)
                    return;

                // The image paths are fixed relative paths joined to the base directory, not read
                // from the XML, and they are set only for a nonzero OEMID.
                LogoPic = AppDomain.CurrentDomain.BaseDirectory + @"Resource\Img\YXXmainImg\logo.png";
                LoadingPic = AppDomain.CurrentDomain.BaseDirectory + @"Resource\Img\ZMmainImg\loadinglogo.png";
            }
            catch (Exception ex)
            {
                Log4NetService.NotesToFile("LoadConfig异常：" + ex.Message);
            }
        }

        public static void UpdateOEM(t_oem model)
        {
            if (model == null)
                return;
            // SQLite's REPLACE deletes any row that conflicts with the new one on a unique or
            // primary key and then inserts, so every column is rewritten from the model.
            var sql = @"replace into t_oem ( id,oem_name,prefix,content,create_date,edit_date,del ) values ( @id,@oem_name,@prefix,@content,@create_date,@edit_date,@del )";
            var p1 = new System.Data.SQLite.SQLiteParameter("@id", model.id);
            var p2 = new System.Data.SQLite.SQLiteParameter("@oem_name", model.oem_name);
            var p3 = new System.Data.SQLite.SQLiteParameter("@prefix", model.prefix);
            var p4 = new System.Data.SQLite.SQLiteParameter("@content", model.content);
            var p5 = new System.Data.SQLite.SQLiteParameter("@create_date", model.create_date);
            var p6 = new System.Data.SQLite.SQLiteParameter("@edit_date", model.edit_date);
            var p7 = new System.Data.SQLite.SQLiteParameter("@del", model.del);
            DbHelper.DbContext.Execute(sql, new System.Data.SQLite.SQLiteParameter[] { p1, p2, p3, p4, p5, p6, p7 });
        }

        public static void LoadOEM()
        {
            if (OEMID <= 0)
                return;

            // Because OEMID is an int, formatting it into the SQL inlines only digits.
            // FirstOrDefault leaves OemModel null when no row has that id.
            var sql = string.Format("select * From t_oem where id={0} ", OEMID.ToString());
            OemModel = DbHelper.DbContext.Query<t_oem>(sql, null)?.FirstOrDefault();
        }

        public static string GetOEMXMLPath()//OEM配置文件
        {
            return AppDomain.CurrentDomain.BaseDirectory + "OEMConfig.xml";
        }
    }
}
