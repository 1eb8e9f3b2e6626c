using System;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.Serialization;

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

        /// <summary>
        /// Value must be a serializable type, or BinaryFormatter throws when the list is written.
        /// </summary>
        public object Value { get; set; }
    }

    /// <summary>
    /// 从网络读 ListParameters 时只认它、Parameter 和参数值中的 DBNull（以 UnitySerializationHolder 传送），
    /// 其他类型一律拒绝，报文因此不能造出任意对象
    /// </summary>
    class ListParametersBinder : SerializationBinder
    {
        public override Type BindToType(string assemblyName, string typeName)
        {
            // An unknown type name makes GetType return null, which fails every check and reaches
            // the throw. A missing assembly makes Load throw.
            Type type = Assembly.Load(assemblyName).GetType(typeName);
            // DBNull is sent as UnitySerializationHolder, which lives in DBNull's own assembly, so
            // the type is looked up there.
            if (type == typeof(ListParameters) || type == typeof(Parameter) || type == typeof(DBNull).Assembly.GetType("System.UnitySerializationHolder"))
            {
                return type;
            }
            throw new SerializationException("不接受的类型 " + typeName);
        }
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
        /// <summary>
        /// The outer list keeps the row order, and each inner list holds one row's column values.
        /// </summary>
        public List<List<object>> Values { get; set; }
    }
}
