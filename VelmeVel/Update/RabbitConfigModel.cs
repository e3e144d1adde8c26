namespace TelriVo.Update.Model
{
    /// <summary>
    /// 消息服务（RabbitMQ）连接与队列配置
    /// </summary>
    public class RabbitConfigModel
    {
        public string HostName { get; set; }

        public string UserName { get; set; }

        public string Password { get; set; }

        public int Port { get; set; }

        /// <summary>
        /// 本机队列
        /// </summary>
        public string QueueName { get; set; }

        public string ExchangeName { get; set; }

        /// <summary>
        /// 广播路由键
        /// </summary>
        public string QueueBindName1 { get; set; }

        /// <summary>
        /// 本机路由键
        /// </summary>
        public string QueueBindName4 { get; set; }

        /// <summary>
        /// 订单队列
        /// </summary>
        public string Queue2Name { get; set; }

        public string Queue2BindName1 { get; set; }
    }
}
