namespace ExcelPlus
{
    /// <summary>
    /// 按当前操作员的权限设置自己的窗口
    /// </summary>
    public interface IAuthority
    {
        void SetAuthority();
    }
}
