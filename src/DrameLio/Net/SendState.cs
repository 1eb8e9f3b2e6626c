namespace DrameLio.Net
{
    /// <summary>
    /// 发送循环的共享状态
    /// </summary>
    static class SendState
    {
        /// <summary>引擎已释放</summary>
        public static bool EngineDisposed;
        /// <summary>正在发送一批数据</summary>
        public static bool Sending;
        /// <summary>该批发送的包数</summary>
        public static int BatchSent;
        /// <summary>该批收到的确认包数</summary>
        public static int BatchAcked;
        /// <summary>未能发送的行数</summary>
        public static int UnsentRows;
    }
}
