using System;
using System.Collections.Generic;
using Models.DtoModels;
using Newtonsoft;
using Newtonsoft.Json;
namespace Models.WebApiDto
{
    /// <summary>
    /// 开单，商品明细
    /// </summary>
    [Serializable]
    public class SetProductInfoDto : BaseModel
    {
        /// <summary>
        /// 总单id
        /// </summary>
        public string setmealbillid
        {
            // Total-bill id. RoomProductDto and SetProjectInfo carry a field of the same name and
            // type.
            get;
            set;
        }

        /// <summary>
        /// 商品ID
        /// </summary>
        public string productid
        {
            get;
            set;
        }
        /// <summary>
        /// 商品名字
        /// </summary>
        public string productname
        {
            get;
            set;
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty
        {
            // Decimal, so fractional quantities are kept as given; nothing here rejects zero or
            // negative values.
            get;
            set;
        }

        /// <summary>
        /// 商品类型id
        /// </summary>
        public string typeid
        {
            get;
            set;
        }

        /// <summary>
        /// 商品类型名字
        /// </summary>
        public string typename
        {
            get;
            set;
        }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal discount
        {
            // Stored as given; this class applies no range and does not recompute amt when it
            // changes.
            get;
            set;
        }

        /// <summary>
        /// 积分
        /// </summary>
        public decimal point
        {
            get;
            set;
        }

        /// <summary>
        /// 单价
        /// </summary>
        public decimal price
        {
            get;
            set;
        }

        /// <summary>
        /// 合计
        /// </summary>
        public decimal amt
        {
            // Not derived from price, qty, discount or memoaddprice. Whoever changes those must
            // set amt to match, because no setter here does it.
            get;
            set;
        }

        /// <summary>
        /// 付款方式代码
        /// </summary>
        public int paytype
        {
            // paytype and paystatus are bare codes; no mapping to names lives in this class.
            get;
            set;
        }


        /// <summary>
        /// 交款状态
        /// </summary>
        public int paystatus
        {
            get;
            set;
        }

        /// <summary>
        /// 折扣打印标记
        /// </summary>
        public int? dscflag
        {
            // Nullable here, while RoomProductDto.dscflag is a plain int where 0 allows discount
            // and 1 forbids it. A null needs an explicit choice when copying across.
            get;
            set;
        }


        /// <summary>
        /// 赠送标识
        /// </summary>
        public int? presentflag
        {
            // Nullable like dscflag, while RoomProductDto.presentflag is a plain int with 0 not
            // gifted and 1 gifted.
            get;
            set;
        }



        /// <summary>
        /// 备注
        /// </summary>
        public string memodata
        {
            get;
            set;
        }

        /// <summary>
        /// 备注附加价格
        /// </summary>
        public decimal memoaddprice
        {
            // Extra charge from the memos, held apart from price; amt does not change when this
            // does.
            get;
            set;
        }

        /// <summary>
        /// 商品备注列表
        /// </summary>
        public List<Models.DtoModels.t_bi_memodataDto> memolist
        {
            // Null until assigned; iterate only after a null check.
            get;
            set;
        }


        /// <summary>
        /// 商品单位
        /// </summary>
        public string unit
        {
            get;
            set;
        }

        /// <summary>
        /// 绑定得到服务器时间
        /// </summary>
        public long currenttimemillis
        {
            // Raw long; nothing here converts it to a DateTime or checks its unit.
            get;
            set;
        }

        /// <summary>
        /// 是不是套餐，0 不是，1是
        /// </summary>
        public int setmealflag
        {
            // Only the value 1 counts in the display properties below; 0 and any other value show
            // as an ordinary product.
            get;
            set;
        }

        /// <summary>
        /// 是否是套餐明细
        /// </summary>
        public int setmealinflag
        {
            // Either this or setmealflag equal to 1 is enough to mark the line as a set meal.
            get;
            set;
        }

        /// <summary>
        /// 显示
        /// </summary>
        public string displayproductname
        {
            // Worked out on every read from the two set-meal flags; no stored value lies behind
            // it.
            get
            {
                /// 如果是套餐或者套餐明细，返回"套餐"
                if (setmealflag == 1 || setmealinflag == 1)
                {
                    return "套餐";
                }
                else
                {
                    /// 其他返回商品
                    return "商品";
                }
            }
            // The assigned value is thrown away. Assign anything here only to raise a change
            // notice, because setmealflag and setmealinflag raise none when they change.
            set
            {
                RaisePropertyChanged("displayproductname");
            }
        }

        /// <summary>
        /// 显示颜色
        /// </summary>
        public string displayproductbackground
        {
            // Hex colour for the view; follows the same flag rule as displayproductname.
            get
            {
                /// 如果是套餐或者套餐明细，返回"#EC808D"
                if (setmealflag == 1 || setmealinflag == 1)
                {
                    return "#EC808D";
                }
                else
                {
                    /// 其他返回"#E10000"
                    return "#E10000";
                }
            }
            // As with displayproductname, the value is ignored and only the notice is raised.
            set
            {
                RaisePropertyChanged("displayproductbackground");
            }
        }

        /// <summary>
        /// 批次ID
        /// </summary>
        public string batchid
        {
            get;
            set;
        }

        /// <summary>
        /// 上钟标识
        /// </summary>
        public int cookflag
        {
            get;
            set;
        }
    }

    /// <summary>
    /// WebApi传值
    /// </summary>
    [Serializable]
    public class RoomProductDto
    {
        /// <summary>
        /// 付款
        /// </summary>
        public int paytype
        {
            // This class has no notifying base, so none of its setters raise a notice; bound views
            // see changes only on a rebind.
            get;
            set;
        }

        /// <summary>
        /// 交款状态
        /// </summary>
        public int paystatus
        {
            get;
            set;
        }

        /// <summary>
        /// 商品id
        /// </summary>
        public string productid
        {
            get;
            set;
        }

        /// <summary>
        /// 帐台id
        /// </summary>
        public string bedid
        {
            get;
            set;
        }

        /// <summary>
        /// 折扣
        /// </summary>
        public decimal discount
        {
            get;
            set;
        }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal amt
        {
            // Total kept as sent; price, qty and discount are not combined into it here.
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get;
            set;
        }


        /// <summary>
        /// 得点
        /// </summary>
        public decimal point
        {
            get;
            set;
        }

       

        /// <summary>
        /// 房间号
        /// </summary>
        public string roomname
        {
            get;
            set;
        }

        /// <summary>
        /// 轮牌号
        /// </summary>
        public string reftlid
        {
            get;
            set;
        }

        /// <summary>
        /// 销售单价
        /// </summary>
        public decimal price
        {
            get;
            set;
        }
        
        /// <summary>
        /// 对应之前的没有什么用，保留
        /// </summary>
        public string refjobid
        {
            get;
            set;
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string createid
        {
            get;
            set;
        }
        /// <summary>
        /// 商品名
        /// </summary>
        public string productname
        {
            get;
            set;
        }
        /// <summary>
        /// 商品类型
        /// </summary>
        public string typeid
        {
            get;
            set;
        }
        /// <summary>
        /// 上钟技师Id
        /// </summary>
        public string refid
        {
            get;
            set;
        }
        /// <summary>
        /// 创建时间
        /// </summary>
        public string createtime
        {
            // String here, whereas RoomProjectDto.createtime is a DateTime; the text is passed
            // through unparsed.
            get;
            set;
        }
        /// <summary>
        /// 手牌id
        /// </summary>
        public string handcardid
        {
            get;
            set;
        }

        /// <summary>
        /// 唯一标识
        /// </summary>
        public string onlyid
        {
            get;
            set;
        }

        /// <summary>
        /// 技师名
        /// </summary>
        public string refname
        {
            get;
            set;
        }

        /// <summary>
        /// 房间Id
        /// </summary>
        public string roomid
        {
            get;
            set;
        }

        /// <summary>
        /// 操作工号
        /// </summary>
        public string createname
        {
            get;
            set;
        }
        /// <summary>
        /// 手牌号
        /// </summary>
        public string handcardno
        {
            get;
            set;
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty
        {
            get;
            set;
        }
        /// <summary>
        /// 商品类型名字
        /// </summary>
        public string typename
        {
            get;
            set;
        }

        /// <summary>
        /// 房态  1-- 空闲   2 预约     3-自动演示    4啟用     5 占用    6脏房，7清理，8维修状态，9-开钟 10-钟未露 11-散炸锅 12-落钟
        /// 
        /// </summary>
        public int status
        {
            // The listed codes start at 1, so the default 0 matches no state until a value is
            // assigned.
            get;
            set;
        }


        /// <summary>
        ///  0-可以打折 1-不可打折
        /// </summary>
        public int dscflag
        {
            // Defaults to 0, so a new line is discountable unless set to 1.
            get;
            set;
        }


        /// <summary>
        ///  0-不赠送 1-赠送
        /// </summary>
        public int presentflag
        {
            // Defaults to 0, not gifted. IsGiving is a separate bool, and nothing here keeps the
            // two in step.
            get;
            set;
        }

        /// <summary>
        /// 赠送状态
        /// </summary>
        private bool m_IsGiving;

        /// <summary>
        /// 是否是赠送产品
        /// </summary>
        public bool IsGiving
        {
            // Plain backing field; setting it raises no change notice.
            get { return m_IsGiving; }
            set
            {
                m_IsGiving = value;
            }
        }



        /// <summary>
        /// 标志，1是普通商品，2是寄卖清单，3是赠送寄卖清单，只是为了方便后端区分
        /// </summary>
        private int m_type = 1;

        /// <summary>
        /// Starts at 1, an ordinary product, so only consignment lines (2 or 3) need to set it.
        /// RoomProjectDto.type starts at 0 instead.
        /// </summary>
        public int type
        {
            get { return m_type; }
            set
            {
                m_type = value;
            }
        }





        /// <summary>
        /// 选中状态
        /// </summary>
        private bool m_IsSelected = true;

        /// <summary>
        /// Starts true, so every new line counts as selected until cleared.
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
            }
        }

        /// <summary>
        /// 台位号
        /// </summary>
        public string bedname
        {
            get;
            set;
        }


        /// <summary>
        /// 柜台id
        /// </summary>
        public string counterid
        {
            get;
            set;
        }

        /// <summary>
        /// 柜台名字
        /// </summary>
        public string countername
        {
            get;
            set;
        }


        /// <summary>
        /// 原始单价
        /// </summary>
        public decimal yprice
        {
            // yprice, yamt and sellprice are held apart from price and amt; this class never
            // copies one set into the other.
            get;
            set;
        }

        /// <summary>
        /// 原始价格
        /// </summary>
        public decimal yamt
        {
            get;
            set;
        }

        /// <summary>
        /// 原销售单价
        /// </summary>
        public decimal sellprice
        {
            get;
            set;
        }

        /// <summary>
        /// 商品备注
        /// </summary>
        public string memodata
        {
            get;
            set;
        }

        /// <summary>
        /// 商品备注附加价格
        /// </summary>
        public decimal memoaddprice
        {
            // Not folded into price or amt here.
            get;
            set;
        }

        /// <summary>
        /// 套餐明细父ID
        /// </summary>
        public string setmealbillid
        {
            get;
            set;
        }

        /// <summary>
        /// 是否是套餐明细
        /// </summary>
        public int setmealinflag
        {
            get;
            set;
        }

        /// <summary>
        /// 绑定得到服务器时间
        /// </summary>
        public long currenttimemillis
        {
            // Same raw long as on SetProductInfoDto; no conversion here.
            get;
            set;
        }
        /// <summary>
        /// 商品单位
        /// </summary>
        public string unit
        {
            get;
            set;
        }
        /// <summary>
        /// 批次ID
        /// </summary>
        public string batchid
        {
            get;
            set;
        }

        /// <summary>
        /// 商品备注列表
        /// </summary>
        public List<Models.DtoModels.t_bi_memodataDto> memolist
        {
            // Null until assigned.
            get;
            set;
        }
    }

    /// <summary>
    /// 项目开单
    /// </summary>
    [Serializable]
    public class SetProjectListDto
    {
        /// <summary>
        /// 帐台id
        /// </summary>
        public string roomid
        {
            get;
            set;
        }

        /// <summary>
        /// 房间名
        /// </summary>
        public string roomname
        {
            get;
            set;
        }

        /// <summary>
        /// 手牌id
        /// </summary>
        public string handcardid
        {
            get;
            set;
        }

        /// <summary>
        /// 退钟 
        /// </summary>
        public bool isretrun
        {
            // Defaults to false when not set.
            get;
            set;
        }

        /// <summary>
        /// 项目列表
        /// </summary>
        public List<SetProjectInfo> projectlist
        {
            // Null until assigned. An empty list and a null list serialize differently, as [] and
            // null.
            get;
            set;
        }

        /// <summary>
        /// 批次ID
        /// </summary>
        public string batchid
        {
            get;
            set;
        }
    }

    /// <summary>
    /// 单项目
    /// </summary>
    public class SetProjectInfo :BaseModel
    {
        /// <summary>
        /// 帐台ID
        /// </summary>
        public string bedid
        {
            get;
            set;
        }

        /// <summary>
        /// 帐台名称
        /// </summary>
        public string bedname
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get;
            set;
        }


        /// <summary>
        /// 手牌id
        /// </summary>
        public string handcardid
        {
            get;
            set;
        }

        /// <summary>
        /// 手牌号
        /// </summary>
        public string handcardno
        {
            get;
            set;
        }

        /// <summary>
        /// 项目编号
        /// </summary>
        public string projectid
        {
            get;
            set;
        }

        /// <summary>
        /// 项目名称
        /// </summary>
        public string projectname
        {
            get;
            set;
        }

        /// <summary>
        /// 技师ID
        /// </summary>
        public string tid
        {
            get;
            set;
        }
        /// <summary>
        /// 技师名称
        /// </summary>
        public string tname
        {
            get;
            set;
        }
        /// <summary>
        /// 技师的项目ID
        /// </summary>
        public string jobid
        {
            get;
            set;
        }

        /// <summary>
        /// 对应ID
        /// </summary>
        public string refid
        {
            get;
            set;
        }
        /// <summary>
        /// refname, refjobid and reftlid have no summary; they sit beside refid and pass through
        /// unchanged.
        /// </summary>
        public string refname
        {
            get;
            set;
        }
        public string refjobid
        {
            get;
            set;
        }
        public string reftlid
        {
            get;
            set;
        }

        /// <summary>
        /// 上钟方式
        /// </summary>
        public int ctype
        {
            // displaytname labels only 1 to 4. Any other value, including the 5 that
            // RoomProjectDto uses for added clocks, shows no suffix.
            get;
            set;
        }
        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty
        {
            get;
            set;
        }

        /// <summary>
        /// 分钟
        /// </summary>
        public decimal min
        {
            // Decimal minutes, so part minutes are kept.
            get;
            set;
        }
        /// <summary>
        /// 折扣
        /// </summary>
        public decimal discount
        {
            get;
            set;
        }
        public decimal point
        {
            get;
            set;
        }
        /// <summary>
        /// 单价
        /// </summary>
        public decimal price
        {
            get;
            set;
        }
        /// <summary>
        /// 销售单价
        /// </summary>
        public decimal rprice
        {
            // Separate from price; neither is derived from the other here.
            get;
            set;
        }

        /// <summary>
        /// 合计
        /// </summary>
        public decimal amt
        {
            // Stored total, not computed from price and qty in this class.
            get;
            set;
        }

        /// <summary>
        /// 付款方式
        /// </summary>
        public int paytype
        {
            get;
            set;
        }

        /// <summary>
        /// 收款状态
        /// </summary>
        public int paystatus
        {
            get;
            set;
        }

        /// <summary>
        /// 钟种类
        /// </summary>
        public int clockup
        {
            get;
            set;
        }

        /// <summary>
        /// 工作完成状态
        /// </summary>
        public int workoverflag
        {
            get;
            set;
        }

        /// <summary>
        /// 上钟编号，钟的操作
        /// </summary>
        public string refbillid
        {
            get;
            set;
        }

        /// <summary>
        /// billid
        /// </summary>
        public string aboutbillid
        {
            get;
            set;
        }

        /// <summary>
        /// 技师编号
        /// </summary>
        public string tcode
        {
            get;
            set;
        }

        /// <summary>
        /// 性别
        /// </summary>
        public string sex
        {
            get;
            set;
        }

        /// <summary>
        /// 轮牌号
        /// </summary>
        public string tlid
        {
            get;
            set;
        }

        /// <summary>
        /// 是不是长短钟  0，正常商品   1是长短钟
        /// </summary>
        public int setmealflag
        {
            // The value 1 makes the display properties show 套餐 with the pink colour, the same as
            // setmealinflag does.
            get;
            set;
        }

        /// <summary>
        /// 项目类型id
        /// </summary>
        public string projecttypeid
        {
            get;
            set;
        }

        /// <summary>
        /// 套餐明细
        /// </summary>
        public List<SetProjectInfo> setmealprojectlist
        {
            // Nested items of the same type. Null until assigned, and each nested item carries its
            // own flags and amounts.
            get;
            set;
        }

        /// <summary>
        /// 展示技师
        /// </summary>
        public string displaytname
        {
            get
            {
                // Starts empty, so an unlisted ctype leaves just tcode-tname. Example: tcode "12",
                // tname "A", ctype 3 gives "12-A(点)".
                var tempstr = string.Empty;
                switch (ctype)
                {
                    case 1:
                        tempstr = "(轮)";
                        break;
                    case 3:
                        tempstr = "(点)";
                        break;
                    case 4:
                        tempstr = "(call)";
                        break;
                    case 2:
                        tempstr = "(选)";
                        break;
                }
                // A null tcode or tname joins as an empty string, giving for instance "-A(轮)"
                // instead of an exception.
                return tcode + "-" + tname + tempstr;
            }
        }

        /// <summary>
        /// 是不是套餐明细
        /// </summary>
        public int setmealinflag
        {
            get;
            set;
        }


        /// <summary>
        /// 绑定得到服务器时间
        /// </summary>
        public long currenttimemillis
        {
            get;
            set;
        }

        /// <summary>
        /// 显示
        /// </summary>
        public string displayprojectname
        {
            // Same rule as SetProductInfoDto.displayproductname, but the fallback text is 项目.
            get
            {
                /// 如果是套餐或者套餐明细，返回"套餐"
                if (setmealflag == 1 || setmealinflag == 1)
                {
                    return "套餐";
                }
                else
                {
                    /// 其他返回项目
                    return "项目";
                }
            }
            // Value ignored; assign only to push a change notice after the set-meal flags change.
            set
            {
                RaisePropertyChanged("displayprojectname");
            }
        }

        /// <summary>
        /// 显示颜色
        /// </summary>
        public string displayprojectbackground
        {
            // Same flag rule; ordinary projects use a teal colour instead of the red used for
            // products.
            get
            {
                /// 如果是套餐或者套餐明细，返回"#EC808D"
                if (setmealflag == 1 || setmealinflag == 1)
                {
                    return "#EC808D";
                }
                else
                {
                    /// 其他返回"#09ADB9"
                    return "#09ADB9";
                }
            }
            // Value ignored; only the notice is raised.
            set
            {
                RaisePropertyChanged("displayprojectbackground");
            }

        }

        /// <summary>
        /// pos生成的账单号
        /// </summary>

        public string billid
        {
            get;
            set;
        }

        /// <summary>
        /// 钟关联的一个billid（只有钟才有此字段 以备提成用）
        /// </summary>
        public string mbillid
        {
            get;
            set;
        }

        /// <summary>
        /// 批次ID
        /// </summary>
        public string batchid
        {
            get;
            set;
        }

        /// <summary>
        /// 总单id
        /// </summary>
        public string setmealbillid
        {
            get;
            set;
        }
    }

    /// <summary>
    /// Clock line with most codes stored as ints. It raises no change notices, so bound views
    /// refresh only on a rebind.
    /// </summary>
    public class RoomProjectDto
    {
        /// <summary>
        /// 帐台id
        /// </summary>
        public string bedid
        {
            get;
            set;
        }

        /// <summary>
        /// 折扣
        /// </summary>

        public decimal discount
        {
            get;
            set;
        }

        /// <summary>
        /// 总金额
        /// </summary>
        public decimal amt
        {
            get;
            set;
        }

        /// <summary>
        /// 备注
        /// </summary>
        public string remark
        {
            get;
            set;
        }

        /// <summary>
        /// 完成钟 1 是完工
        /// </summary>
        public int workoverflag
        {
            get;
            set;
        }

        /// <summary>
        /// 服务员id
        /// </summary>
        public int spid
        {
            // Int here, while DownAddClockDto.spid is a string; convert when moving values between
            // them.
            get;
            set;
        }

        /// <summary>
        /// 技师id
        /// </summary>
        public string tid
        {
            get;
            set;
        }

        /// <summary>
        /// 得点
        /// </summary>
        public decimal point
        {
            get;
            set;
        }

        /// <summary>
        /// 收银员Id
        /// </summary>
        public int sid
        {
            get;
            set;
        }

        /// <summary>
        /// 唯一标识ID，对应开钟的jobid
        /// </summary>
        public string jobid
        {
            get;
            set;
        }

        /// <summary>
        /// 房间号
        /// </summary>
        public string roomname
        {
            get;
            set;
        }

        /// <summary>
        /// 折扣价格，数据库这里写的是分钟没有看到后端提示，这里本应该转成数量用
        /// </summary>
        public decimal min
        {
            get;
            set;
        }

        /// <summary>
        /// 轮牌号
        /// </summary>
        public string reftlid
        {
            get;
            set;
        }

        /// <summary>
        /// 销售单价
        /// </summary>
        public decimal price
        {
            get;
            set;
        }

        /// <summary>
        /// 对应之前的没有什么用，保留
        /// </summary>
        public string refjobid
        {
            get;
            set;
        }
        /// <summary>
        /// 用户ID
        /// </summary>
        public string createid
        {
            get;
            set;
        }

        /// <summary>
        /// 唯一标识ID,用于退钟删除时用到
        /// </summary>
        public string billid
        {
            get;
            set;
        }
        /// <summary>
        /// 销售提成
        /// </summary>
        public decimal commission
        {
            get;
            set;
        }

        /// <summary>
        /// 上钟技师Id
        /// </summary>
        public string refid
        {
            get;
            set;
        }
        /// <summary>
        /// 项目号
        /// </summary>
        public string projectid
        {
            get;
            set;
        }

        /// <summary>
        /// 项目名字
        /// </summary>
        public string projectname
        {
            get;
            set;
        }

        /// <summary>
        /// 操作时间
        /// </summary>
        public DateTime createtime
        {
            // Not nullable, unlike starttime and endtime; if absent it keeps DateTime.MinValue.
            get;
            set;
        }
        /// <summary>
        /// 钟单启用时间
        /// </summary>
        public string dispatchtime
        {
            get;
            set;
        }
        /// <summary>
        /// 上钟轮牌号
        /// </summary>
        public string tlid
        {
            get;
            set;
        }

        /// <summary>
        /// 技师名字
        /// </summary>
        public string tname
        {
            get;
            set;
        }
        /// <summary>
        /// 手牌id
        /// </summary>
        public string handcardid
        {
            get;
            set;

        }
        /// <summary>
        /// 技师名
        /// </summary>
        public string refname
        {
            get;
            set;
        }
        /// <summary>
        /// 房间Id
        /// </summary>
        public string roomid
        {
            get;
            set;
        }

        /// <summary>
        /// 操作工号
        /// </summary>
        public string createname
        {
            get;
            set;
        }
        /// <summary>
        /// 手牌号
        /// </summary>
        public string handcardno
        {
            get;
            set;
        }

        /// <summary>
        /// 上钟方式:1.轮钟，2选钟，3点钟，4call钟 5加钟 ，
        /// </summary>
        public int ctype
        {
            // The default 0 is outside the listed 1 to 5, and displayTechnician adds no suffix for
            // it.
            get;
            set;
        }

        /// <summary>
        /// 加钟时用到的原单据Id
        /// </summary>
        public string refbillid
        {
            get;
            set;
        }
        /// <summary>
        /// 钟种类 0是钟，1是加钟
        /// </summary>
        public int clockup
        {
            // 0 is also the default, so an unset line reads as a normal clock.
            get;
            set;
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty
        {
            get;
            set;
        }

        /// <summary>
        /// 收款状态 2交款
        /// </summary>
        public int paystatus
        {
            get;
            set;
        }

        /// <summary>
        /// 台位号
        /// </summary>
        public string bedname
        {
            get;
            set;
        }
        /// <summary>
        /// 付款方式代码
        /// </summary>
        public int paytype
        {
            get;
            set;
        }
        /// <summary>
        /// 账单编号
        /// </summary>
        public string billno
        {
            get;
            set;
        }

        /// <summary>
        /// 上钟提成
        /// </summary>
        public decimal rprice
        {
            get;
            set;
        }
        /// <summary>
        ///  0 退钟，1 上钟
        /// </summary>
        public int status
        {
            // 0 means cancelled and is also the default, so status must be set explicitly for a
            // running clock.
            get;
            set;
        }
        /// <summary>
        /// 机号
        /// </summary>
        public string machno
        {
            get;
            set;

        }

        /// <summary>
        /// 技师编号
        /// </summary>
        public string tcode
        {
            get;
            set;
        }

        

        /// <summary>
        /// 项目选择的单据号
        /// </summary>
        public List<string> productonlyid
        {
            // Null until assigned.
            get;
            set;
        }

        /// <summary>
        /// Starts at 1, so the technician is shown unless tsflag is set to 0.
        /// </summary>
        private int m_tsflag=1;

        /// <summary>
        ///     是不是技师开的单
        /// </summary>
        public int tsflag
        {
            get
            {
                return m_tsflag;
            }
            set
            {
                m_tsflag = value;
            }
        }

        /// <summary>
        /// 展示技师
        /// </summary>
        public string displayTechnician
        {
            get
            {
                // Only exactly 0 hides the technician; every other value shows it.
                if (tsflag == 0)
                {
                    return "";
                }

                // Same layout as SetProjectInfo.displaytname, but with longer labels and a case
                // for 5. Example: tcode "12", tname "A", ctype 5 gives "12-A(加钟)".
                var tempstr = string.Empty;
                switch (ctype)
                {
                    case 4:
                        tempstr = "(CALL钟)";
                        break;
                    case 3:
                        tempstr = "(点钟)";
                        break;
                    case 5:
                        tempstr = "(加钟)";
                        break;
                    case 1:
                        tempstr = "(轮钟)";
                        break;
                    case 2:
                        tempstr = "(选钟)";
                        break;
                }
                return tcode + "-" + tname + tempstr;
            }
        }

        /// <summary>
        /// 类型标志
        /// </summary>
        private int m_type;

        /// <summary>
        /// Starts at 0, unlike RoomProductDto.type, which starts at 1.
        /// </summary>
        public int type
        {
            get { return m_type; }
            set
            {
                m_type = value;
            }
        }


        /// <summary>
        /// 选中状态
        /// </summary>
        private bool m_IsSelected=true;

        /// <summary>
        /// Starts true; changes raise no notice.
        /// </summary>
        public bool IsSelected
        {
            get { return m_IsSelected; }
            set
            {
                m_IsSelected = value;
            }
        }

        /// <summary>
        /// 开钟时间
        /// </summary>
        public DateTime? starttime
        {
            // Null when no start time is known; unlike createtime it can be left empty.
            get;
            set;
        }

        /// <summary>
        /// 点钟结束时间
        /// </summary>
        public DateTime? endtime
        {
            get;
            set;
        }

        /// <summary>
        /// 加钟是否关联退钟   退钟（1：退钟并关联 2：退钟不关联 3：退钟单一退钟）
        /// </summary>
        public int addclockoutflag
        {
            // The default 0 is none of the listed 1 to 3, so it must be set when a cancel applies.
            get;
            set;
        }

        /// <summary>
        /// 原始单价
        /// </summary>
        public decimal yprice
        {
            get;
            set;
        }

        /// <summary>
        /// 原始价格
        /// </summary>
        public decimal yamt
        {
            get;
            set;
        }

        /// <summary>
        /// 原销售单价
        /// </summary>
        public decimal sellprice
        {
            // yprice, yamt and sellprice sit beside price and amt; nothing here copies between
            // them.
            get;
            set;
        }

        /// <summary>
        /// 技师展示
        /// </summary>
        public int userstatus
        {
            get;
            set;
        }

        /// <summary>
        /// 总单id
        /// </summary>
        public string setmealbillid
        {
            get;
            set;
        }

        /// <summary>
        /// 是不是套餐明细
        /// </summary>
        public int setmealinflag
        {
            get;
            set;
        }

        /// <summary>
        /// 绑定得到服务器时间
        /// </summary>
        public long currenttimemillis
        {
            get;
            set;
        }

        /// <summary>
        /// 是不是套餐
        /// </summary>
        public int setmealflag
        {
            get;
            set;
        }

        /// <summary>
        ///商品ID
        /// </summary>
        public string setmealid
        {
            get;
            set;
        }

        public int upclocktype
        {
            get; set;
        }
        /// <summary>
        /// 项目类型id
        /// </summary>
        public string projecttypeid
        {
            get;
            set;
        }
        /// <summary>
        /// 批次ID
        /// </summary>
        public string batchid
        {
            get;
            set;
        }


        /// <summary>
        /// 交钟标记
        /// </summary>
        public int jfflag
        {
            get;
            set;
        }
    }
}
