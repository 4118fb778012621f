/*
 * Maps dm_xtgl_icd keyed on dm; leaf is a bool, so it is false unless set.
 */
namespace Data2
{
    /// <summary>
    /// dm_xtgl_icd
    /// </summary>
    [Table("dm_xtgl_icd", "dm")]
    public class IcdCode
    {
        public string yhid { get; set; }
        public string dm { get; set; }
        public string lb { get; set; }
        public bool leaf { get; set; }
        public string mc { get; set; }
    }
}
