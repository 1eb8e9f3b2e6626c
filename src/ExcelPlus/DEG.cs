namespace ExcelPlus
{
    /// <summary>
    /// 无参数的委托，用于 Invoke 到界面线程
    /// </summary>
    public delegate void DEG();
}
