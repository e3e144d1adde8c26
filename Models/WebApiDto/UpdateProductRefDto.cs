namespace Models.WebApiDto
{
    /// <summary>
    /// Every member is a string, ids included. The ref members carry the waiter's id, name, task id
    /// and turn-card number.
    /// </summary>
    public class UpdateProductRefDto
    {
        /// <summary>
        /// 房间id
        /// </summary>
        public string  roomid {get; set; }

        /// <summary>
        /// 唯一id
        /// </summary>
        public string  onlyid {get; set; }

        /// <summary>
        /// 服务员id
        /// </summary>
        public string  refid {get; set; }

        /// <summary>
        /// 服务员名字
        /// </summary>
        public string  refname {get; set; }

        /// <summary>
        /// 服务员任务id
        /// </summary>
        public string  refjobid {get; set; }

        /// <summary>
        /// 服务员轮牌号
        /// </summary>
        public string  reftlid {get; set; }


        /// <summary>
        /// 手牌Id
        /// </summary>
        public string  handcardid {get; set; }

    }
}
