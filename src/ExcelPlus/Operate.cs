using System;
using System.Collections.Generic;
namespace ExcelPlus
{
    /// <summary>
    /// 不表明任何操作
    /// </summary>
    class Operate
    {
        /// <summary>
        /// 工作簿原有的区域一，与工作簿中对应
        /// </summary>
        protected internal Range range1;
        /// <summary>
        /// 工作簿原有的区域二，与工作簿中对应
        /// </summary>
        protected internal Range range2;
        /// <summary>
        /// range1 对应的数据
        /// </summary>
        protected internal string[,] arrOld2;
        /// <summary>
        /// range2 对应的数据
        /// </summary>
        protected internal string[,] arrNew2;
        /// <summary>
        /// 执行 Undo 的前有效区域
        /// </summary>
        private Range oldRange;
        /// <summary>
        /// 执行 Undo 后的有效区域
        /// </summary>
        private Range newRange;
        /// <summary>
        /// 操作 OperateTypeEnum.DeleteOne、OperateTypeEnum.UpdateOne、OperateTypeEnum.InsertIntoOne 的原有的字符
        /// </summary>
        protected internal string strOld;
        /// <summary>
        /// 操作 OperateTypeEnum.DeleteOne、OperateTypeEnum.UpdateOne、OperateTypeEnum.InsertIntoOne 的新的字符
        /// </summary>
        protected internal string strNew;
        /// <summary>
        /// 操作 OperateTypeEnum.DeleteRange、OperateTypeEnum.UpdateRange 的原有的数据
        /// </summary>
        protected internal string[,] arrOld;
        /// <summary>
        /// 操作 OperateTypeEnum.InsertIntoRange 的新的数据
        /// </summary>
        protected internal string[,] arrNew;
        /// <summary>
        /// 获取该对象的标识符函数名
        /// </summary>
        protected internal OpName Name;
        /// <summary>
        /// 操作 OperateTypeEnum.PasteRange 的数据
        /// </summary>
        protected internal List<Cell> Cells;
        /// <summary>
        /// 区域大小 1 X 1 操作的索引即为 0，区域大小 1 X 2 操作的索引即为 1 0，2 X 1 即为 1 1，4 X 3 即为 3 2。如此类推
        /// </summary>
        protected internal int[] indexer;

        /// <summary>
        /// 与该工作簿区域对应
        /// </summary>
        protected internal Range OldRange
        {
            // OldRange is visible only within the assembly and to subclasses, while NewRange is
            // public. Both hold Range values, which are copied on every get and set.
            get { return oldRange; }
            set { oldRange = value; }
        }

        /// <summary>
        /// 获取和设置执行该操作后的有效区域
        /// </summary>
        public Range NewRange
        {
            // Setting a field on the returned Range changes only a copy. Assign a whole Range to
            // update it.
            get { return newRange; }
            set { newRange = value; }
        }
    }
}
