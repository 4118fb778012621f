/*
 * Sentinel values standing for database NULL: 1900-01-01 for dates, -1 for int and decimal, 255
 * for byte.
 */
using System;

namespace eroStandComm
{
    /// <summary>
    /// 表示数据库空值(NULL)的默认值: 读出NULL得此值, 写入此值存为NULL
    /// </summary>
    public static class DefaultValue
    {
        public static readonly DateTime DefaultValueForNullDate = new DateTime(1900, 1, 1);
        public const int DefaultValueForInt = -1;
        public const decimal DefaultValueForDecimal = -1;
        public const byte DefaultValueForByte = byte.MaxValue;
    }
}
