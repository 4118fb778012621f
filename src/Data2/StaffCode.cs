namespace Data2
{
    /// <summary>
    /// 人员代码 dm_xtgl_rydm
    /// </summary>
    public class StaffCode
    {
        public string ryid { get; set; }
        public string xm { get; set; }
    }
}
