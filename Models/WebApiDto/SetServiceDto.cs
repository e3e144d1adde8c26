/*
 * Describes the services set for one room entry. SetServiceListDto carries the room, hand card,
 * bed and remark values and owns a list of ServiceInfoDto items, each naming one service and its
 * quantity. Both types are marked Serializable and hold no logic.
 */
using System;
using System.Collections.Generic;

namespace Models.WebApiDto
{
    [Serializable]
    public class SetServiceListDto
    {
        /// <summary>
        /// 帐台id
        /// </summary>
        public string roomid
        {
            // roomid and bedid share the same existing description, but they are separate values
            // and nothing here keeps them equal.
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
        /// 手牌号
        /// </summary>
        public string handcardno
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
        /// 台位号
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
        /// 房间派单列表
        /// </summary>
        public List<ServiceInfoDto> servicelist
        {
            // servicelist is null until assigned, so readers must check it before iterating.
            get;
            set;
        }
    }

    [Serializable]
    public class ServiceInfoDto
    {
        /// <summary>
        /// 派单项目ID
        /// </summary>
        public string serviceid
        {
            get;
            set;
        }

        /// <summary>
        /// 派单项目名称
        /// </summary>
        public string servicename
        {
            get;
            set;
        }

        /// <summary>
        /// 数量
        /// </summary>
        public decimal qty
        {
            // qty is decimal, so fractional quantities pass through unchanged.
            get;
            set;
        }
    }
}
