/*
 * Plain serializable data holders with no logic: roleinfo carries an id, several integer flags, a
 * name, a sort value and four menu id strings, and rolemap carries only a name.
 */
using System;

namespace Models.DtoModels
{
    [Serializable]
    public class roleinfo
    {
        public long id { get; set; }
        public int stopflag { get; set; }
        public int prvi { get; set; }
        public string menuid1 { get; set; }
        public string level { get; set; }
        public string showitem { get; set; }
        public string name { get; set; }
        public string menuid { get; set; }
        public int isort { get; set; }
        public string menuid3 { get; set; }
        public int type { get; set; }
        public string menuid2 { get; set; }
    }

    [Serializable]
    public class rolemap
    {
        public string name { get; set; }
    }
}
