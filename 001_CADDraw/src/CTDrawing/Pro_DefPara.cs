using CtTool1_Univ.PropSet;
namespace CTDrawing
{
    #region 工程设置——常量定义
    /// <summary>
    /// 常量：交界面点坐标标注文字到多义线距离也标注的点间距必须小于152mm，不然绘制不出来
    /// </summary>
    public static class CopyGeneralData
    {
        /// <summary>
        /// 计算书自增计数器默认值
        /// </summary>
        public const int Zdjssfs=3999;
        /// <summary>
        /// 接头样式默认值
        /// </summary>
        public const int Jtyangs = 12;
        #endregion
    }
}
