/*
 * Connects to a RabbitMQ broker and turns incoming JSON messages into calls to
 * ReceiveMethod.ReceiveData. The constructor derives the queue name and routing keys from the
 * account, store code and machine number, and reads the broker host from a stored parameter.
 * Receive2 then opens the connection, declares and binds the queue, and hands each delivery to the
 * thread pool for decoding, logging and dispatch. Stop closes the channel and connection, ignoring
 * errors, and is the counterpart of Receive2.
 */
using TelriVo.Update.Model;
using ComBusinessLayer.BaseBusiness;
using ComBusinessLayer.IBaseBusiness;
using Models.DBModels;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using RabbitMQ.Client;
using RabbitMQ.Client.Events;
using SeviceLayer;
using System;
using System.Text;
using System.Threading;

namespace VelmeVel.Update
{
    public class RabbitService
    {
        //声明
        private RabbitConfigModel RabbitConfig;

        public int writeLog = 0;
        //声明私有变量
        private RabbitMQ.Client.IConnection connection;
        private RabbitMQ.Client.IModel channel;

        /// <summary>
        /// 开启和关闭持续标志：true为开启
        /// </summary>
        public bool isContinue = true;

        IParamBusiness paramBusiness = new ComBusinessLayer.BaseBusiness.ParamBusiness();

        /// <summary>
        /// Prefix of the per-store routing key; messages whose key starts with it are always
        /// logged, whatever writeLog says.
        /// </summary>
        string Queue2Key = "save.yxx.";

        /// <summary>
        /// 构造函数
        /// </summary>
        public RabbitService(string account, string storecode, string machno, int log)
        {
            RabbitConfig = new TelriVo.Update.Model.RabbitConfigModel();

            RabbitConfig.HostName =GetHostName();
            RabbitConfig.UserName = "YOUR_RABBITMQ_USER";
            RabbitConfig.Password = "YOUR_RABBITMQ_PASSWORD";
            RabbitConfig.Port = 5672;

            // Each part is trimmed, so for account "A", store "S" and machine "M" the queue is
            // "A-S-M" and the machine routing key below is "yxx.A.S.M".
            RabbitConfig.QueueName = account.Trim() + "-" + storecode.Trim() + "-" + machno.Trim();
        

            RabbitConfig.ExchangeName = "yxx";
            RabbitConfig.QueueBindName1 = "yxx";
            RabbitConfig.QueueBindName4 = "yxx." + account.Trim() + "." + storecode.Trim() + "." + machno.Trim();

            RabbitConfig.Queue2Name = "queue2-" + account.Trim() + "-" + storecode.Trim();
            // For account "A" and store "S" this gives "save.yxx.A.S", one key per store that is
            // the same for all of its machines.
            RabbitConfig.Queue2BindName1 = Queue2Key + account.Trim() + "." + storecode.Trim();


            this.writeLog = log;
        }

        /// <summary>
        /// 接收服务
        /// </summary>
        public void Receive2(int vertype)
        {
            try
            {
                // 创建连接工厂
                ConnectionFactory factory = new ConnectionFactory();

                factory.HostName = RabbitConfig.HostName;
                factory.UserName = RabbitConfig.UserName;
                factory.Password = RabbitConfig.Password;
                factory.Port = RabbitConfig.Port;

                // Automatic and topology recovery let the client reconnect and redeclare the queue
                // and bindings after a network drop; TimeSpan(long) counts 100-nanosecond ticks,
                // so 10000L is one millisecond between attempts.
                factory.AutomaticRecoveryEnabled = true;
                factory.TopologyRecoveryEnabled = true;
                factory.NetworkRecoveryInterval = new TimeSpan(10000L);

                // 创建连接
                connection = factory.CreateConnection();

                //创建通道
                channel = connection.CreateModel();

                //创建一个队列 
                channel.QueueDeclare(queue: RabbitConfig.QueueName, durable: false, exclusive: false, autoDelete: true, arguments: null);

                //旧的队列绑定
                channel.QueueBind(queue: RabbitConfig.QueueName, exchange: RabbitConfig.ExchangeName, routingKey: RabbitConfig.QueueBindName1);
                //新的队列绑定
                channel.QueueBind(queue: RabbitConfig.QueueName, exchange: RabbitConfig.ExchangeName, routingKey: RabbitConfig.QueueBindName4);

                var consumer = new EventingBasicConsumer(channel);
                channel.BasicConsume(queue: RabbitConfig.QueueName, autoAck: true, consumer: consumer);

                //订阅消息到达事件
                consumer.Received += (model, ea) =>
                {
                    // The body is copied to an array before queuing because the delivery buffer is
                    // only valid during the event callback.
                    var body = ea.Body.ToArray();
                    //调用线程池线程
                    ThreadPool.UnsafeQueueUserWorkItem(state =>
                    {
                        try
                        {
                            var routkey = ea.RoutingKey;
                            var message = Encoding.UTF8.GetString(body);

                            // Every message is logged when writeLog is 1; otherwise only messages
                            // whose routing key starts with Queue2Key are logged.
                            if (writeLog == 1 || (!string.IsNullOrWhiteSpace(routkey) && routkey.StartsWith(Queue2Key)))
                            {
                                Log4NetService.NotesToFile("Rabbit RoutingKey=" + routkey + ", 数据：" + message);
                            }
                            // JSON that is not an object makes this cast throw, which the catch
                            // below logs; a null result, as for empty text, is skipped.
                            JObject json = (JObject)JsonConvert.DeserializeObject(message);
                            if (json != null)
                            {
                                VelmeVel.Update.ReceiveMethod.ReceiveData(vertype, json, ea.RoutingKey);
                            }
                        }
                        catch (Exception ex)
                        {
                            Log4NetService.NotesToFile("rabbit consumer.Received异常：" + ex.ToString());
                        }
                        finally
                        {
                            if (ea.RoutingKey.StartsWith(Queue2Key))
                            {
                                //订单队列
                                var channelInner = ((EventingBasicConsumer)model).Model;
                                //手动ACK
                                channelInner.BasicAck(ea.DeliveryTag, false);
                            }
                        }

                    }, null);

                };
            }
            catch (Exception ex)
            {
                SeviceLayer.Log4NetService.NotesToFile("rabbit Receive2异常：" + ex.ToString());
            }
        }

        /// <summary>
        ///获取远程地址 
        /// </summary>
        /// <returns></returns>
        private string GetHostName()
        {
            // Reads the broker address from the parameter table; a missing or blank value falls
            // back to the fixed default host.
            t_bi_parameter param = paramBusiness.GetParameter(0, ComBusinessLayer.BaseBusiness.Constants.RabbitMQServerIP, "");
            if (param != null && !string.IsNullOrWhiteSpace(param.value))
            {
                return param.value;
            }
            else
            {
                return "test.mq-host.example";
            }
        }

        /// <summary>
        /// 关闭通道与连接
        /// </summary>
        public void Stop()
        {
            this.isContinue = false;
            // The channel closes before the connection, and each Close is wrapped separately so a
            // failure on one still lets the other run; both are skipped if Receive2 never created
            // them.
            if (this.channel != null)
            {
                try
                {
                    this.channel.Close();
                }
                catch { }
            }
            if (this.connection != null)
            {
                try { this.connection.Close(); }
                catch { }
            }
        }
    }
}
