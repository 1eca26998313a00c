/*
 * Provides a settings panel for choosing CRC parameters, either from a preset list or as custom
 * values. The view binds to a CRCSettingViewModule that owns the preset list and the current
 * selection. Each CRCParameterSetting holds one parameter set as text and raises change
 * notifications so bound controls refresh. The text box handlers keep input to at most 16
 * characters that pass the hex check, and show a popup tip when input is refused. When the
 * polynomial text changes, the bit width of the current selection is raised if the polynomial
 * needs more bits.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZendeRo.Checksum
{
    /// <summary>
    /// CRCSettingView.xaml 的交互逻辑
    /// </summary>

    public partial class CRCSettingView : UserControl
    {
        /// <summary>
        /// Public so code outside the view can read the same model the bindings use; it is also the
        /// DataContext.
        /// </summary>
        public CRCSettingViewModule ViewModule;
        /// <summary>
        /// Builds a fresh model with the full preset list, with the first entry selected.
        /// </summary>
        public CRCSettingView()
        {
            InitializeComponent();
            ViewModule = new CRCSettingViewModule();
            DataContext = ViewModule;

            // The combo box gets its items here and not from XAML; DisplayMemberPath makes each
            // entry show its Module text.
            ComboBoxModule.ItemsSource = ViewModule.CRCSettingList;
            ComboBoxModule.DisplayMemberPath = "Module";
        }

        /// <summary>
        /// Lets a caller pass in an existing model so earlier selections and edits stay in place;
        /// the model is used as given and not copied.
        /// </summary>
        public CRCSettingView(CRCSettingViewModule viewModule)
        {
            InitializeComponent();

            ViewModule = viewModule;
            DataContext = ViewModule;

            ComboBoxModule.ItemsSource = ViewModule.CRCSettingList;
            ComboBoxModule.DisplayMemberPath = "Module";
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
 
        }

        //Event of user try past string into textbox
        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            //Check data if is string
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                //Get Data of text be pastted
                string strPaste = (string)e.DataObject.GetData(typeof(string));
                // The cast assumes this handler is only attached to TextBox controls.
                TextBox textBox = (TextBox)sender;
                //Filter inputed characters,allow Hex character only, and no more than 16 characters after pasting
                if ((!Common.CharacterProcess.IsHexNumber(strPaste)) || textBox.Text.Length - textBox.SelectionLength + strPaste.Length > 16)
                {
                    PopupTips.PlacementTarget = textBox;
                    PopupTips.IsOpen = true;
                    // Cancelling the command drops the whole paste; nothing is trimmed to fit.
                    e.CancelCommand();
                }
                else
                {
                    PopupTips.IsOpen = false;
                }
            }
            else
            {
                // Data with no string form is refused without showing the tip.
                e.CancelCommand();

            }
        }

        /// <summary>
        /// Runs before each typed character reaches the box, so refused input never changes the
        /// text.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The cast assumes the handler is only attached to TextBox controls.
            TextBox textBox = (TextBox)sender;//Get sender;

            string text = textBox.Text;//Saved current text

            //Filter non-hex input, and input that would make the text longer than 16 characters
            if (!Common.CharacterProcess.IsHexNumber(e.Text) || text.Length - textBox.SelectionLength + e.Text.Length > 16)
            {
                //Current inputed charactor was unavailable; it was never inserted, so the text and cursor stay as they are
                PopupTips.PlacementTarget = textBox;
                PopupTips.IsOpen = true;
                // Setting Handled stops WPF from inserting the text.
                e.Handled = true;
            }
            else
            {
                PopupTips.IsOpen = false;
                // Accepted input also closes any tip still open from an earlier refusal.
                e.Handled = false;
            }

        }

        private void TextBoxPloy_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The width is computed from the text now in the polynomial box.
            int ploybits = Common.CRCUtil.CalculatPloyWidth(((TextBox)sender).Text);
            Common.DebugOutput.WriteLine("Ploy width:" + ploybits);
            // Skipped while BitWidth is not a decimal number, for example while the editable width
            // box is empty or holds partial text.
            int bitWidth;
            // The width is only raised, never lowered. If the computed width is 16 and BitWidth is
            // "8", BitWidth becomes "16"; if BitWidth is already "32", it stays as it is.
            if (int.TryParse(ViewModule.SelectedCRCSetting.BitWidth, out bitWidth) && ploybits > bitWidth)
            {
                // The value is written back as decimal text because BitWidth is held as a string.
                ViewModule.SelectedCRCSetting.BitWidth = ((ploybits <= 0) ? 1 : ploybits).ToString();
            }



        }

        /// <summary>
        /// Leaving the box closes the tip, so it does not stay over a control the user has left.
        /// </summary>
        private void TextBoxPloy_LostFocus(object sender, RoutedEventArgs e)
        {
            PopupTips.IsOpen = false;
        }
    }

    /// <summary>
    /// Holds the preset list and the setting the view is editing, and notifies bindings when either
    /// property is replaced.
    /// </summary>
    public class CRCSettingViewModule : INotifyPropertyChanged
    {
        /// <summary>
        /// Both constructors fill this list; it is only null if the setter was given null.
        /// </summary>
        private ObservableCollection<CRCParameterSetting> _crcSettingList;
        private CRCParameterSetting _selectedCRCSetting;
        public CRCSettingViewModule()
        {
            _crcSettingList = new ObservableCollection<CRCParameterSetting>(){
                 new CRCParameterSetting("自定义","1","0","0","0",false,false),
                 new CRCParameterSetting("CRC-4/ITU \u0008\t x4+x+1","4" ,"03","0","0",true,true),
                 new CRCParameterSetting("CRC-5/EPC \u0008\t x4+x3+1","5" ,"09","09","0",false,false),
                 new CRCParameterSetting("CRC-5/ITU \u0008\t x5+x4+x2+1","5" ,"15","0","0",true,true),
                 new CRCParameterSetting("CRC-5/USB \u0008\t x5+x2+1","5" ,"05","1F","1F",true,true),
                 new CRCParameterSetting("CRC-6/ITU \u0008\t x6+x+1","6" ,"03","0","0",true,true),
                 new CRCParameterSetting("CRC-7/MMC \u0008\t x7+x3+1","7" ,"09","0","0",false,false),

                    new CRCParameterSetting("CRC-8 \u0008\t x8+x2+x+1","8" ,"07","0","0",false,false),
                    new CRCParameterSetting("CRC-8/ITU \u0008\t x8+x2+x+1","8" ,"07","0","55",false,false),
                    new CRCParameterSetting("CRC-8/ROHC \u0008\t x8+x2+x+1","8" ,"07","FF","0",true,true),

                    new CRCParameterSetting("CRC-8/MAXIM \u0008\t x8+x5+x4+1","8" ,"31","0","0",true,true),

                    new CRCParameterSetting("CRC-16/IBM \u0008\t x16+x15+x2+1","16" ,"8005","0","0",true,true),
                    new CRCParameterSetting("CRC-16/MAXIM \u0008\t x16+x15+x2+1","16" ,"8005","0","FFFF",true,true),
                    new CRCParameterSetting("CRC-16/USB \u0008\t x16+x15+x2+1","16" ,"8005","FFFF","FFFF",true,true),
                    new CRCParameterSetting("CRC-16/MODBUS \u0008\t x16+x15+x2+1","16" ,"8005","FFFF","0",true,true),
                    
                    new CRCParameterSetting("CRC-16/CCITT \u0008\t x16+x12+x5+1","16" ,"1021","0","0",true,true),
                    new CRCParameterSetting("CRC-16/CCITT-FALSE \u0008\t x16+x12+x5+1","16" ,
                                            "1021","FFFF","0",false,false),
                    new CRCParameterSetting("CRC-16/X25 \u0008\t x16+x12+x5+1","16" ,"1021","FFFF","FFFF",true,true),
                    new CRCParameterSetting("CRC-16/XMODEM \u0008\t x16+x12+x5+1","16" ,"1021","0","0",false,false),
                    

                    new CRCParameterSetting("CRC-16/DNP \u0008\t x16+x13+x12+x11+x10+x8+x6+x5+x2+1","16" ,"3D65","0","FFFF",true,true),

                    new CRCParameterSetting("CRC-32 \u0008\t x32+x26+x23+x22+x16+x12+x11+x10+x8+x7+x5+x4+x2+x+1","32" ,"04C11DB7","FFFFFFFF","FFFFFFFF",true,true),
                    new CRCParameterSetting("CRC-32/MPEG-2 \u0008\t x32+x26+x23+x22+x16+x12+x11+x10+x8+x7+x5+x4+x2+x+1","32" ,"04C11DB7","FFFFFFFF","0",false,false)
            };
            // Starts on the custom entry.
            _selectedCRCSetting = _crcSettingList[0];
        }

        /// <summary>
        /// Rebuilds the same preset list and uses the given setting as the selection.
        /// </summary>
        public CRCSettingViewModule(CRCParameterSetting crcSetting)
        {
            _crcSettingList = new ObservableCollection<CRCParameterSetting>(){

                 new CRCParameterSetting("自定义","1","0","0","0",false,false),
                 new CRCParameterSetting("CRC-4/ITU \u0008\t x4+x+1","4" ,"03","0","0",true,true),
                 new CRCParameterSetting("CRC-5/EPC \u0008\t x4+x3+1","5" ,"09","09","0",false,false),
                 new CRCParameterSetting("CRC-5/ITU \u0008\t x5+x4+x2+1","5" ,"15","0","0",true,true),
                 new CRCParameterSetting("CRC-5/USB \u0008\t x5+x2+1","5" ,"05","1F","1F",true,true),
                 new CRCParameterSetting("CRC-6/ITU \u0008\t x6+x+1","6" ,"03","0","0",true,true),
                 new CRCParameterSetting("CRC-7/MMC \u0008\t x7+x3+1","7" ,"09","0","0",false,false),

                    new CRCParameterSetting("CRC-8 \u0008\t x8+x2+x+1","8" ,"07","0","0",false,false),
                    new CRCParameterSetting("CRC-8/ITU \u0008\t x8+x2+x+1","8" ,"07","0","55",false,false),
                    new CRCParameterSetting("CRC-8/ROHC \u0008\t x8+x2+x+1","8" ,"07","FF","0",true,true),

                    new CRCParameterSetting("CRC-8/MAXIM \u0008\t x8+x5+x4+1","8" ,"31","0","0",true,true),

                    new CRCParameterSetting("CRC-16/IBM \u0008\t x16+x15+x2+1","16" ,"8005","0","0",true,true),
                    new CRCParameterSetting("CRC-16/MAXIM \u0008\t x16+x15+x2+1","16" ,"8005","0","FFFF",true,true),
                    new CRCParameterSetting("CRC-16/USB \u0008\t x16+x15+x2+1","16" ,"8005","FFFF","FFFF",true,true),
                    new CRCParameterSetting("CRC-16/MODBUS \u0008\t x16+x15+x2+1","16" ,"8005","FFFF","0",true,true),
                    
                    new CRCParameterSetting("CRC-16/CCITT \u0008\t x16+x12+x5+1","16" ,"1021","0","0",true,true),
                    new CRCParameterSetting("CRC-16/CCITT-FALSE \u0008\t x16+x12+x5+1","16" ,
                                            "1021","FFFF","0",false,false),
                    new CRCParameterSetting("CRC-16/X25 \u0008\t x16+x12+x5+1","16" ,"1021","FFFF","FFFF",true,true),
                    new CRCParameterSetting("CRC-16/XMODEM \u0008\t x16+x12+x5+1","16" ,"1021","0","0",false,false),
                    

                    new CRCParameterSetting("CRC-16/DNP \u0008\t x16+x13+x12+x11+x10+x8+x6+x5+x2+1","16" ,"3D65","0","FFFF",true,true),

                    new CRCParameterSetting("CRC-32 \u0008\t x32+x26+x23+x22+x16+x12+x11+x10+x8+x7+x5+x4+x2+x+1","32" ,"04C11DB7","FFFFFFFF","FFFFFFFF",true,true),
                    new CRCParameterSetting("CRC-32/MPEG-2 \u0008\t x32+x26+x23+x22+x16+x12+x11+x10+x8+x7+x5+x4+x2+x+1","32" ,"04C11DB7","FFFFFFFF","0",false,false)
            };
            // The given setting is used as is, so it can be an object that is not in the list;
            // null falls back to the custom entry.
            _selectedCRCSetting = (crcSetting == null) ? _crcSettingList[0] : crcSetting;
        }

        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// Edits to the selected setting's fields raise that setting's own PropertyChanged and not
        /// this one. Only replacing the selection raises it here.
        /// </summary>
        public CRCParameterSetting SelectedCRCSetting
        {
            get
            {
                return _selectedCRCSetting;
            }

            set
            {
                _selectedCRCSetting = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("SelectedCRCSetting"));
                }
            }
        }
        public ObservableCollection<CRCParameterSetting> CRCSettingList
        {
            get
            {
                 // The constructors always fill the list, so this single-entry fallback is only
                 // reached after the setter has stored null.
                 if(_crcSettingList==null)
                 {
                     _crcSettingList = new ObservableCollection<CRCParameterSetting>(){
                 new CRCParameterSetting("自定义","1","0","0","0",false,false)
                 };
                 }

                return _crcSettingList;
            }

            set
            {
                _crcSettingList = value;
                 if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("CRCSettingList"));
                }
            }
        }

    }

    /// <summary>
    /// One CRC parameter set kept entirely as text and flags, so that text boxes can bind to it
    /// directly; parsing is left to the code that uses these values.
    /// </summary>
    public class CRCParameterSetting : INotifyPropertyChanged
    {
        private bool _reverseIn = false;
        private bool _reverseOut = false;
        private string _module = "自定义";
        private string _bitWidth = "1";
        private string _ploy = "0";
        private string _init = "0";
        private string _xorOut = "0";
        /// <summary>
        /// Set only by the constructor, from the module name, and not updated when Module changes
        /// later.
        /// </summary>
        private bool _custom = true;
        public CRCParameterSetting(string module, string bitWidth, string ploy, string init, string xor, bool reverseIn, bool reverseOut)
        {
            this._bitWidth = bitWidth;
            this._ploy = ploy;
            this._init = init;
            this._xorOut = xor;
            this._reverseIn = reverseIn;
            this._reverseOut = reverseOut;
            this._module = module;
            // The exact match on this module name is what marks the custom entry.
            if (module == "自定义")
            {
                _custom = true; ;
            }
            else
            {
                _custom = false;
            }
        }
        /// <summary>
        /// Decimal text; the view reads it with int.TryParse, so a value that does not parse is
        /// skipped instead of raising an error.
        /// </summary>
        public string BitWidth
        {
            get
            {
                return _bitWidth;
            }
            set
            {
                _bitWidth = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("BitWidth"));
                }

            }
        }
        /// <summary>
        /// Hex text of the polynomial; the view keeps it to 16 characters that pass the hex check.
        /// </summary>
        public string Ploy
        {
            get
            {
                return _ploy;
            }
            set
            {
                _ploy = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Ploy"));
                }
            }

        }
        public string INIT
        {
            get
            {
                return _init;
            }
            set
            {
                _init = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("INIT"));
                }
            }
        }
        public string XOROut
        {
            get
            {
                return _xorOut;
            }
            set
            {
                _xorOut = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("XOROut"));
                }

            }
        }
        public bool ReverseIn
        {
            get
            {
                return _reverseIn;
            }
            set
            {
                _reverseIn = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ReverseIn"));
                }

            }
        }
        public bool ReverseOut
        {
            get
            {
                return _reverseOut;
            }
            set
            {
                _reverseOut = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ReverseOut"));
                }
            }
        }
        /// <summary>
        /// Settable on its own, separately from Module, so the two can disagree after the object is
        /// built.
        /// </summary>
        public bool Custom
        {
            get
            {
                return _custom;
            }
            set
            {
                _custom = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Custom"));
                }
            }
        }
        public string Module
        {
            get
            {
                return _module;
            }
            set
            {
                _module = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Module"));
                }
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }

}
