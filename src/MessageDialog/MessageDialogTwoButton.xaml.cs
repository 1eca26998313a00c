/*
 * Builds a two-button message dialog. It fills the title and message with the same defaults as the
 * single-button dialog and gives each button a caption and a MessageResult command parameter.
 */
using System.Windows.Controls;

namespace ZendeRo.MessageDialog
{
    /// <summary>
    /// MessageDialogTwoButton.xaml 的交互逻辑
    /// </summary>
    public partial class MessageDialogTwoButton : UserControl
    {
        /// <summary>
        /// 默认按钮类型为OK/Cancel按钮对话框
        /// </summary>
        public MessageDialogTwoButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 根据指定的标题名、消息内容和按钮按钮类型显示OK/Cancel（“确定、取消”）按钮或者RETRY/CANCEL按钮
        /// </summary>
        public MessageDialogTwoButton(string title, string msg, MessageButton button)
        {
            InitializeComponent();
            TextBlockTitle.Text = string.IsNullOrWhiteSpace(title) ? "Tip" : title;
            TextBlockMsg.Text = string.IsNullOrEmpty(msg) ? "" : msg;

            // For RetryCencel the first button becomes CANCEL (Cancel) and the second RETRY
            // (Retry). Any other value gives OK (OK) followed by CANCEL (Cancel).
            if (button == MessageButton.RetryCencel)//重试取消按钮
            {
                ButtonOK.Content = "CANCEL";
                ButtonOK.CommandParameter = MessageResult.Cancel;
                ButtonCancel.Content = "RETRY";
                ButtonCancel.CommandParameter = MessageResult.Retry;
            }
            else//OK/Cancel资源
            {
                ButtonOK.Content = "OK";
                ButtonOK.CommandParameter = MessageResult.OK;
                ButtonCancel.Content = "CANCEL";
                ButtonCancel.CommandParameter = MessageResult.Cancel;
            }
        }
    }
}
