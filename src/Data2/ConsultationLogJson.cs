/*
 * A plain property bag with no Table attribute and no yhid; bsmc holds a selectJson object rather
 * than a string.
 */
namespace Data2
{
    /// <summary>
    /// JSON数据项
    /// </summary>
    public class ConsultationLogJson
    {
        public selectJson bsmc { get; set; }
        public string key { get; set; }
        public string lbmc { get; set; }
        public string sm { get; set; }
        public int xh { get; set; }
        public bool zy { get; set; }
    }
}
