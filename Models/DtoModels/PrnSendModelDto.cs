/*
 * Defines two serializable, bindable data holders used in bill printing. PrnSendModelDto collects
 * the options for printing a bill: cash-drawer behavior, copy count, reprint and pre-print flags,
 * and which extra sections to print. PrnVipOperInfoDto carries the member-account operation shown
 * on a receipt: payment, recharge and bonus amounts, points, balance change and count-card use.
 * Every property backed by a field stores the value without any range check and then raises a
 * change notification with its own name, even when the value did not change.
 */
using System;

namespace Models.DtoModels
{
    /// <summary>
    /// 打印账单DTO
    /// </summary>
    [Serializable]
    public class PrnSendModelDto:NotificationObject
    {
        /// <summary>
        /// Starts at 0, the automatic cash-drawer opening. The setter accepts any int, so values
        /// outside 0–2 are stored as given.
        /// </summary>
        private int m_JudgeOpenBoxCmd = 0;
        /// <summary>
        /// 开钱柜判断：0自动开钱柜，1不自动开，2自动开临时钱柜
        /// </summary>
        public int JudgeOpenBoxCmd
        {
            get
            {
                return m_JudgeOpenBoxCmd;
            }
            set
            {
                // No equality check: assigning the current value still notifies bound views.
                m_JudgeOpenBoxCmd = value; RaisePropertyChanged("JudgeOpenBoxCmd");
            } 
        }

        /// <summary>
        /// Defaults to one copy; zero or negative counts are not rejected here.
        /// </summary>
        private int m_PrnTicketNums = 1;
        /// <summary>
        /// 打印张数
        /// </summary>
        public int PrnTicketNums
        {
            get
            {
                return m_PrnTicketNums;
            }
            set
            {
                m_PrnTicketNums = value; RaisePropertyChanged("PrnTicketNums");
            }
        }

         /// <summary>
         /// Reprint and pre-print are separate flags, and the setters do not make them exclude each
         /// other.
         /// </summary>
         private bool m_TicketRePrint=false;
        /// <summary>
        /// 小票重打标识
        /// </summary>
        public bool TicketRePrint
        {
            get
            {
                return m_TicketRePrint;
            }
            set
            {
                m_TicketRePrint = value; RaisePropertyChanged("TicketRePrint");
            }
        }

        /// <summary>
        /// Defaults to false, like the other print flags except NeedPrnMallDish.
        /// </summary>
        private bool m_TicketPrePrint=false;
        /// <summary>
        /// 预打印标识
        /// </summary>
        public bool TicketPrePrint
        {
            get
            {
                return m_TicketPrePrint;
            }
            set
            {
                m_TicketPrePrint = value; RaisePropertyChanged("TicketPrePrint");
            }
        }
        /// <summary>
        /// Kept as a string rather than a flag; it defaults to empty.
        /// </summary>
        private string  m_TradeAssistant = "";
        /// <summary>
        /// 交班前打印
        /// </summary>
        public string TradeAssistant
        {
            get
            {
                return m_TradeAssistant;
            }
            set
            {
                m_TradeAssistant = value; RaisePropertyChanged("TradeAssistant");
            }
        }

        /// <summary>
        /// Defaults to false, so member details are not printed unless this is set.
        /// </summary>
        private bool m_TicketPrnVipInfo=false;
        /// <summary>
        /// 打印会员信息
        /// </summary>
        public bool TicketPrnVipInfo
        {
            get
            {
                return m_TicketPrnVipInfo;
            }
            set
            {
                m_TicketPrnVipInfo = value; RaisePropertyChanged("TicketPrnVipInfo");
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool m_PrnMallOrderFlag = false;
        /// <summary>
        /// 打印商城一维码
        /// </summary>
        public bool PrnMallOrderFlag
        {
            get
            {
                return m_PrnMallOrderFlag;
            }
            set
            {
                m_PrnMallOrderFlag = value;
                RaisePropertyChanged("PrnMallOrderFlag");
            }
        }
        /// <summary>
        /// The only flag in this class that defaults to true.
        /// </summary>
        private bool m_NeedPrnMallDish = true;
        /// <summary>
        /// 是否需要打印商城菜品供制作菜品用
        /// </summary>
        public bool NeedPrnMallDish
        {

            get
            {
                return m_NeedPrnMallDish;
            }
            set
            {
                m_NeedPrnMallDish = value;
                RaisePropertyChanged("NeedPrnMallDish");
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool m_PrnByUserRep = false;
        /// <summary>
        /// 打印时间明细补单
        /// </summary>
        public bool PrnByUserRep
        {
            get
            {
                return m_PrnByUserRep;
            }
            set
            {
                m_PrnByUserRep = value;
                RaisePropertyChanged("PrnByUserRep");
            }
        }

        /// <summary>
        /// Defaults to an empty string, not null.
        /// </summary>
        private string m_PrnByUserRepName = "";
        /// <summary>
        /// 打印操作人员
        /// </summary>
        public string PrnByUserRepName
        {
            get
            {
                return m_PrnByUserRepName;
            }
            set
            {
                m_PrnByUserRepName = value;
                RaisePropertyChanged("PrnByUserRepName");
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool m_PrnTakeOutOrderFlag = false;
        /// <summary>
        /// 打印外卖小票
        /// </summary>
        public bool PrnTakeOutOrderFlag
        {
            get
            {
                return m_PrnTakeOutOrderFlag;
            }
            set
            {
                m_PrnTakeOutOrderFlag = value;
                RaisePropertyChanged("PrnTakeOutOrderFlag");
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool m_PrnSettleQrCode = false;
        /// <summary>
        /// 打印结算二维码
        /// </summary>
        public bool PrnSettleQrCode
        {
            get
            {
                return m_PrnSettleQrCode;
            }
            set
            {
                m_PrnSettleQrCode = value;
                RaisePropertyChanged("PrnSettleQrCode");
            }
        }

        /// <summary>
        /// Defaults to false.
        /// </summary>
        private bool  m_PrnDishTicketFlag = false;
        /// <summary>
        /// 打印菜品备注信息
        /// </summary>
        public bool PrnDishTicketFlag
        {
            get
            {
                return m_PrnDishTicketFlag;
            }
            set
            {
                m_PrnDishTicketFlag = value;
                RaisePropertyChanged("PrnDishTicketFlag");
            }
        }
    }

    /// <summary>
    /// The properties are virtual, so a derived class can override them. String fields start empty
    /// and money fields start at 0.
    /// </summary>
    [Serializable]
    public  class PrnVipOperInfoDto : NotificationObject
    {
        /// <summary>
        /// Free text; no set of allowed payment names is enforced.
        /// </summary>
        private string  m_VipOperPayType = "";
        /// <summary>
        /// 操作方式：付款支付方式
        /// </summary>
        public virtual string VipOperPayType
        {
            get
            {
                return m_VipOperPayType;
            }
            set
            {
                m_VipOperPayType = value;
                RaisePropertyChanged("VipOperPayType");
            }
        }

        /// <summary>
        /// Unlike the other members, these two are auto-properties: they start null and raise no
        /// change notification, so bound views are not updated when they change.
        /// </summary>
        public string ReimbursementPaymentName { get; set; }        //报销方式
        public string ReimbursementRemark { get; set; }            //报销备注

        /// <summary>
        /// Money values are decimal, which keeps cent amounts exact.
        /// </summary>
        private decimal m_VipOperPayMoney = 0;
        /// <summary>
        /// 操作：付款金额
        /// </summary>
        public virtual decimal VipOperPayMoney
        {
            get
            {
                return m_VipOperPayMoney;
            }
            set
            {
                m_VipOperPayMoney = value;
                RaisePropertyChanged("VipOperPayMoney");
            }
        }

        /// <summary>
        /// Recharge amount, kept separately from the bonus amount in VipOperSendMoney.
        /// </summary>
        private decimal m_VipOperAddMoney = 0;
        /// <summary>
        /// 操作：充值金额
        /// </summary>
        public virtual decimal VipOperAddMoney
        {
            get
            {
                return m_VipOperAddMoney;
            }
            set
            {
                m_VipOperAddMoney = value;
                RaisePropertyChanged("VipOperAddMoney");
            }
        }

        /// <summary>
        /// Defaults to 0.
        /// </summary>
        private decimal m_VipOperSendMoney = 0;
        /// <summary>
        /// 操作：赠送金额
        /// </summary>
        public virtual decimal VipOperSendMoney
        {
            get
            {
                return m_VipOperSendMoney;
            }
            set
            {
                m_VipOperSendMoney = value;
                RaisePropertyChanged("VipOperSendMoney");
            }
        }
        /// <summary>
        /// The time is kept as text, so no date format is checked or enforced.
        /// </summary>
        private string  m_VipOperTime = "";
        /// <summary>
        /// 操作：操作时间
        /// </summary>
        public virtual string VipOperTime
        {
            get
            {
                return m_VipOperTime;
            }
            set
            {
                m_VipOperTime = value;
                RaisePropertyChanged("VipOperTime");
            }
        }

        /// <summary>
        /// Defaults to an empty string.
        /// </summary>
        private string  m_VipAddMemo = "";
        /// <summary>
        /// 操作：会员备注
        /// </summary>
        public virtual string VipAddMemo
        {
            get
            {
                return m_VipAddMemo;
            }
            set
            {
                m_VipAddMemo = value;
                RaisePropertyChanged("VipAddMemo");
            }
        }

        /// <summary>
        /// Starts at 1; the setter accepts any int.
        /// </summary>
        private int m_VipOperType = 1;
        /// <summary>
        /// 充值
        /// </summary>
        public virtual int VipOperType
        {
            get
            {
                return m_VipOperType;
            }
            set
            {
                m_VipOperType = value;
                RaisePropertyChanged("VipOperType");
            }
        }

        /// <summary>
        /// Defaults to an empty string.
        /// </summary>
        private string m_VipOperUser = "";
        /// <summary>
        ///操作人员
        /// </summary>
        public virtual string VipOperUser
        {
            get
            {
                return m_VipOperUser;
            }
            set
            {
                m_VipOperUser = value;
                RaisePropertyChanged("VipOperUser");
            }
        }

        /// <summary>
        /// Points are decimal, so fractional point values can be stored.
        /// </summary>
        private decimal m_VipOperDecFen = 0;

        /// <summary>
        /// 操作消费积分
        /// </summary>
        public virtual decimal  VipOperDecFen
        {
            get
            {
                return m_VipOperDecFen;
            }
            set
            {
                m_VipOperDecFen = value;
                RaisePropertyChanged("VipOperDecFen");
            }
        }
        /// <summary>
        /// Defaults to 0; the sign of the change is not checked.
        /// </summary>
        private decimal m_VipOperChangeYe = 0;

        /// <summary>
        /// 操作余额变动
        /// </summary>
        public virtual decimal VipOperChangeYe
        {
            get
            {
                return m_VipOperChangeYe;
            }
            set
            {
                m_VipOperChangeYe = value;
                RaisePropertyChanged("VipOperChangeYe");
            }
        }
        /// <summary>
        /// Starts at 1 use of a count card, while SuitAmt starts at 0.
        /// </summary>
        private decimal m_SuitNums = 1;
        /// <summary>
        /// 消耗次数卡数量
        /// </summary>
        public virtual decimal SuitNums
        {
            get
            {
                return m_SuitNums;
            }
            set
            {
                m_SuitNums = value;
                RaisePropertyChanged("SuitNums");
            }
        }

        /// <summary>
        /// Defaults to 0.
        /// </summary>
        private decimal m_SuitAmt = 0;
        /// <summary>
        /// 消耗次数卡金额
        /// </summary>
        public virtual decimal SuitAmt
        {
            get
            {
                return m_SuitAmt;
            }
            set
            {
                m_SuitAmt = value;
                RaisePropertyChanged("SuitAmt");
            }
        }

        /// <summary>
        /// Defaults to an empty string.
        /// </summary>
        private string  m_VipSaleUser = "";
        /// <summary>
        /// 会员操作员：餐厅开单人员
        /// </summary>
        public virtual string VipSaleUser
        {
            get
            {
                return m_VipSaleUser;
            }
            set
            {
                m_VipSaleUser = value;
                RaisePropertyChanged("VipSaleUser");
            }
        }
    }

}
