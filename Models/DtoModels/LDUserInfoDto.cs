/*
 * Plain record of a user's identifiers, name, job id and head image reference, with no behaviour.
 */
namespace Models.DtoModels
{
    public class LDUserInfoDto
    {
        public  string jobid { get; set; }
        public  string code { get; set; }
        public string tlid { get; set; }
        public string name { get; set; }
        public  int spid { get; set; }
        public string userid { get; set; }
        public int sid { get; set; }
        public string headimg { get; set; }
    }

}
