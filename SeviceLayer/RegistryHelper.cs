/*
 * Reads and writes string values under a subkey of a given registry root. Every call opens the
 * subkey itself and disposes it when done.
 */
using Microsoft.Win32;

namespace SeviceLayer
{
    /// <summary>
    /// 注册表读写
    /// </summary>
    public class RegistryHelper
    {
        /// <summary>
        /// 子键 subKey 下是否有名为 name 的值
        /// </summary>
        public bool IsRegeditKeyExist(RegistryKey root, string subKey, string name)
        {
            // OpenSubKey opens the key read-only and returns null when the subkey is missing, so a
            // missing subkey counts as a missing value.
            using (var key = root.OpenSubKey(subKey))
            {
                return key != null && key.GetValue(name) != null;
            }
        }

        /// <summary>
        /// 读值，没有时返回空字符串
        /// </summary>
        public string GetRegistryData(RegistryKey root, string subKey, string name)
        {
            using (var key = root.OpenSubKey(subKey))
            {
                return key?.GetValue(name)?.ToString() ?? "";
            }
        }

        /// <summary>
        /// 写值，子键不存在时创建
        /// </summary>
        public void SetRegistryData(RegistryKey root, string subKey, string name, string value)
        {
            // CreateSubKey opens the key for writing and creates any missing levels of the path.
            using (var key = root.CreateSubKey(subKey))
            {
                key.SetValue(name, value);
            }
        }
    }
}
