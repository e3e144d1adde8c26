using System;

namespace Models.DtoModels
{
    /// <summary>
    /// Every member except status is a string, even amounts, flags and codes that RoomProjectDto
    /// types as numbers; parse before arithmetic or numeric comparison.
    /// </summary>
    [Serializable]
    public class DownAddClockDto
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
        /// 金额
        /// </summary>
        public string amt
        {
            // A text amount; "10" and "10.00" are different strings.
            get;
            set;
        }

        /// <summary>
        /// 开钟时间
        /// </summary>
        public string starttime
        {
            get;
            set;
        }

        /// <summary>
        /// 取消备注
        /// </summary>
        public string cencelremark
        {
            get;
            set;
        }

        /// <summary>
        /// 完成钟 1 是完工
        /// </summary>
        public string workoverflag
        {
            // Compare with "1"; no number conversion is done here.
            get;
            set;
        }

        /// <summary>
        /// 开钟人
        /// </summary>
        public string startname
        {
            get;
            set;
        }

        /// <summary>
        /// 服务员id
        /// </summary>
        public string spid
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
        /// 技师id
        /// </summary>
        public string tid
        {
            get;
            set;
        }

        /// <summary>
        /// 收银员Id
        /// </summary>
        public string sid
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
        /// 是否关联退钟   （1：退钟并关联 2：退钟不关联 3：退钟单一退钟）
        /// </summary>
        public string addclockoutflag
        {
            // The same codes as RoomProjectDto.addclockoutflag, but as text.
            get;
            set;
        }

        /// <summary>
        /// 时间
        /// </summary>
        public string min
        {
            // Minutes as text; parse before adding to a time.
            get;
            set;
        }

        /// <summary>
        /// 操作工号
        /// </summary>
        public string createid
        {
            get;
            set;
        }

        /// <summary>
        /// 单价
        /// </summary>
        public string price
        {
            get;
            set;
        }

        /// <summary>
        /// 唯一标识ID
        /// </summary>
        public string billid
        {
            get;
            set;
        }

        /// <summary>
        /// 退钟人
        /// </summary>
        public string cancelname
        {
            get;
            set;
        }

        /// <summary>
        /// 开钟完成人
        /// </summary>
        public string endname
        {
            get;
            set;
        }

        /// <summary>
        /// 提成给谁
        /// </summary>
        public string commission
        {
            get;
            set;
        }

        /// <summary>
        /// 主键ID
        /// </summary>
        public string id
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
        /// 项目名称
        /// </summary>
        public string projectname
        {
            get;
            set;
        }

        /// <summary>
        /// 钟单创建时间
        /// </summary>
        public string createtime
        {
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
        /// 退钟时间
        /// </summary>
        public string canceltime
        {
            get;
            set;
        }

        /// <summary>
        /// 钟单完成时间
        /// </summary>
        public string endtime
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
        /// 房间Id
        /// </summary>
        public string roomid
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
        /// 上钟方式(1.轮钟，2选钟，3点钟，4call钟 5加钟 )，解决老数据迁移后的"ctype":0的发单信息,代码中分配为1.轮钟
        /// </summary>
        public string ctype
        {
            // Arrives as text. The summary says "0" from migrated data counts as rotation (1);
            // this class does no such mapping.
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
        /// 钟种类 0是钟，1是加钟，account的toSignJson方法进行签字时转成了clockup key
        /// </summary>
        public string clockup
        {
            // Text "0" or "1", not an int.
            get;
            set;
        }

        /// <summary>
        /// 数量
        /// </summary>
        public string qty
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
        /// 钟单更新时间
        /// </summary>
        public string updatetime
        {
            get;
            set;
        }

        /// <summary>
        /// 退钟操作人ID
        /// </summary>
        public string cancelid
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
        /// 0 退钟，1 上钟
        /// </summary>
        public int status
        {
            // 0 means cancelled and is also the default, so a payload without status reads as
            // cancelled.
            get;
            set;
        }

        /// <summary>
        /// 机号，account的toSignJson方法进行签字时转成了machno key
        /// </summary>
        public string machno
        {
            get;
            set;

        }
    }
}
