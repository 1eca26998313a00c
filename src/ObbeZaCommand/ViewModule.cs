/*
 * Holds the bindable state of one screen: phone number, input and output text, a format value, two
 * option flags and a popup tip. Each setter stores its value and raises PropertyChanged with the
 * property name. Some setters also change other properties: the flags choose label and
 * hex-indicator brushes, and clearing the tip text or its target hides the tip. Brushes start with
 * the system workspace brush, and the active-caption text brush marks an option as on.
 */
using System.Windows;
using System.Windows.Media;
using System.ComponentModel;
using ZendeRo.Common;

namespace ZendeRo.ObbeZaCommand
{
    public class ViewModule : INotifyPropertyChanged
    {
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
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("LabelColor"));
                }
            }
        }
        /// <summary>
        /// Exposed as an int for binding, while an SMSFormat value is stored underneath.
        /// </summary>
        public int Format
        {
            get
            {
                return (int)_format;
            }
            set
            {
                // Negative values are stored as 0, so -3 becomes 0. Values above the enum's range
                // are kept, because the cast does not check them.
                _format = (SMSFormat)((value < 0) ? 0 : value);
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Format"));
                }
            }
        }
        private string _phoneNumber = "";
        public string PhoneNumber
        {
            get
            {
                return _phoneNumber;
            }
            set
            {
                _phoneNumber = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("PhoneNumber"));
                }
            }
        }
        private string _input = "";
        public string Input
        {
            get
            {
                return _input;
            }

            set
            {
                _input = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Input"));
                }
            }
        }
        private string _output = "";
        public string Output
        {
            get
            {
                return _output;
            }
            set
            {
                _output = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Output"));
                }
            }
        }
        private bool _isAddSpace = false;
        public bool IsAddSpace
        {
            get
            {
                return _isAddSpace;
            }
            // Sets LabelColor before raising its own notification, so bindings see the new brush
            // first.
            set
            {
                _isAddSpace = value;
                if (_isAddSpace)
                {
                    LabelColor = SystemColors.ActiveCaptionTextBrush;
                }
                else
                {
                    LabelColor = SystemColors.AppWorkspaceBrush;
                }

                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("IsAddSpace"));
                }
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
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("InputHexColor"));
                }
            }
        }
        private bool _inputHex = false;
        public bool InputHex
        {
            get
            {
                return _inputHex;
            }
            // The brush here depends only on InputHex. EnableHex is not checked, so turning
            // InputHex on marks the indicator even while EnableHex is false.
            set
            {
                _inputHex = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("InputHex"));
                }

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
        private bool _enableHex = true;
        public bool EnableHex
        {
            get
            {
                return _enableHex;
            }
            // Marks the indicator only when both EnableHex and InputHex are true, so turning hex
            // off always clears the marking.
            set
            {
                _enableHex = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("EnableHex"));
                }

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
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TipMessage"));
                }

                // Blank or whitespace-only text hides the tip. Non-blank text does not show it;
                // ShowTips has to be set on its own.
                if (string.IsNullOrWhiteSpace(_tipMessage))
                {
                    ShowTips = false;
                }
            }
        }
        private UIElement _tipsSender = null;
        public UIElement TipsSender
        {
            get
            {
                return _tipsSender;
            }
            set
            {
                _tipsSender = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TipsSender"));
                }

                // Clearing the target also hides the tip, so the tip never stays open without
                // something to place it against.
                if (null == _tipsSender)
                {
                    ShowTips = false;
                }
            }
        }
        private bool _showTips = false;
        public bool ShowTips
        {
            get
            {
                return _showTips;
            }
            set
            {
                _showTips = value;
                if (null != PropertyChanged)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ShowTips"));
                }
            }
        }
        /// <summary>
        /// Backing field for Format; it is declared after the properties but is set before any
        /// setter runs.
        /// </summary>
        private SMSFormat _format = SMSFormat.StandardASCII;

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
