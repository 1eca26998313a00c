/*
 * Holds the title, message and result of a message dialog for data binding. Each setter stores the
 * value and then raises PropertyChanged with the property's name. Bound views therefore refresh
 * after every assignment, even when the new value equals the old one.
 */
using System.ComponentModel;

namespace ZendeRo.MessageDialog
{
    /// <summary>
    /// 消息提示对话框数据对象
    /// </summary>
    public class MessageDialogViewModule : INotifyPropertyChanged
    {
        /// <summary>
        /// 对话框标题
        /// </summary>
        private string _title;
        /// <summary>
        /// 消息内容
        /// </summary>
        private string _message;
        /// <summary>
        /// 对话框返回结果
        /// </summary>
        private MessageResult _result;

        /// <summary>
        /// 属性变更通知事件
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// 对话框标题
        /// </summary>
        public string Title
        {
            get
            {
                return _title;
            }
            set
            {
                _title = value;
                // Copying the event into a local before the null check means a handler removed
                // between the check and the call cannot cause a null invocation.
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Title"));
                }
            }
        }

        /// <summary>
        /// 消息内容
        /// </summary>
        public string Message
        {
            get
            {
                return _message;
            }
            set
            {
                _message = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Message"));
                }
            }
        }

        /// <summary>
        /// 对话框返回结果
        /// </summary>
        public MessageResult Result
        {
            get
            {
                return _result;
            }
            set
            {
                // Result notifies the same way as Title and Message, so listeners see the chosen
                // MessageResult as soon as it is assigned.
                _result = value;
                PropertyChangedEventHandler handler = PropertyChanged;
                if (handler != null)
                {
                    handler(this, new PropertyChangedEventArgs("Result"));
                }
            }
        }
    }
}
