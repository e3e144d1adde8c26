/*
 * Reads the Description attribute of an enum value by reflection, returning an empty string when
 * the member has none.
 */
using System.Linq;
using System.Reflection;

namespace Models.DtoModels
{
    public class EnumHelper
    {
        /// <summary>
        /// 汉字 获得枚举类型字符串 Description
        /// 如果没有Description，返回空字符串
        /// </summary>
        /// <param name="tField">对应枚举值</param>
        /// <returns></returns>
        public static string GetEnumDesc<T>(T tField)
        {
            string desStr = string.Empty;

            //判断是不是对应枚举
            System.Type tType = tField.GetType();

            //Description特性类型
            System.Type DescriptionAttributeType = typeof(System.ComponentModel.DescriptionAttribute);

            // ToString gives the member name, so a value named Open yields "Open". A combined
            // flags value or an undefined number yields text that matches no field, so GetField
            // returns null and the result is empty.
            string name = tField.ToString();

            //获取对应字段信息
            FieldInfo field = tType.GetField(name);
            if (field != null && field.IsDefined(DescriptionAttributeType, false))
            {
                desStr = (field.GetCustomAttributes(DescriptionAttributeType, false).FirstOrDefault() as System.ComponentModel.DescriptionAttribute)?.Description ?? string.Empty;
            }
            return desStr;
        }
    }


}
