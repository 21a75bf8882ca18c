namespace Booster.Security
{
    /// <summary>
    /// 虚拟密码键盘的色彩方案
    /// </summary>
    public enum SoftKeyboardColorStyles
    {

        /// <summary>
        /// 默认亮紫色
        /// </summary>
        Default,
        /// <summary>
        /// 纯白色
        /// </summary>
        White,
        /// <summary>
        /// 亮金黄色
        /// </summary>
        Gold,
        /// <summary>
        /// 艳红色
        /// </summary>
        Red,
        /// <summary>
        /// 黄绿色
        /// </summary>
        Green,
        /// <summary>
        /// 蓝色
        /// </summary>
        Blue,
        /// <summary>
        /// 黑色
        /// </summary>
        Black,
        /// <summary>
        /// 灰色
        /// </summary>
        Gray
    }
}
