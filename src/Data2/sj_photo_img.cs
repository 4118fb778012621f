/*
 * Holds img as a string alongside tjbmc and tjid. Its Table attribute lists sjid, and nothing has
 * a default.
 */
namespace Data2
{
    /// <summary>
    /// sj_photo_img
    /// </summary>
    [Table("sj_photo_img", "sjid")]
    public class sj_photo_img
    {
        public string yhid { get; set; }
        public string sjid { get; set; }
        public string img { get; set; }
        public string tjbmc { get; set; }
        public string tjid { get; set; }
    }
}
