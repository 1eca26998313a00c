/*
 * Holds the state the main window shares with every page: a snackbar flag, its message queue and
 * four status-bar strings. Each setter stores the value and then raises PropertyChanged with the
 * property's name, so bound controls refresh. The name strings must match the property names
 * exactly, or the bindings stop updating. Setters raise the event even when the new value equals
 * the old one.
 */
using System.ComponentModel;
using MaterialDesignThemes.Wpf;

namespace ZendeRo
{
    /// <summary>
    /// 主窗口与各页面共用的绑定对象：通知助手与状态栏
    /// </summary>
    public class ItemBinding : INotifyPropertyChanged
    {
        private bool _snackBarActive = false;
        /// <summary>
        /// Created once per binding object, so every page given this object enqueues into the same
        /// queue.
        /// </summary>
        private SnackbarMessageQueue _messageQueue = new SnackbarMessageQueue();
        /// <summary>
        /// The strings start as empty rather than null, the same value Clear sets, so bound text
        /// shows nothing either way.
        /// </summary>
        private string _subName = "";
        private string _total = "";
        private string _select = "";
        private string _column = "";

        public event PropertyChangedEventHandler PropertyChanged;

        public bool SnackBarActive
        {
            get
            {
                return _snackBarActive;
            }
            set
            {
                _snackBarActive = value;
                // The event is null until some binding subscribes, so setting a property before
                // then raises nothing.
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SnackBarActive"));
                }
            }
        }

        public SnackbarMessageQueue MessageQueue
        {
            get
            {
                return _messageQueue;
            }
            set
            {
                _messageQueue = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("MessageQueue"));
                }
            }
        }

        public string SubName
        {
            get
            {
                return _subName;
            }
            set
            {
                _subName = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SubName"));
                }
            }
        }

        public string Total
        {
            get
            {
                return _total;
            }
            set
            {
                _total = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Total"));
                }
            }
        }

        public string Select
        {
            get
            {
                return _select;
            }
            set
            {
                _select = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Select"));
                }
            }
        }

        public string Column
        {
            get
            {
                return _column;
            }
            set
            {
                _column = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Column"));
                }
            }
        }

        /// <summary>
        /// 清空状态栏
        /// </summary>
        public void Clear()
        {
            // Each assignment goes through its setter, so four PropertyChanged events fire. The
            // snackbar flag and queue are left as they are.
            SubName = "";
            Total = "";
            Select = "";
            Column = "";
        }
    }
}
