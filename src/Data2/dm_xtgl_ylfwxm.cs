/*
 * Its Table attribute lists dm. There are no initializers, so bhlr starts false, zt starts at 0
 * and the strings start at null.
 */
namespace Data2
{
    /// <summary>
    /// dm_xtgl_ylfwxm
    /// </summary>
    [Table("dm_xtgl_ylfwxm", "dm")]
    public class dm_xtgl_ylfwxm
    {
        public string yhid { get; set; }
        public string dm { get; set; }
        public string mc { get; set; }
        public bool bhlr { get; set; }
        public int zt { get; set; }
    }
}
