/*
 * A version descriptor made of public fields; Newtonsoft.Json reads and writes public fields by
 * default, so each field name is a JSON key.
 */
using Newtonsoft.Json;

namespace Models.DtoModels
{
    public class versioninfo
    {
        public int vcode;
        public string vname;
        public string remark;
        public string downaddress;
        public string updateaddress;
        //强制更新
        public int forceupdate;
        //更新日志
        public string updateinfo;
        public string cname;

        public string size;
    }
}
