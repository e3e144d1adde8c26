using Models.DBModels;
using System.Collections.Generic;
#nullable enable

namespace Models.DtoModels
{
    /// <summary>
    /// 上传消费单的实体类，重要：请注意这里的字段一定不要随便改！这里跟客户端的接口完全对应！交接的时候请说清楚！
    /// </summary>
    public class UploadSaleBillModel
    {
        /// <summary>
        /// Property names here are the serialized keys the client exchanges, which is why each list
        /// carries its row type's name. Renaming a property breaks that mapping.
        /// </summary>
        private long m_id;
        /// <summary>
        /// 消费主表ID
        /// </summary>
        public long id { get { return m_id; } set { m_id = value; } }

        /// <summary>
        /// t_sale_master is not annotated nullable while the other lists are, so callers treat the
        /// master list as required. Any of the other lists may arrive null.
        /// </summary>
        private List<t_sale_master> m_t_sale_master;
        /// <summary>
        /// 消费单主表
        /// </summary>
        public List<t_sale_master> t_sale_master { get { return m_t_sale_master; } set { m_t_sale_master = value; } }

        /// <summary>
        /// 消费-产品
        /// </summary>
        public List<t_sale_product>? t_sale_product { get; set; }

        /// <summary>
        /// 消费-项目
        /// </summary>
        public List<t_sale_project>? t_sale_project { get; set; }

        /// <summary>
        /// 消费-付款
        /// </summary>
        public List<t_sale_payway>? t_sale_payway { get; set; }

        /// <summary>
        /// 房态实体类
        /// </summary>
        public List<t_sale_room>? t_sale_room { get; set; }

        /// <summary>
        /// 上单实体类
        /// </summary>
        public List<t_sale_handcard>? t_sale_handcard { get; set; }

        /// <summary>
        /// 床位实体类
        /// </summary>
        public List<t_sale_bed>? t_sale_bed { get; set; }

        /// <summary>
        /// 开单员和技师信息
        /// </summary>
        public List<t_sale_service>? t_sale_service { get; set; }

    }
}
