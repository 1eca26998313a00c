/*
 * Computes checksums and hashes of hex data typed or pasted into a WPF input box. Typing and
 * pasting are filtered to hex digits. One click handler strips whitespace, turns the text into
 * bytes and branches on the clicked button's Name to CRC (with parameters from a dialog), LRC,
 * BCC, MD5, a fixed-parameter CRC for AA55 frames, TCP/IP parsing or a checksum. Numeric results
 * are written to ViewModule as hex, decimal and binary strings in host and swapped byte order, and
 * ViewModule raises PropertyChanged for each one. Caret, selection and length counts go to the
 * shared ItemBinding, and status text goes out through its snackbar queue.
 */
using ZendeRo.Common;
using MaterialDesignThemes.Wpf;
using System;
using System.ComponentModel;
using System.Net;
using System.Security.Cryptography;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace ZendeRo.Checksum
{
    //计算器控件
    public partial class View : UserControl
    {
        /// <summary>
        /// Shared status object supplied by the host. With the parameterless constructor it stays
        /// null until Binding is set, and TextBoxInput_TextChanged returns early in that case.
        /// </summary>
        private ItemBinding _binding;

        /// <summary>
        /// Built once per View and shown again on every CRC click, so each time the same view model
        /// instance is read after the dialog closes.
        /// </summary>
        private CRCSettingView CRCSettingDialog = new CRCSettingView(new CRCSettingViewModule());

        //构造函数
        public View()
        {
            // Leaves Binding null; it has to be assigned before the handlers that dereference it
            // run.
            InitializeComponent();
        }

        public View(ItemBinding iBinding)
        {
            InitializeComponent();
            _binding = iBinding;
        }

        //传递绑定
        public ItemBinding Binding
        {
            get { return _binding; }
            // Handlers read the field on each event, so a replaced object takes effect from the
            // next event.
            set { _binding = value; }
        }

        //通知助手显示消息
        private void ShowSnackBarMessage(string msg)
        {
            //关闭通知助手
            Binding.SnackBarActive = false;

            // Disposing the old queue and creating a new one means each call starts from a fresh
            // queue that holds only this message, not one waiting behind earlier messages.
            Binding.MessageQueue.Dispose();
            Binding.MessageQueue = new SnackbarMessageQueue();
            Binding.MessageQueue.Enqueue(msg);

            Binding.SnackBarActive = false;
        }

        //显示提示
        private void ShowTips(UIElement parent, string tips)
        {
            // Message first, then sender, then the flag. The TipMessage and TipsSender setters can
            // force ShowTips off, so the final assignment below decides. Passing (null, null)
            // hides the tip.
            ViewModule.TipMessage = tips;
            ViewModule.TipsSender = parent;
            if (parent != null && !string.IsNullOrWhiteSpace(tips))
                ViewModule.ShowTips = true;
            else
                ViewModule.ShowTips = false;
        }

        /// <summary>
        /// Shares the vertical space below the MD5 output box between the input box and the IP
        /// parse box. It runs on every size change of the control or of the input box.
        /// </summary>
        private void Resize()
        {
            //计算最大高度
            Point textBoxOutPoint = TextBoxOutMD5.TranslatePoint(new Point(), this);
            double textBoxOutLocalY = textBoxOutPoint.Y;
            double textBoxOutHeight = TextBoxOutMD5.ActualHeight;
            double textBoxInputHeight = TextBoxInput.ActualHeight;
            double cardHeight = RootCard.ActualHeight;
            double thisHeight = ActualHeight;
            double rootCardPaddingBottom = RootCard.Padding.Bottom;

            // thisHeight cancels out, so this equals cardHeight - Y - paddingBottom + inputHeight
            // - outHeight. For example, card 600, Y 400, padding 16, input 100 and output 60 give
            // 600 - 400 - 16 + 100 - 60 = 224.
            double realHeight = thisHeight - textBoxOutLocalY - rootCardPaddingBottom - (thisHeight - cardHeight) + textBoxInputHeight - textBoxOutHeight;

            DebugOutput.WriteLine("TextBoxOut在Window中的Y坐标: " + textBoxOutLocalY);
            DebugOutput.WriteLine("TextBoxOut实际高度: " + textBoxOutHeight);
            DebugOutput.WriteLine("TextBoxInput实际高度: " + textBoxInputHeight);
            DebugOutput.WriteLine("父控件RootCard实际高度: " + cardHeight);
            DebugOutput.WriteLine("Window实际高度: " + thisHeight);
            DebugOutput.WriteLine("父控件RootCard下边距: " + rootCardPaddingBottom);
            DebugOutput.WriteLine("实际可用高度: " + realHeight);

            // With 224 available, the input box is capped at 112 and the IP parse box gets 224
            // minus the input's current height: 224 - 100 = 124. Setting Height to NaN returns the
            // input box to auto sizing, so it grows with its content up to MaxHeight.
            TextBoxInput.MaxHeight = realHeight / 2;
            TextBoxOutIPParse.MaxHeight = realHeight - TextBoxInput.ActualHeight;
            // Uses the control's Width property, which is NaN (auto) unless it is set explicitly.
            TextBoxOutIPParse.Width = Width;
            TextBoxInput.Height = double.NaN;
        }

        /// <summary>
        /// Shared by all calculation buttons and dispatched on the button's Name. It is async
        /// because the CRC branch awaits the settings dialog.
        /// </summary>
        private async void ButtonCheckSum_Click(object sender, RoutedEventArgs e)
        {
            // Empty or whitespace-only input stops here, before any conversion.
            if (string.IsNullOrWhiteSpace(ViewModule.Input))
            {
                ShowSnackBarMessage("请输入待计算的Hex串！");
                return;
            }

            // Removes every whitespace character, so "12 34\r\n56" becomes "123456" before it is
            // turned into bytes.
            string input = Regex.Replace(ViewModule.Input, @"\s", "");

            //是否为按钮点击
            if (sender is Button button)
            {
                //CRC
                if (button.Name == "ButtonCRC")
                {
                    if (CRCSettingDialog != null)
                    {
                        // Shows the dialog in the DialogHost named "RootDialog" and resumes when
                        // it closes. The result is the close parameter, or null if none was given.
                        object dialogresult = await DialogHost.Show(CRCSettingDialog, "RootDialog"); //呼出对话框
                        CRCParameterSetting selectedCRCSetting = CRCSettingDialog.ViewModule.SelectedCRCSetting;
                        // Only a true bool result with a selected setting computes. Anything else
                        // falls through to the "not set" message.
                        if (dialogresult != null && (bool)dialogresult && selectedCRCSetting != null)
                        {
                            DebugOutput.WriteLine("Module: " + selectedCRCSetting.Module);
                            DebugOutput.WriteLine("BitWidth: " + selectedCRCSetting.BitWidth);
                            DebugOutput.WriteLine("Ploy: " + selectedCRCSetting.Ploy);
                            DebugOutput.WriteLine("INIT: " + selectedCRCSetting.INIT);
                            DebugOutput.WriteLine("XorOut: " + selectedCRCSetting.XOROut);
                            DebugOutput.WriteLine("ReverseIn: " + selectedCRCSetting.ReverseIn);
                            DebugOutput.WriteLine("ReverseOut: " + selectedCRCSetting.ReverseOut);

                            var output = CRCUtil.CRC(CharacterProcess.HexStringToBytes(input), selectedCRCSetting.BitWidth, selectedCRCSetting.Ploy, selectedCRCSetting.INIT, selectedCRCSetting.XOROut, selectedCRCSetting.ReverseIn, selectedCRCSetting.ReverseOut);
                            // The CRC result width follows the configured bit width, so a
                            // 16-bit CRC of 0x0012 is shown as "0012", and "1200" big-endian.
                            int bitWidth = Convert.ToInt32(selectedCRCSetting.BitWidth);
                            // Bit width sets the display width. Up to 8 bits gives two hex digits,
                            // and both orders are the same because one byte has no order. 9–16
                            // bits gives four digits, 17–32 gives eight, and above 32 gives
                            // sixteen.
                            if (bitWidth <= 8)
                            {
                                ViewModule.OutHexLit = output.ToString("X2");
                                ViewModule.OutHexBig = output.ToString("X2");
                                ViewModule.OutDecLit = output.ToString("d");
                                ViewModule.OutDecBig = output.ToString("d");
                                ViewModule.OutBinLit = Convert.ToString((long)output, 2);
                                ViewModule.OutBinBig = Convert.ToString((long)output, 2);
                            }
                            else if (bitWidth <= 16)
                            {
                                // The cast keeps the low 16 bits. Going through Int16 keeps the
                                // bit pattern, so a value such as 0xABCD becomes a negative short,
                                // is swapped to 0xCDAB and is cast back unchanged in bits.
                                ushort num16 = (ushort)output;
                                ViewModule.OutHexLit = num16.ToString("X4");
                                ViewModule.OutDecLit = num16.ToString("d");
                                ViewModule.OutBinLit = Convert.ToString(num16, 2);
                                num16 = (ushort)IPAddress.HostToNetworkOrder((Int16)num16);
                                ViewModule.OutHexBig = num16.ToString("X4");
                                ViewModule.OutDecBig = num16.ToString("d");
                                ViewModule.OutBinBig = Convert.ToString(num16, 2);
                            }
                            else if (bitWidth <= 32)
                            {
                                uint num32 = (uint)output;
                                ViewModule.OutHexLit = num32.ToString("X8");
                                ViewModule.OutDecLit = num32.ToString("d");
                                ViewModule.OutBinLit = Convert.ToString(num32, 2);
                                // On a little-endian host 0x12345678 becomes 0x78563412. On a
                                // big-endian host HostToNetworkOrder returns the value as is, so
                                // both columns match.
                                num32 = (uint)IPAddress.HostToNetworkOrder((int)num32);
                                ViewModule.OutHexBig = num32.ToString("X8");
                                ViewModule.OutDecBig = num32.ToString("d");
                                ViewModule.OutBinBig = Convert.ToString(num32, 2);
                            }
                            else
                            {
                                // Widths above 32 use all 64 bits. Binary goes through long, so a
                                // value with the top bit set prints as 64 binary digits.
                                ViewModule.OutHexLit = output.ToString("X16");
                                ViewModule.OutDecLit = output.ToString("d");
                                ViewModule.OutBinLit = Convert.ToString((long)output, 2);
                                output = (ulong)IPAddress.HostToNetworkOrder((long)output);
                                ViewModule.OutHexBig = output.ToString("X16");
                                ViewModule.OutDecBig = output.ToString("d");
                                ViewModule.OutBinBig = Convert.ToString((long)output, 2);
                            }

                            ShowSnackBarMessage("CRC计算成功");
                        }
                        else
                        {
                            ShowSnackBarMessage("未设置CRC参数！");
                        }

                        // Logged after every dialog close, with a null result written as the text
                        // "null".
                        DebugOutput.WriteLine("接收到对话框结果: " + (dialogresult ?? "null"));
                    }
                    else
                    {
                        ShowSnackBarMessage("打开CRC参数设置界面失败！");
                    }
                }
                //LRC
                else if (button.Name == "ButtonLRC")
                {
                    // LRC yields a single value, so the Lit and Big strings are identical.
                    var output = LRCUtil.ComputeLRC(CharacterProcess.HexStringToBytes(input));
                    ViewModule.OutHexLit = output.ToString("X2");
                    ViewModule.OutHexBig = output.ToString("X2");
                    ViewModule.OutDecLit = output.ToString("d");
                    ViewModule.OutDecBig = output.ToString("d");
                    ViewModule.OutBinLit = Convert.ToString(output, 2);
                    ViewModule.OutBinBig = Convert.ToString(output, 2);
                    ShowSnackBarMessage("LRC计算成功");
                }
                //BCC
                else if (button.Name == "ButtonBCC")
                {
                    var output = BCCUtil.ComputeBCC(CharacterProcess.HexStringToBytes(input));
                    ViewModule.OutHexLit = output.ToString("X2");
                    ViewModule.OutHexBig = output.ToString("X2");
                    ViewModule.OutDecLit = output.ToString("d");
                    ViewModule.OutDecBig = output.ToString("d");
                    ViewModule.OutBinLit = Convert.ToString(output, 2);
                    ViewModule.OutBinBig = Convert.ToString(output, 2);
                    ShowSnackBarMessage("BCC计算成功");
                }
                //MD5
                else if (button.Name == "ButtonMD5")
                {
                    // Hashes the decoded bytes, not the typed text. The 16 hash bytes become 32
                    // uppercase hex characters.
                    MD5CryptoServiceProvider md5 = new MD5CryptoServiceProvider();
                    var hash = md5.ComputeHash(CharacterProcess.HexStringToBytes(input));
                    md5.Dispose();
                    string result = "";
                    foreach (var hashByte in hash)
                    {
                        result += $"{hashByte:X2}";
                    }

                    ViewModule.OutMD5 = result;
                    ShowSnackBarMessage("MD5加密成功");
                }
                //AA55
                else if (button.Name == "Button55AA")
                {
                    byte[] result = null;
                    // Frame layout in hex characters: 0–7 command, 8–9 one byte, 10–13 a byte
                    // count, 14 onward payload. More than 14 characters are needed before the
                    // header fields are parsed.
                    if (input.Length > 14)
                    {
                        int length = Convert.ToInt32(input.Substring(10, 4), 16);
                        uint cmd = Convert.ToUInt32(input.Substring(0, 8), 16);
                        int inputLength = input.Substring(14).Length;
                        if (cmd == ObbeZaCommand.ObbeZaCommand.ReadHeader || cmd == ObbeZaCommand.ObbeZaCommand.WriteHeader)
                        {
                            // The count is in bytes and the payload is measured in hex characters,
                            // so a count of "0003" needs exactly six characters after position 14,
                            // such as "A1B2C3".
                            if (length * 2 == inputLength)
                            {
                                ShowSnackBarMessage("输入Hex串是正确的" + cmd.ToString("X") + "命令，计算" + cmd.ToString("X") + "命令校验码！");
                                // For ReadHeader the byte at characters 8–9 is left out of the CRC
                                // input. For WriteHeader the whole input is used.
                                if (cmd == ObbeZaCommand.ObbeZaCommand.ReadHeader)
                                    result = CharacterProcess.HexStringToBytes(input.Substring(0, 8) + input.Substring(10));
                                else
                                    result = CharacterProcess.HexStringToBytes(input);
                            }
                            else
                            {
                                // Any mismatch falls back to a CRC over the whole input and only
                                // changes the message.
                                result = CharacterProcess.HexStringToBytes(input);
                                ShowSnackBarMessage("输入Hex串不是正确的AA55命令，作为普通数据处理！");
                            }
                        }
                        else
                        {
                            result = CharacterProcess.HexStringToBytes(input);
                            ShowSnackBarMessage("输入Hex串不是正确的AA55命令，作为普通数据处理！");
                        }
                    }
                    else
                    {
                        ShowSnackBarMessage("输入Hex串不是正确的AA55命令，作为普通数据处理！");
                        result = CharacterProcess.HexStringToBytes(input);
                    }

                    if (result != null)
                    {
                        // Fixed arguments replace the dialog settings. The result is cut to 16
                        // bits and shown in both byte orders, as in the 16-bit CRC branch.
                        ushort output = (ushort)CRCUtil.CRC(result, "16", "1021", "FFFF", "FFFF", true, true);
                        ViewModule.OutHexLit = output.ToString("X4");
                        ViewModule.OutDecLit = output.ToString("d");
                        ViewModule.OutBinLit = Convert.ToString(output, 2);
                        output = (ushort)IPAddress.HostToNetworkOrder((Int16)output);
                        ViewModule.OutHexBig = output.ToString("X4");
                        ViewModule.OutDecBig = output.ToString("d");
                        ViewModule.OutBinBig = Convert.ToString(output, 2);
                    }
                }
                //TCPIP校验和
                else if (button.Name == "ButtonTCPChecksum")
                {
                    // Only TCPIPResult is written here; the numeric output fields keep their
                    // previous values.
                    ViewModule.TCPIPResult = TCPIPParse.ParseTCPIP(CharacterProcess.HexStringToBytes(input));
                    ShowSnackBarMessage("TCPIP校验和计算成功");
                }
                //Checksum
                else if (button.Name == "ButtonChecksum")
                {
                    // Single result, shown the same way in both orders.
                    var output = ChecksumUtil.ComputeChecksum(CharacterProcess.HexStringToBytes(input));
                    ViewModule.OutHexLit = output.ToString("X2");
                    ViewModule.OutHexBig = output.ToString("X2");
                    ViewModule.OutDecLit = output.ToString("d");
                    ViewModule.OutDecBig = output.ToString("d");
                    ViewModule.OutBinLit = Convert.ToString(output, 2);
                    ViewModule.OutBinBig = Convert.ToString(output, 2);
                    ShowSnackBarMessage("校验和（RFC1071）计算成功");
                }
            }
        }

        private void ButtonClearInput_Click(object sender, RoutedEventArgs e)
        {
            // Setting the view model clears the box; the resulting text change refreshes the
            // counts in Binding.
            ViewModule.Input = "";
            ShowSnackBarMessage("已清除输入框");
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Resize();
        }

        private void TextBoxInput_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Resize();
        }

        //选择文本时触发
        private void TextBoxInput_SelectionChanged(object sender, RoutedEventArgs e)
        {
            //输入框
            var TextBoxInput = (TextBox)sender;

            // Select holds the length of the current selection as a string.
            Binding.Select = TextBoxInput.SelectedText.Length.ToString();
        }

        private void TextBoxInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            if (Binding == null)
                return;

            var TextBoxInput = (TextBox)sender;

            // Column is the caret index and Total is the full text length, whitespace included.
            Binding.Column = TextBoxInput.SelectionStart.ToString();
            Binding.Total = TextBoxInput.Text.Length.ToString();
        }

        private void TextBoxInput_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var TextBoxInput = (TextBox)sender;
            // A click moves the caret without changing the text, so Column is refreshed here too.
            Binding.Column = TextBoxInput.SelectionStart.ToString();
        }

        //应用的控件获得焦点的时候
        private void TextBoxInput_GotFocus(object sender, RoutedEventArgs e)
        {
            var TextBoxInput = (TextBox)sender;

            //如果有标记
            Binding.SubName = TextBoxInput.Tag is string s ? s : "";
            Binding.Total = TextBoxInput.Text.Length.ToString();
            Binding.Select = TextBoxInput.SelectedText.Length.ToString();
            Binding.Column = TextBoxInput.SelectionStart.ToString();
        }

        /// <summary>
        /// Checks clipboard text after removing whitespace. Non-hex text or non-text data cancels
        /// the paste and shows a tip anchored to the box. Valid hex hides any tip.
        /// </summary>
        private void TextBoxInput_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            //是否为文本
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string clipString = (string)e.DataObject.GetData(typeof(string));
                if (CharacterProcess.IsHexNumber(Regex.Replace(clipString, @"\s", "")))
                {
                    ShowTips(null, null);
                }
                else
                {
                    ShowTips((UIElement)sender, "只允许输入16进制数据");
                    e.CancelCommand();
                }
            }
            else
            {
                ShowTips((UIElement)sender, "只允许输入文本");
                e.CancelCommand();
            }
        }

        private void TextBoxInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var TextBoxInput = (TextBox)sender;
            string textBoxText = Regex.Replace(TextBoxInput.Text, @"\s", "");

            // e.Text holds the characters about to be inserted. Setting Handled to true below
            // keeps them out of the box.
            if (!CharacterProcess.IsHexNumber(e.Text))
            {
                ShowTips((UIElement)sender, "只允许输入16进制数据");
                //如果要替换为空格
                if (textBoxText.Contains(e.Text))
                {
                    // When the rejected text already occurs in the whitespace-stripped content,
                    // the box is rewritten to that stripped content minus its last e.Text.Length
                    // characters. Any whitespace in the box is lost. The caret then moves to the
                    // end and Column and Total are refreshed.
                    TextBoxInput.Text = textBoxText.Remove(textBoxText.Length - (e.Text).Length, (e.Text).Length);
                    TextBoxInput.SelectionStart = TextBoxInput.Text.Length;
                    Binding.Column = TextBoxInput.SelectionStart.ToString();
                    Binding.Total = TextBoxInput.Text.Length.ToString();
                }
                e.Handled = true;
            }
            else
            {
                ShowTips(null, null);
                // Hex input passes through to the text box unchanged.
                e.Handled = false;
            }
        }

        //清空输出
        private void ButtonClearOutput_Click(object sender, RoutedEventArgs e)
        {
            // Input and TCPIPResult are not touched by ClearOut.
            ViewModule.ClearOut();
            ShowSnackBarMessage("已清除所有结果");
        }

        //进制复制按钮单击
        private void ButtonCopy_Click(object sender, RoutedEventArgs e)
        {
            // The button name picks the source string. An unknown name or an empty value copies
            // nothing and shows no message.
            var button = (Button)sender;
            string str = "";
            switch (button.Name)
            {
                case "ButtonCopyHexLit":
                    str = ViewModule.OutHexLit;
                    break;

                case "ButtonCopyHexBig":
                    str = ViewModule.OutHexBig;
                    break;

                case "ButtonCopyDecLit":
                    str = ViewModule.OutDecLit;
                    break;

                case "ButtonCopyDecBig":
                    str = ViewModule.OutDecBig;
                    break;

                case "ButtonCopyBinLit":
                    str = ViewModule.OutBinLit;
                    break;

                case "ButtonCopyBinBig":
                    str = ViewModule.OutBinBig;
                    break;

                case "ButtonCopyMD5":
                    str = ViewModule.OutMD5;
                    break;

                case "ButtonCopyInput":
                    str = ViewModule.Input;
                    break;

                case "ButtonCopyTCPIPResult":
                    str = ViewModule.TCPIPResult;
                    break;
            }
            if (!string.IsNullOrEmpty(str))
            {
                ShowSnackBarMessage("已复制到剪切板");
                Clipboard.SetDataObject(str);
            }
        }

        //应用的控件失去焦点的时候
        private void TextBoxInput_LostFocus(object sender, RoutedEventArgs e)
        {
            // Resets the shared status through Binding and hides any tip when the box loses focus.
            Binding.Clear();

            ShowTips(null, null);
        }
    }

    //ViewModule
    public class ViewModule : INotifyPropertyChanged
    {
        /// <summary>
        /// Each setter raises this with its own property name and does not compare values, so
        /// assigning an unchanged value still notifies bindings.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;
        /// <summary>
        /// Starts as "" so the whitespace check and Regex.Replace in the click handler get a string
        /// until something assigns null.
        /// </summary>
        private string _input = "";

        public string Input
        {
            get => _input;
            set
            {
                _input = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("Input"));
                }
            }
        }

        /// <summary>
        /// Outputs start empty, so copy buttons copy nothing before the first calculation.
        /// </summary>
        private string _outHexLit = "";
        private string _outBinLit = "";
        private string _outDecLit = "";
        private string _outHexBig = "";
        private string _outBinBig = "";
        private string _outDecBig = "";
        private string _outMD5 = "";
        private string _tcpipResult = "";
        private string _tipMessage = "";
        private bool _showTips;
        private UIElement _tipsSender;

        public string OutHexBig
        {
            get => _outHexBig;
            set
            {
                _outHexBig = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("OutHexBig"));
                }
            }
        }

        public string OutHexLit
        {
            get => _outHexLit;
            set
            {
                _outHexLit = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("OutHexLit"));
                }
            }
        }

        public string OutBinBig
        {
            get => _outBinBig;
            set
            {
                _outBinBig = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("OutBinBig"));
                }
            }
        }

        public string OutBinLit
        {
            get => _outBinLit;
            set
            {
                _outBinLit = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("OutBinLit"));
                }
            }
        }

        public string OutDecBig
        {
            get => _outDecBig;
            set
            {
                _outDecBig = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("OutDecBig"));
                }
            }
        }

        public string OutDecLit
        {
            get => _outDecLit;
            set
            {
                _outDecLit = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("OutDecLit"));
                }
            }
        }

        public string OutMD5
        {
            get => _outMD5;
            set
            {
                _outMD5 = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("OutMD5"));
                }
            }
        }

        public string TCPIPResult
        {
            get => _tcpipResult;
            set
            {
                _tcpipResult = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("TCPIPResult"));
                }
            }
        }

        public string TipMessage
        {
            get => _tipMessage;
            set
            {
                _tipMessage = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("TipMessage"));
                }
                // A blank message forces ShowTips off. A non-blank message does not turn it on;
                // the caller sets ShowTips afterwards.
                if (string.IsNullOrWhiteSpace(_tipMessage))
                {
                    ShowTips = false;
                }
            }
        }

        public UIElement TipsSender
        {
            get => _tipsSender; set
            {
                _tipsSender = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged.Invoke(this, new PropertyChangedEventArgs("TipsSender"));
                }
                // A null sender also forces the tip off, since there is nothing to anchor it to.
                if (_tipsSender == null)
                    ShowTips = false;
            }
        }

        public bool ShowTips { get => _showTips; set { _showTips = value; if (PropertyChanged != null) { PropertyChanged.Invoke(this, new PropertyChangedEventArgs("ShowTips")); } } }

        /// <summary>
        /// Clears the seven numeric and MD5 output strings, each raising its own notification.
        /// </summary>
        public void ClearOut()
        {
            OutHexBig = "";
            OutHexLit = "";
            OutDecBig = "";
            OutDecLit = "";
            OutBinBig = "";
            OutBinLit = "";
            OutMD5 = "";
        }
    }
}
