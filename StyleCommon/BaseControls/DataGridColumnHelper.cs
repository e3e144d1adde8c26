/*
 * Saves a DataGrid's column layout to an XML file and restores it. writeXML records each column by
 * its position in Columns, with display index, width and visibility stored as invariant strings.
 * readXML applies these values back only when the saved column count matches the grid. Both
 * methods catch every exception, so a bad file or path never reaches the caller.
 */
using System;
using System.IO;
using System.Windows;
using System.Windows.Controls;
using System.Xml;

namespace StyleCommon.BaseControls
{
    /// <summary>
    /// 保存/恢复 DataGrid 的栏位顺序、宽度和显示状态到 XML 文件
    /// </summary>
    public class DataGridColumnHelper
    {
        private readonly DataGrid dataGrid;
        /// <summary>
        /// The converter turns widths such as Auto, star values or pixel numbers into
        /// culture-invariant strings and back, so a saved file reads the same under any culture.
        /// </summary>
        private static readonly DataGridLengthConverter lengthConverter = new DataGridLengthConverter();

        public DataGridColumnHelper(DataGrid dataGrid, string xmlPath)
        {
            this.dataGrid = dataGrid;
        }

        /// <summary>
        /// 读取栏位设置；文件不存在或栏位数不同则保持界面原样
        /// </summary>
        public void readXML(string path)
        {
            if (dataGrid == null || string.IsNullOrWhiteSpace(path) || !File.Exists(path))
                return;
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.Load(path);
                XmlNodeList nodes = doc.SelectNodes("/columns/column");
                // A different count means the grid's columns no longer line up with the saved
                // indexes, so nothing is applied.
                if (nodes == null || nodes.Count != dataGrid.Columns.Count)
                    return;
                foreach (XmlNode node in nodes)
                {
                    // A missing or malformed attribute throws and ends the restore in the catch
                    // block, and columns handled before it keep their new values.
                    int index = int.Parse(node.Attributes["index"].Value);
                    DataGridColumn column = dataGrid.Columns[index];
                    column.Width = (DataGridLength)lengthConverter.ConvertFromInvariantString(node.Attributes["width"].Value);
                    column.Visibility = (Visibility)Enum.Parse(typeof(Visibility), node.Attributes["visibility"].Value);
                }
                // 显示顺序在宽度之后设置，且按目标顺序从小到大设置，避免互相挤占
                for (int displayIndex = 0; displayIndex < nodes.Count; displayIndex++)
                {
                    foreach (XmlNode node in nodes)
                    {
                        // Moving a column to position k shifts only the columns at k and above, so
                        // filling positions from 0 upward keeps each already-placed column where
                        // it is.
                        if (int.Parse(node.Attributes["displayindex"].Value) == displayIndex)
                        {
                            dataGrid.Columns[int.Parse(node.Attributes["index"].Value)].DisplayIndex = displayIndex;
                        }
                    }
                }
            }
            catch (Exception)
            {
                // 文件损坏时保持界面原样
            }
        }

        /// <summary>
        /// 保存栏位设置
        /// </summary>
        public void writeXML(string path)
        {
            if (dataGrid == null || string.IsNullOrWhiteSpace(path))
                return;
            try
            {
                XmlDocument doc = new XmlDocument();
                XmlElement root = doc.CreateElement("columns");
                doc.AppendChild(root);
                for (int i = 0; i < dataGrid.Columns.Count; i++)
                {
                    DataGridColumn column = dataGrid.Columns[i];
                    XmlElement node = doc.CreateElement("column");
                    // index is the column's position in Columns, not its display position, which
                    // is stored separately.
                    node.SetAttribute("index", i.ToString());
                    // The header is written only for readability; readXML never reads it.
                    node.SetAttribute("header", column.Header?.ToString() ?? "");
                    node.SetAttribute("displayindex", column.DisplayIndex.ToString());
                    node.SetAttribute("width", lengthConverter.ConvertToInvariantString(column.Width));
                    node.SetAttribute("visibility", column.Visibility.ToString());
                    root.AppendChild(node);
                }
                // Save overwrites any existing file at path.
                doc.Save(path);
            }
            catch (Exception)
            {
                // 保存失败（如目录只读）不影响界面
            }
        }
    }
}
