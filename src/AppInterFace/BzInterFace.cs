using System;
using System.Collections.Generic;
using Data2;
using Newtonsoft.Json.Linq;

namespace AppInterFace
{
    public class BzInterFace
    {
        public static List<I_Patiens> BZ_IO_PatienList(loginCzy Czy, JArray paraJarr) { throw new NotImplementedException(); }

        protected void BaseInitJbqkOne() { throw new NotImplementedException(); }

        protected void AddTheStatistics(MaternityBasicRecord model) { throw new NotImplementedException(); }
    }
}
