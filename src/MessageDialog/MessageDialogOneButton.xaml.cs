/*
 * Builds a single-button message dialog: each constructor fills the title and message text blocks,
 * and sets the one button's caption and the MessageResult carried as its command parameter.
 */
using System.Windows.Controls;

namespace ZendeRo.MessageDialog
{
    /// <summary>
    /// MessageDialogOneButton.xaml 的交互逻辑
    /// </summary>
    public partial class MessageDialogOneButton : UserControl
    {
        /// <summary>
        /// 默认按钮类型为OK按钮
        /// </summary>
        public MessageDialogOneButton()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 根据指定的标题名和消息内容，显示一个OK按钮
        /// </summary>
        public MessageDialogOneButton(string title, string msg)
        {
            InitializeComponent();
            // A null, empty or whitespace-only title falls back to "Tip". The message only swaps
            // null for an empty string, so whitespace-only text is kept as given.
            TextBlockTitle.Text = string.IsNullOrWhiteSpace(title) ? "Tip" : title;
            TextBlockMsg.Text = string.IsNullOrEmpty(msg) ? "" : msg;

            ButtonOK.Content = "OK";
            ButtonOK.CommandParameter = MessageResult.OK;
        }

        /// <summary>
        /// 根据指定的标题名、消息内容和按钮按钮类型显示对话框（只有一个按钮）
        /// </summary>
        public MessageDialogOneButton(string title, string msg, MessageButton button)
        {
            InitializeComponent();
            TextBlockTitle.Text = string.IsNullOrWhiteSpace(title) ? "Tip" : title;
            TextBlockMsg.Text = string.IsNullOrEmpty(msg) ? "" : msg;

            // Only Cancel and Retry change the button. Every other MessageButton value, including
            // those naming several buttons, yields the OK caption with MessageResult.OK.
            switch (button)
            {
                case MessageButton.Cancel://一个取消按钮
                    {
                        ButtonOK.Content = "CANCEL";
                        ButtonOK.CommandParameter = MessageResult.Cancel;
                        break;
                    }
                case MessageButton.Retry://重试
                    {
                        ButtonOK.Content = "RETRY";
                        ButtonOK.CommandParameter = MessageResult.Retry;
                        break;
                    }
                default://OK按钮
                    {
                        ButtonOK.Content = "OK";
                        ButtonOK.CommandParameter = MessageResult.OK;
                        break;
                    }
            }
        }
    }
}
