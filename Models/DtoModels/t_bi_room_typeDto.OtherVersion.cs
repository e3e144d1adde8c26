
/*
 * Describes a room type by roomtypeid and name within spid and sid. Every member is a plain
 * auto-property, so none of them calls RaisePropertyChanged even though the class derives from
 * BaseModel.
 */
namespace Models.DtoModels
{
    public class t_bi_room_typeDto : BaseModel
    {
        #region ctor

        #endregion

        #region field
        #endregion

        #region prop
        public int spid { get; set; }
        public int sid { get; set; }

        #region 房间类型ID
        public string roomtypeid { get; set; }
        #endregion

        #region 房间类型名
        public string name { get; set; }
        #endregion

        #region 服务项目状态 0未启用 1启用 2停用
        public int? status { get; set; }
        #endregion



        #endregion
    }
}
