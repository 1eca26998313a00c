/*
 * Builds a three-button message dialog. The title and message get the same defaults as the other
 * dialogs ("Tip" for a blank title, empty text for a null message). The button argument is never
 * read, so nothing here changes the buttons.
 */
using System.Windows.Controls;

namespace ZendeRo.MessageDialog
{
    /// <summary>
    /// MessageDialogThreeButton.xaml 的交互逻辑
    /// </summary>
    public partial class MessageDialogThreeButton : UserControl
    {
        /// <summary>
        /// 默认按钮类型为OK/Cancel/Retry（“是、取消、否”）按钮对话框
        /// </summary>
        public MessageDialogThreeButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 根据指定的标题名、消息内容和按钮按钮类型显示OK/Cancel/Retry（“是、取消、否”）按钮对话框
        /// </summary>
        public MessageDialogThreeButton(string title, string msg, MessageButton button)
        {
            InitializeComponent();
            TextBlockTitle.Text = string.IsNullOrWhiteSpace(title) ? "Tip" : title;
            TextBlockMsg.Text = string.IsNullOrEmpty(msg) ? "" : msg;

        }
    }
}
