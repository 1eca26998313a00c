namespace ZendeRo.Theme
{
    /// <summary>
    /// ThemeWindow的数据上下文
    /// </summary>
    public class ThemeViewModule
    {
    }
}
