namespace ExcelPlus
{
    /// <summary>
    /// 表格操作的类型
    /// </summary>
    enum OperateTypeEnum
    {
        /// <summary>
        /// Members take the values 0 to 6 in declaration order, so inserting or reordering shifts
        /// their numbers.
        /// </summary>
        DeleteOne,
        UpdateOne,
        InsertIntoOne,
        DeleteRange,
        UpdateRange,
        InsertIntoRange,
        PasteRange
    }

    /// <summary>
    /// 操作对象的标识符函数名
    /// </summary>
    enum OpName
    {
    }
}
