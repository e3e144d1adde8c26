/*
 * Describes one configurable keyboard shortcut as observable properties, storing the main key and
 * an optional modifier as names of WPF Key enum members. The display properties keyshow and
 * modifierskeyshow parse those names back to Key values on every read and pass them through
 * KeyToStringConvert, and showcombokey joins the two into text such as Ctrl+1. Setting key or
 * modifierskey also raises the change for the matching display property, so a bound label follows
 * the stored key.
 */
using System;
using System.Windows.Input;

namespace Models.DtoModels
{
    /// <summary>
    /// BaseModel
    /// </summary>
    [Serializable]
    public class t_shortcutkeyDto : BaseModel
    {
        #region 字段
        private int m_id;
        private int m_sid;
        private int m_seq;
        private string m_code;
        private string m_name;
        private int m_openflag;
        /// <summary>
        /// Holds a Key member name as text; it is turned into a Key only inside the display
        /// getters.
        /// </summary>
        private string m_key;
        private string m_modifierskey;
        /// <summary>
        /// m_keyshow and m_modifierskeyshow are rebuilt by their getters on each read, so a value
        /// written through the setters lasts only until the next read.
        /// </summary>
        private string m_keyshow;
        private string m_modifierskeyshow;

        private int m_KeyType;
        private int m_paywayisort;
        private string m_paywaycode;
        private string m_showcombokey;
        private int m_defflag;
        private string m_payid;
        private int m_paytype;

        #endregion

        #region 属性
        public int id
        {
            get
            {
                return this.m_id;
            }
            set
            {
                this.m_id = value;
                RaisePropertyChanged("id");
            }
        }

        public int sid
        {
            get
            {
                return this.m_sid;
            }
            set
            {
                this.m_sid = value;
                RaisePropertyChanged("sid");
            }
        }

        public int seq
        {
            get
            {
                return this.m_seq;
            }
            set
            {
                this.m_seq = value;
                RaisePropertyChanged("seq");
            }
        }

        /// <summary>
        /// 快捷键块代码
        /// </summary>
        public string code
        {
            get
            {
                return this.m_code;
            }
            set
            {
                this.m_code = value;
                RaisePropertyChanged("code");
            }
        }

        public string name
        {
            get
            {
                return this.m_name;
            }
            set
            {
                this.m_name = value;
                RaisePropertyChanged("name");
            }
        }

        /// <summary>
        /// 1为启用该设置,0为停用该设置
        /// </summary>
        public int openflag
        {
            get
            {
                return this.m_openflag;
            }
            set
            {
                this.m_openflag = value;
                RaisePropertyChanged("openflag");
            }
        }

        /// <summary>
        /// 按键
        /// </summary>
        public string key
        {
            get
            {
                return this.m_key;
            }
            set
            {
                this.m_key = value;
                // Raising keyshow here is what refreshes the displayed key text; the keyshow
                // getter derives it from m_key, so without this line a bound label would keep
                // showing the old key.
                RaisePropertyChanged("key");
                RaisePropertyChanged("keyshow");
            }
        }

        /// <summary>
        /// 配搭键
        /// </summary>
        public string modifierskey
        {
            get
            {
                return this.m_modifierskey;
            }
            set
            {
                this.m_modifierskey = value;
                // Same pairing as in key, for the modifier display.
                RaisePropertyChanged("modifierskey");
                RaisePropertyChanged("modifierskeyshow");
            }
        }

        /// <summary>
        /// 按键
        /// </summary>
        public string keyshow
        {
            get
            {
                // A blank key shows as empty text; otherwise Enum.Parse reads the stored name
                // case-sensitively and throws ArgumentException for a name that is not a Key
                // member, so key must hold an exact name such as NumPad1 or D1, which both display
                // as 1.
                m_keyshow = string.IsNullOrWhiteSpace(m_key) ? "" : KeyToStringConvert((Key)Enum.Parse(typeof(Key), m_key));
                return this.m_keyshow;
            }
            set
            {
                this.m_keyshow = value;
                RaisePropertyChanged("keyshow");
            }
        }

        /// <summary>
        /// 配搭键
        /// </summary>
        public string modifierskeyshow
        {
            get
            {
                // Same parsing as keyshow, applied to m_modifierskey: a stored LeftCtrl or
                // RightCtrl both display as Ctrl.
                m_modifierskeyshow = string.IsNullOrWhiteSpace(m_modifierskey) ? "" : KeyToStringConvert((Key)Enum.Parse(typeof(Key), m_modifierskey));
                return this.m_modifierskeyshow;
            }
            set
            {
                this.m_modifierskeyshow = value;
                RaisePropertyChanged("modifierskeyshow");
            }
        }
        /// <summary>
        /// 1.固定键  2.菜品类别 3.支付方式
        /// </summary>
        public int KeyType
        {
            get
            {
                return this.m_KeyType;
            }
            set
            {
                this.m_KeyType = value;
                RaisePropertyChanged("KeyType");
            }
        }

        public int paywayisort
        {
            get
            {
                return this.m_paywayisort;
            }
            set
            {
                this.m_paywayisort = value;
                RaisePropertyChanged("paywayisort");
            }
        }
        public string paywaycode
        {
            get
            {
                return this.m_paywaycode;
            }
            set
            {
                this.m_paywaycode = value;
                RaisePropertyChanged("paywaycode");
            }
        }


        public string showcombokey
        {
            get
            {
                // With no modifier only the key text is returned, so key D5 gives 5; otherwise the
                // modifier text, a plus sign and the key text are joined, so LeftCtrl with D5
                // gives Ctrl+5.
                if (string.IsNullOrWhiteSpace(m_modifierskey))
                {
                    return this.keyshow;
                }
                // A blank key with a modifier set yields a trailing plus, such as Ctrl+.
                return modifierskeyshow + "+" + keyshow;
            }
            set
            {
                this.m_showcombokey = value;
                RaisePropertyChanged("showcombokey");
            }
        }

        /// <summary>
        /// 扩充默认键值
        /// </summary>
        public int defflag
        {
            get
            {
                return this.m_defflag;
            }
            set
            {
                this.m_defflag = value;
                RaisePropertyChanged("defflag");
            }
        }

        /// <summary>
        /// 当KeyType==3时---对应的支付方式ID
        /// </summary>
        public string payid
        {
            get
            {
                return this.m_payid;
            }
            set
            {
                this.m_payid = value;
                RaisePropertyChanged("payid");
            }
        }

        /// <summary>
        /// 当KeyType==3时---对应的支付方式
        ///0.现金，1、借记卡，2、信用卡，3、储蓄卡，4、会员卡，5、挂账，6、会员验证，9、优惠券，
        ///10、支付宝，11、微信，12、银联在线，13、储值结算，14、银联二维码，15、余额宝，16、自定义支付
        /// </summary>
        public int paytype
        {
            get
            { return this.m_paytype; }
            set
            {
                this.m_paytype = value;
                RaisePropertyChanged("paytype");
            }
        }
        #endregion

        #region 方法

        /// <summary>
        /// Returns a short display text for a WPF Key: number-pad and top-row digits both map to
        /// the digit itself, arithmetic keys to their symbols, arrow keys to arrow characters, left
        /// and right Ctrl, Shift and Alt to one shared name, and every other key to its enum name
        /// through the default branch.
        /// </summary>
        public String KeyToStringConvert(Key key)
        {
            String result = String.Empty;
            switch (key)
            {
                // Several keys share one text: Subtract and OemMinus both give -, Decimal and
                // OemPeriod both give ., Divide and Oem2 both give /, so the shown text cannot
                // tell them apart.
                case Key.Divide:
                    result = "/";
                    break;
                case Key.Multiply:
                    result = "*";
                    break;
                case Key.Subtract:
                    result = "-";
                    break;
                case Key.Add:
                    result = "+";
                    break;
                case Key.NumPad7:
                    result = "7";
                    break;
                case Key.NumPad8:
                    result = "8";
                    break;
                case Key.NumPad9:
                    result = "9";
                    break;
                case Key.NumPad4:
                    result = "4";
                    break;
                case Key.NumPad5:
                    result = "5";
                    break;
                case Key.NumPad6:
                    result = "6";
                    break;
                case Key.NumPad1:
                    result = "1";
                    break;
                case Key.NumPad2:
                    result = "2";
                    break;
                case Key.NumPad3:
                    result = "3";
                    break;
                case Key.NumPad0:
                    result = "0";
                    break;
                case Key.Decimal:
                    result = ".";
                    break;
                case Key.Up:
                    result = "↑";
                    break;
                case Key.Down:
                    result = "↓";
                    break;
                case Key.Left:
                    result = "←";
                    break;
                case Key.Right:
                    result = "→";
                    break;
                // The OEM keys map to fixed characters whatever the active keyboard layout
                // produces, since the character is chosen here and not asked of the system.
                case Key.Oem5:
                    result = "\\";
                    break;
                case Key.OemPlus:
                    result = "=";
                    break;
                case Key.OemMinus:
                    result = "-";
                    break;
                case Key.D0:
                    result = "0";
                    break;
                case Key.D9:
                    result = "9";
                    break;
                case Key.D8:
                    result = "8";
                    break;
                case Key.D7:
                    result = "7";
                    break;
                case Key.D6:
                    result = "6";
                    break;
                case Key.D5:
                    result = "5";
                    break;
                case Key.D4:
                    result = "4";
                    break;
                case Key.D3:
                    result = "3";
                    break;
                case Key.D2:
                    result = "2";
                    break;
                case Key.D1:
                    result = "1";
                    break;
                case Key.Oem3:
                    result = "`";
                    break;
                case Key.Oem4:
                    result = "[";
                    break;
                case Key.Oem6:
                    result = "]";
                    break;
                case Key.Oem1:
                    result = ";";
                    break;
                case Key.Oem7:
                    result = "'";
                    break;
                case Key.OemComma:
                    result = ",";
                    break;
                case Key.OemPeriod:
                    result = ".";
                    break;
                case Key.Oem2:
                    result = "/";
                    break;
                case Key.Tab:
                    result = "Tab";
                    break;
                case Key.Capital:
                    // This text ends in a space, so showcombokey with Capital as the key ends in a
                    // space too, as in Ctrl+CapitalsLock followed by a space.
                    result = "CapitalsLock ";
                    break;
                case Key.LeftShift:
                    result = "Shift";
                    break;
                case Key.LeftCtrl:
                    result = "Ctrl";
                    break;
                // Key.System also reads as Alt, so a stored System modifier displays the same as
                // LeftAlt or RightAlt.
                case Key.System:
                    result = "Alt";
                    break;
                case Key.LeftAlt:
                    result = "Alt";
                    break;
                case Key.RightAlt:
                    result = "Alt";
                    break;
                // Apps and Space are shown in Chinese as 菜单键 (menu key) and 空格键 (space key), while
                // the other cases use Latin text or symbols.
                case Key.Apps:
                    result = "菜单键";
                    break;
                case Key.RightCtrl:
                    result = "Ctrl";
                    break;
                case Key.RightShift:
                    result = "Shift";
                    break;
                case Key.Space:
                    result = "空格键";
                    break;
                default:
                    // Keys without a case, such as F5 or A, show their enum name via ToString,
                    // giving F5 or A.
                    result = key.ToString();
                    break;
            }


            return result;
        }
        #endregion
    }
}
