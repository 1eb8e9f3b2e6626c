namespace DrameLio.Net
{
    /// <summary>
    /// 发送循环的共享状态
    /// </summary>
    static class qwert105
    {
        /// <summary>引擎已释放</summary>
        public static bool qwert96;
        /// <summary>正在发送一批数据</summary>
        public static bool qwert99;
        /// <summary>该批发送的包数</summary>
        public static int qwert100;
        /// <summary>该批收到的确认包数</summary>
        public static int qwert102;
        /// <summary>未能发送的行数</summary>
        public static int qwert103;
    }
}
