namespace ExcelPlus.Net
{
    /// <summary>
    /// 报文类型：Datagram 第 7 字节
    /// </summary>
    public enum DatagramTypeEnum : byte
    {
        /// <summary>校验请求："帐号.密码.终端号"</summary>
        CheckIn = 1,
        /// <summary>确认包：时间戳为所确认的包的时间戳，内容为其大小</summary>
        Ack,
        /// <summary>上传数据</summary>
        Upload,
        /// <summary>执行指令</summary>
        Instruction,
        /// <summary>上传数据</summary>
        Upload2,
        /// <summary>远程数据库命令，由 UnknowType 区分</summary>
        RawDBCommand
    }

    /// <summary>
    /// 源AP的类型：Datagram 第 6 字节
    /// </summary>
    public enum APTypeEnum : byte
    {
        /// <summary>服务器</summary>
        Server = 1
    }

    /// <summary>
    /// 目标AP的类型：Datagram 第 8 字节
    /// </summary>
    public enum ToAPTypeEnum : byte
    {
    }

    /// <summary>
    /// RawDBCommand 报文的数据库操作：Datagram 第 9 字节
    /// </summary>
    public enum UnknownTypeEnum : byte
    {
        BeginTransaction = 1,
        CommitTransaction,
        ExecuteScalar,
        ExecuteNonQuery,
        ExecuteReader
    }
}
