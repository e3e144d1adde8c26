/*
 * Pairs a room id with a status name string; roomid lists set before get, which has no effect.
 */
namespace Models.DtoModels
{
    public class ApiRoomAboutDto
    {
        /// <summary>
        /// 房间id
        /// </summary>
        public string roomid
        {
            set;
            get;
        }

        /// <summary>
        /// 房态名
        /// </summary>
        public string status
        {
            get;
            set;
        }
    }
}
