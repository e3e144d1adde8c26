using Model.Attributes;

namespace Models.DBModels
{
    /// <summary>
    /// One shortcut setting per seq for a store. key and modifierskey hold WPF Key names as text,
    /// so they must be parsed back into Key values before use. code is a string although its values
    /// are numbers, so comparisons on it are text comparisons.
    /// </summary>
    public class t_shortcutkey : BaseModel
    {
        //
        // 摘要:
        //     门店编码
        public int sid { get; set; }
        //
        // 摘要:
        //     序号,唯一编码，用于和右边的描述相对应
        public int seq { get; set; }
        //
        // 摘要:
        //     类型：1=服务,2=商品,3=业务,4=系统
        public string code { get; set; }
        //
        // 摘要:
        //     名称，用于和右边的描述相对应
        public string name { get; set; }
        //
        // 摘要:
        //     开启标志：1=开启,0=不开启
        public int openflag { get; set; }
        //
        // 摘要:
        //     快捷按键的值
        public string key { get; set; }
        //
        // 摘要:
        //     组合键：Key.LeftCtrl,Key.LeftAlt,Key.LeftShift
        public string modifierskey { get; set; }
        //
        // 摘要:
        //     快捷按键的值显示文本
        public string keyshow { get; set; }
        //
        // 摘要:
        //     组合键显示文本
        public string modifierskeyshow { get; set; }
        //
        // 摘要:
        //     快捷键类型:=0系统快捷键,=1服务,1=业务,2=前厅POS,3=商品,4=系统,5支付
        public int KeyType { get; set; }
        //
        // 摘要:
        //     支付类型排序
        public int paywayisort { get; set; }
        //
        // 摘要:
        //     支付类型编号
        public string paywaycode { get; set; }
        //
        // 摘要:
        //     组合键显示文本
        public string showcombokey { get; set; }
        //
        // 摘要:
        //     快捷键默认标识 0为系统预定义 1为用户自定义
        public int defflag { get; set; }

        public string payid { get; set; }
        public int paytype { get; set; }
    }
}
