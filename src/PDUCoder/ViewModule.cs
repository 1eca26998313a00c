/*
 * Holds the PDU coder view's bindable state: encoding settings, input and output text, the
 * hex-input option and the tip popup. Every setter raises PropertyChanged with its own name.
 * Several setters also keep derived display values in step. StatusReport picks LabelColor and
 * ToolTip, InputHex and EnableHex pick InputHexColor, and a blank TipMessage or null TipsSender
 * forces ShowTips off. Because these setters chain, one assignment can raise several
 * notifications; setting StatusReport to true raises StatusReport, LabelColor and ToolTip.
 */
using System.ComponentModel;
using System.Windows;
using System.Windows.Media;

namespace ZendeRo.PDUCoder
{
    public class ViewModule : INotifyPropertyChanged
    {
        #region 编码设置

        private string _sca;
        public string SCA
        {
            get
            {
                return _sca;
            }
            set
            {
                _sca = value;
                OnPropertyChanged("SCA");
            }
        }

        private string _phoneNumber;
        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                _phoneNumber = value;
                OnPropertyChanged("PhoneNumber");
            }
        }

        /// <summary>
        /// The view reads 1 as UCS2 and 2 as 8-bit, and treats 0 or any other value as GSM.
        /// </summary>
        private int _format;
        public int Format
        {
            get
            {
                return _format;
            }
            set
            {
                _format = value;
                OnPropertyChanged("Format");
            }
        }

        private bool _statusReport;
        public bool StatusReport
        {
            get
            {
                return _statusReport;
            }
            set
            {
                _statusReport = value;
                OnPropertyChanged("StatusReport");
                // The flag is notified before its derived brush and tooltip change, so listeners
                // on StatusReport still see the old LabelColor.
                if (_statusReport)
                {
                    LabelColor = SystemColors.ActiveCaptionTextBrush;
                    ToolTip = "禁用状态报告";
                }
                else
                {
                    ToolTip = "启用状态报告";
                    LabelColor = SystemColors.AppWorkspaceBrush;
                }
            }
        }
        #endregion
        #region 输入输出区
        private string _smsContent;
        public string SMSContent
        {
            get
            {
                return _smsContent;
            }
            set
            {
                _smsContent = value;
                OnPropertyChanged("SMSContent");
            }
        }
        private string _output;
        public string Output
        {
            get
            {
                return _output;
            }
            set
            {
                _output = value;
                OnPropertyChanged("Output");
            }
        }
        /// <summary>
        /// The starting text matches the default false StatusReport, so it is correct before the
        /// setter ever runs.
        /// </summary>
        private string _toolTip = "启用状态报告";
        public string ToolTip
        {
            get
            {
                return _toolTip;
            }
            set
            {
                _toolTip = value;
                OnPropertyChanged("ToolTip");
            }
        }
        /// <summary>
        /// The starting grey matches the default false StatusReport, just as _toolTip does.
        /// </summary>
        private SolidColorBrush _labelColor = SystemColors.AppWorkspaceBrush;
        public SolidColorBrush LabelColor
        {
            get
            {
                return _labelColor;
            }
            set
            {
                _labelColor = value;
                OnPropertyChanged("LabelColor");
            }
        }

        private SolidColorBrush _inputHexColor = SystemColors.AppWorkspaceBrush;
        public SolidColorBrush InputHexColor
        {
            get
            {
                return _inputHexColor;
            }
            set
            {
                _inputHexColor = value;
                OnPropertyChanged("InputHexColor");
            }
        }
        private bool _inputHex;
        public bool InputHex
        {
            get
            {
                return _inputHex;
            }
            set
            {
                _inputHex = value;
                OnPropertyChanged("InputHex");
                // This setter colours by InputHex alone, while EnableHex's setter combines both
                // flags, so the brush reflects whichever of the two was set last.
                if (_inputHex)
                {
                    InputHexColor = SystemColors.ActiveCaptionTextBrush;
                }
                else
                {
                    InputHexColor = SystemColors.AppWorkspaceBrush;
                }
            }
        }

        /// <summary>
        /// Starts true so the hex option is available before any text change.
        /// </summary>
        private bool _enableHex = true;
        public bool EnableHex
        {
            get
            {
                return _enableHex;
            }
            set
            {
                _enableHex = value;
                OnPropertyChanged("EnableHex");

                // Highlighted only when both flags are on. For non-hex text the view sets InputHex
                // false and then EnableHex false, which leaves the brush grey.
                if (_enableHex && InputHex)
                {
                    InputHexColor = SystemColors.ActiveCaptionTextBrush;
                }
                else
                {
                    InputHexColor = SystemColors.AppWorkspaceBrush;
                }
            }
        }
        #endregion

        private string _tipMessage = "";
        public string TipMessage
        {
            get
            {
                return _tipMessage;
            }
            set
            {
                _tipMessage = value;
                OnPropertyChanged("TipMessage");
                // Blank text hides the tip, but non-blank text never shows it; showing is left to
                // whoever sets ShowTips.
                if (string.IsNullOrWhiteSpace(_tipMessage))
                {
                    ShowTips = false;
                }
            }
        }

        private UIElement _tipsSender;
        public UIElement TipsSender
        {
            get
            {
                return _tipsSender;
            }
            set
            {
                _tipsSender = value;
                OnPropertyChanged("TipsSender");
                // Same rule as TipMessage: a null anchor hides the tip but a non-null one does not
                // show it.
                if (_tipsSender == null)
                {
                    ShowTips = false;
                }
            }
        }

        private bool _showTips;
        public bool ShowTips
        {
            get
            {
                return _showTips;
            }
            set
            {
                _showTips = value;
                OnPropertyChanged("ShowTips");
            }
        }



        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Property names arrive as string literals, so renaming a property means updating its
        /// literal, or bindings stop refreshing.
        /// </summary>
        private void OnPropertyChanged(string propertyName)
        {
            if (PropertyChanged != null)
            {
                PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
            }
        }
    }
}
