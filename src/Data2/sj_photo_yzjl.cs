/*
 * Its Table attribute lists two names, tjbmc and tjid, the same pair that sj_photo_img carries as
 * plain strings. img is a string, and last_modified starts at
 * DefaultValue.DefaultValueForNullDate.
 */
using System;
using eroStandComm;

namespace Data2
{
    /// <summary>
    /// sj_photo_yzjl
    /// </summary>
    [Table("sj_photo_yzjl", "tjbmc", "tjid")]
    public class sj_photo_yzjl
    {
        public string yhid { get; set; }
        public string tjbmc { get; set; }
        public string tjid { get; set; }
        public string bz { get; set; }
        public string dwid { get; set; }
        public string img { get; set; }
        public DateTime last_modified { get; set; } = DefaultValue.DefaultValueForNullDate;
    }
}
