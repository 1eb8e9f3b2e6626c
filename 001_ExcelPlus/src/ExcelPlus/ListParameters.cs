using System;
using System.Collections.Generic;

namespace ExcelPlus
{
    /// <summary>
    /// 带参数的命令文本，BinaryFormatter 序列化后随 RawDBCommand 报文传送
    /// </summary>
    [Serializable]
    public class ListParameters : List<Parameter>
    {
        public string CommandText { get; set; }
    }

    [Serializable]
    public class Parameter
    {
        public string Name { get; set; }

        public object Value { get; set; }
    }

    /// <summary>
    /// ExecuteScalar 的结果
    /// </summary>
    [Serializable]
    public class ObjectValue
    {
        public object Value { get; set; }
    }

    /// <summary>
    /// ExecuteReader 的结果：每行一个值列表
    /// </summary>
    [Serializable]
    public class RawData
    {
        public List<List<object>> Values { get; set; }
    }
}
