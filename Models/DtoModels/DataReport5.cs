namespace Models.DtoModels
{
    /// <summary>
    /// One project's report row: amount and quantity for each project id.
    /// </summary>
    public class DataReport5
    {
        /// <summary>
        /// 项目id
        /// </summary>
        public string projectid { get; set; }
        /// <summary>
        /// 项目名称
        /// </summary>
        public string projectname { get; set; }
        /// <summary>
        /// 项目金额
        /// </summary>
        public decimal projectamt { get; set; }
        /// <summary>
        /// 项目数量
        /// </summary>
        public decimal projectqty { get; set; }
    }
}
