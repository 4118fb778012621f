/*
 * Maps vw_ycf_mzgzt_grxx keyed by grid; every column is a string, so the class needs neither
 * System nor eroStandComm and sets no defaults.
 */
namespace Data2
{
    /// <summary>
    /// vw_ycf_mzgzt_grxx
    /// </summary>
    [Table("vw_ycf_mzgzt_grxx", "grid")]
    public class PregnancyHistoryView
    {
        public string yhid { get; set; }
        public string grid { get; set; }
        public string gms { get; set; }
        public string gmy { get; set; }
        public string jbs { get; set; }
        public string jws { get; set; }
        public string jzs_fq { get; set; }
        public string jzs_mq { get; set; }
        public string sss { get; set; }
        public string sxs { get; set; }
    }
}
