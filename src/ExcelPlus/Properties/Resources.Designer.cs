namespace ExcelPlus.Properties
{
    /// <summary>
    /// 强类型的资源类，读取 Resources.resx
    /// </summary>
    internal class Resources
    {
        private static global::System.Resources.ResourceManager resourceMan;

        internal static global::System.Resources.ResourceManager ResourceManager
        {
            get
            {
                if (resourceMan == null)
                {
                    resourceMan = new global::System.Resources.ResourceManager("ExcelPlus.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        internal static global::System.Drawing.Bitmap _7_48
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("_7_48"); }
        }

        internal static global::System.Drawing.Bitmap 未标题_1_拷贝
        {
            get { return (global::System.Drawing.Bitmap)ResourceManager.GetObject("未标题_1_拷贝"); }
        }
    }
}
