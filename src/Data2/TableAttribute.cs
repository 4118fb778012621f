/*
 * Declares the class-only attribute whose Name and Keys fields each model uses to name its table
 * and its key columns.
 */
using System;

namespace Data2
{
    /// <summary>
    /// 模型对应的表名和主键(yhid之后的键列)
    /// </summary>
    [AttributeUsage(AttributeTargets.Class)]
    public class TableAttribute : Attribute
    {
        public string Name;
        public string[] Keys;

        public TableAttribute(string name, params string[] keys)
        {
            Name = name;
            Keys = keys;
        }
    }
}
