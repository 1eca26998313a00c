/*
 * Lists the button sets a message dialog can show and the three results it can return for all six
 * sets.
 */
namespace ZendeRo.MessageDialog
{
    /// <summary>
    /// 对话框按钮类型
    /// </summary>
    public enum MessageButton
    {
        OK,
        OKCapsule,
        Retry,
        OKCancelRetry,
        Cancel,
        RetryCencel
    }

    /// <summary>
    /// 对话框返回结果
    /// </summary>
    public enum MessageResult
    {
        OK,
        Cancel,
        Retry
    }
}
