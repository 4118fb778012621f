/*
 * Holds one JSON item as six strings; xh is text here, unlike the int xh on LabOrderItem and
 * LabResultJson, so moving it across needs a conversion.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class LabItemReport
    {
        public string ckbz { get; set; }
        public string dw { get; set; }
        public string jg { get; set; }
        public string pj { get; set; }
        public string xh { get; set; }
        public string xmmc { get; set; }
    }
}
