/*
 * Drives the SMS command page. It turns a phone number, format choice and message text into a hex
 * command packet through ObbeZaCommand.PacketSMSCommand, and parses a hex command back into
 * readable fields. Text-box handlers keep Binding's caret, selection and length values current and
 * switch hex input on or off. ViewModule holds the page's input, output and settings. Feedback
 * goes through a snackbar whose queue is recreated for every message, and through a tip anchored
 * to the control that rejected input. Resize divides the available height between the input and
 * output boxes whenever either size changes.
 */
using System;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;
using MaterialDesignThemes.Wpf;
using ZendeRo.Common;
using ZendeRo.MessageDialog;
using System.Text;

namespace ZendeRo.ObbeZaCommand
{
    /// <summary>
    /// View.xaml 的交互逻辑
    /// </summary>
    public partial class View : UserControl
    {
        /// <summary>
        /// 界面数据上下文绑定对象
        /// </summary>
        private ItemBinding _binding;

        /// <summary>
        /// 对象默认构造函数
        /// </summary>
        public View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// 界面数据上下文绑定对象
        /// </summary>
        public ItemBinding Binding
        {
            get { return _binding; }
            set { _binding = value; }
        }

        /// <summary>
        /// 显示SnackBar消息提示
        /// </summary>
        /// <param name="msg">要显示的消息文本</param>
        private void ShowSnackBarMessage(string msg)
        {
            // Disposing and replacing the queue drops any message still waiting, so only the
            // newest text is shown. The active flag is cleared before the swap and set again
            // afterwards.
            this.Binding.SnackBarActive = false;
            this.Binding.MessageQueue.Dispose();
            this.Binding.MessageQueue = new SnackbarMessageQueue();
            this.Binding.MessageQueue.Enqueue(msg);
            this.Binding.SnackBarActive = true;
        }

        /// <summary>
        /// 显示Tips提示
        /// </summary>
        private void ShowTips(UIElement parent, string tips)
        {
            // Text and anchor are stored before the visibility flag. A null parent or blank text
            // hides the tip, which is how LostFocus clears it.
            ViewModule.TipMessage = tips;
            ViewModule.TipsSender = parent;
            if (parent == null || string.IsNullOrWhiteSpace(tips))
            {
                ViewModule.ShowTips = false;
            }
            else
            {
                ViewModule.ShowTips = true;
            }
        }

        /// <summary>
        /// 调整两个输入框的高度以适应大小变化
        /// </summary>
        private void Resize()
        {

            // The usable height reduces to RootCard height, minus the output box's top offset
            // within this control and the card's bottom padding, plus the input box height. For
            // example, card 600, offset 350, padding 16 and input 100 give 334.
            Point scrollPointOut = TextBoxOutput.TranslatePoint(new Point(), this);
            //输出框Y方向坐标
            double scrollPointOutY = scrollPointOut.Y;
            //输出框高度
            double scrollPointOutHeight = TextBoxOutput.ActualHeight;
            //输入框高度
            double inputPointInputHeight = this.TextBoxInput.ActualHeight;
            //父控件高度
            double parentH = RootCard.ActualHeight;
            //页面高度
            double pageH = this.ActualHeight;
            //父控件下偏移量
            double parentBottom = RootCard.Padding.Bottom;

            // 实际可用高度
            double height = pageH - scrollPointOutY - parentBottom - (pageH - parentH) + inputPointInputHeight;

            DebugOutput.WriteLine("TextBoxOutput在Window中的Y坐标: " + scrollPointOutY.ToString());
            DebugOutput.WriteLine("TextBoxOutput实际高度: " + scrollPointOutHeight.ToString());
            DebugOutput.WriteLine("TextBoxSMSContent实际高度: " + inputPointInputHeight.ToString());
            DebugOutput.WriteLine("父控件RootCard实际高度: " + parentH.ToString());
            DebugOutput.WriteLine("Window实际高度: " + pageH.ToString());
            DebugOutput.WriteLine("父控件RootCard下边距: " + parentBottom.ToString());
            DebugOutput.WriteLine("实际可用高度: " + height.ToString());

            // The input box may take at most half of that (167 in the example). The output box
            // gets the rest after the input's current height (234), or half when the total is no
            // larger than the input height. Setting Height to NaN lets both boxes size to their
            // content within those caps.
            this.TextBoxInput.MaxHeight = height / 2; ;
            this.TextBoxOutput.MaxHeight = height > inputPointInputHeight ? height - this.TextBoxInput.ActualHeight : height / 2;
            this.TextBoxInput.Height = double.NaN;
            this.TextBoxOutput.Height = double.NaN;
        }

        /// <summary>
        /// 目的手机号码粘贴判断
        /// </summary>
        private void TextBoxPhoneNumber_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Only string data is accepted. Non-numeric text shows a tip and cancels the paste,
            // and non-text clipboard data is cancelled with no tip.
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                string text = (string)e.DataObject.GetData(typeof(string));
                if (!CharacterProcess.IsNumberic(text))
                {
                    ShowTips((UIElement)sender, "目的号码只能为数字！");
                    e.CancelCommand();
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// 目的手机号码数字输入判断
        /// </summary>
        private void TextBoxPhoneNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            TextBox tbox = (TextBox)sender;
            string str = tbox.Text;

            // Each typed composition is checked on its own: marking a non-digit Handled keeps it
            // out of the box, while digits pass through.
            if (!CharacterProcess.IsNumberic(e.Text))
            {
                if (str.Contains(e.Text))
                {
                    tbox.Text = str.Remove(str.Length - e.Text.Length, e.Text.Length);
                    tbox.SelectionStart = tbox.Text.Length;
                }
                ShowTips((UIElement)sender, "目的号码只能为数字！");
                e.Handled = true;
            }
            else
            {
                e.Handled = false;
            }
        }

        private void TextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            TextBox tbox = (TextBox)sender;
            // Selection length, caret index and text length are stored on Binding as strings; the
            // caret index counts from 0 at the start of the text.
            this.Binding.Select = tbox.SelectedText.Length.ToString();
        }

        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tbox = (TextBox)sender;
            this.Binding.Column = tbox.SelectionStart.ToString();
            this.Binding.Total = tbox.Text.Length.ToString();

            // Whitespace is ignored when judging hex, so "01 A2" counts as hex. Non-hex content
            // switches off hex input mode itself, not only its availability.
            string str = Regex.Replace(tbox.Text, "\\s", "");
            if (!CharacterProcess.IsHexNumber(str))
            {
                //任意一个框不是Hex，则Hex输入无效
                this.ViewModule.InputHex = false;
                this.ViewModule.EnableHex = false;
            }
            else
            {
                this.ViewModule.EnableHex = true;
            }
            // Empty text re-enables hex whatever IsHexNumber returns for an empty string, so
            // clearing a box restores the option.
            if (str.Length == 0)
            {
                this.ViewModule.EnableHex = true;
            }
        }

        private void TextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBox tbox = (TextBox)sender;
            this.Binding.Column = tbox.SelectionStart.ToString();
        }

        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tbox = (TextBox)sender;
            // The box's Tag supplies its display name; a missing or non-string Tag gives an empty
            // name.
            this.Binding.SubName = tbox.Tag as string != null ? (string)tbox.Tag : "";
            this.Binding.Total = tbox.Text.Length.ToString();
            this.Binding.Select = tbox.SelectedText.Length.ToString();
            this.Binding.Column = tbox.SelectionStart.ToString();
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Leaving a box resets the Binding values and hides any tip.
            this.Binding.Clear();
            ShowTips(null, null);
        }

        private void TextBoxInput_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Resize();
        }

        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Arrow keys move the caret without changing text or selection, so the caret index is
            // refreshed here.
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                TextBox tbox = (TextBox)sender;
                this.Binding.Column = tbox.SelectionStart.ToString();
            }
        }

        private void ButtonClearInput_Click(object sender, RoutedEventArgs e)
        {
            this.ShowSnackBarMessage("已清除短信内容");
            this.ViewModule.Input = "";
        }

        private void ButtonClearOutput_Click(object sender, RoutedEventArgs e)
        {
            this.ShowSnackBarMessage("已清除输出");
            this.ViewModule.Output = "";
        }

        /// <summary>
        /// 解析短信命令
        /// </summary>
        private void ButtonParseCmd_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(ViewModule.Input))
            {
                ShowSnackBarMessage("请输入需要解析的短信命令！");
                return;
            }
            // Whitespace is stripped first, so spaced or multi-line hex dumps are accepted. More
            // than 18 hex digits are then required before the header fields are read.
            string hexStr = Regex.Replace(ViewModule.Input, "\\s", "");//去掉所有空白字符
            if (!CharacterProcess.IsHexNumber(hexStr) || hexStr.Length <= 18)
            {
                this.ShowSnackBarMessage("输入非法！");
                return;
            }
            // The first 8 hex digits are the header, the next 2 the type, and the next 4 the
            // record length in bytes. The rest, held in body, is the TLV records followed by 4 hex
            // digits of CRC.
            uint head = Convert.ToUInt32(hexStr.Substring(0, 8), 16);
            uint type = Convert.ToUInt32(hexStr.Substring(8, 2), 16);
            uint length = Convert.ToUInt32(hexStr.Substring(10, 4), 16);

            string body = hexStr.Substring(14);
            // The header must be ReadHeader or WriteHeader and the type 0x13, as the packet
            // builder writes them. The length must match the body minus the CRC digits; length
            // 0x0012 (18 bytes), for example, needs 36+4=40 body digits. At least one 8-digit
            // record header must also fit.
            if (!((head == ObbeZaCommand.ReadHeader || head == ObbeZaCommand.WriteHeader) && type == 0x13 && length * 2 == body.Length - 4 && body.Length >= 12))
            {
                ShowSnackBarMessage("短信命令错误，无法解析！");
                return;
            }
            int i = 0;
            string phone = "";
            int format = 0;
            string content = "";
            bool bodyFound = false;
            // Records are read in order until SMSBody is found or the CRC digits are reached. A
            // repeated number or format record overwrites the earlier one, and records after the
            // body are not examined.
            while (!bodyFound && i < body.Length - 4)
            {
                // A tag and its length need 8 hex digits before the CRC.
                if (i + 8 > body.Length - 4)
                {
                    ShowSnackBarMessage("短信命令错误，无法解析！");
                    return;
                }
                int tag = Convert.ToInt32(body.Substring(i, 4), 16);
                i = i + 4;
                int tlvLength = Convert.ToInt32(body.Substring(i, 4), 16);
                i = i + 4;
                // The declared value length is in bytes, so it spans twice as many hex digits, and
                // those digits must end before the CRC.
                if (i + tlvLength * 2 > body.Length - 4)
                {
                    ShowSnackBarMessage("短信命令错误，无法解析！");
                    return;
                }
                switch ((ZendeRo.ObbeZaCommand.Tag)tag)
                {
                    case ZendeRo.ObbeZaCommand.Tag.SMSNumber:
                        {
                            phone = body.Substring(i, tlvLength * 2);
                            break;
                        }
                    case ZendeRo.ObbeZaCommand.Tag.SMSFormat:
                        {
                            // The format takes one to four bytes.
                            if (tlvLength < 1 || tlvLength > 4)
                            {
                                ShowSnackBarMessage("短信命令错误，无法解析！");
                                return;
                            }
                            // Four bytes are eight hex digits, the most Convert.ToInt32 reads as
                            // one value here.
                            format = Convert.ToInt32(body.Substring(i, tlvLength * 2), 16);
                            break;
                        }
                    case ZendeRo.ObbeZaCommand.Tag.SMSBody:
                        {
                            content = body.Substring(i, tlvLength * 2);
                            bodyFound = true;
                            break;
                        }
                    // Any tag other than number, format or body rejects the whole command.
                    default:
                        {
                            this.ShowSnackBarMessage("短信命令错误，无法解析！");
                            return;
                        }
                }

                i = i + tlvLength * 2;
            }
            // Success is also reported when the CRC is reached without an SMSBody record; the
            // number and content then stay empty.
            ShowSnackBarMessage("解析短信命令成功");

            string output = "";
            // The number value holds the hex of ASCII characters, as ButtonCreateCmd_Click builds
            // it, and is decoded back to text.
            output = output + "电话号码: " + CharacterProcess.DecodeHexString2Text(phone, "ASCII") + "\r\n";
            output = output + "短信格式: ";
            string smsContent = "";
            switch ((SMSFormat)format)
            {
                case SMSFormat.CustomASCII:
                    {
                        output = output + "定制英文短信\r\n";
                        // For custom formats, a command with the read header leaves smsContent
                        // empty, so the fallback below shows the raw hex body.
                        if (head != ObbeZaCommand.ReadHeader)
                        {
                            smsContent = CharacterProcess.DecodeHexString2Text(content, "ASCII");
                        }

                        break;
                    }
                case SMSFormat.CustomChinese:
                    {
                        output = output + "定制中文短信\r\n";
                        if (head != ObbeZaCommand.ReadHeader)
                        {
                            smsContent = CharacterProcess.DecodeHexString2Text(content, "UNICODEFFFE");
                        }

                        break;
                    }
                case SMSFormat.StandardASCII:
                    {
                        output = output + "标准英文短信\r\n";
                        smsContent = CharacterProcess.DecodeHexString2Text(content, "ASCII");
                        break;
                    }

                case SMSFormat.StandardChinese:
                    {
                        output = output + "标准中文短信\r\n";
                        smsContent = CharacterProcess.DecodeHexString2Text(content, "UNICODEFFFE");
                        break;
                    }

            }
            // When no decoding took place or decoding gave an empty string, including for
            // unrecognised format values, the content is shown as its hex digits.
            smsContent = string.IsNullOrEmpty(smsContent) ? content : smsContent;

            output = output + "短信内容: " + smsContent + "\r\n";
            if (body.Length - 4 >= 0)
            {
                // The CRC digits are shown in packet order, as they appear in the input.
                output = output + "校验码：" + body.Substring(body.Length - 4, 4);
            }
            ViewModule.Output = output;
        }

        /// <summary>
        /// 生成短信命令
        /// </summary>
        /// <param name="sender">事件源</param>
        /// <param name="e">事件对象</param>
        private void ButtonCreateCmd_Click(object sender, RoutedEventArgs e)
        {
            if (string.IsNullOrEmpty(this.ViewModule.Input))
            {
                this.ShowSnackBarMessage("请输入短信内容！");
                return;
            }

            if (string.IsNullOrEmpty(this.ViewModule.PhoneNumber))
            {
                this.ShowSnackBarMessage("请输入目的手机号码！");
                return;
            }

            // The phone number is sent as ASCII bytes, one byte per character.
            ASCIIEncoding enc = new ASCIIEncoding();
            byte[] phoneByte = enc.GetBytes(this.ViewModule.PhoneNumber);
            
            byte[] smsbody = null;
            // In hex mode the input, with whitespace removed, becomes the literal body bytes, and
            // the format choice is not checked against it.
            if (ViewModule.InputHex)
            {
                smsbody = CharacterProcess.HexStringToBytes(Regex.Replace(this.ViewModule.Input, "\\s", ""));
            }
            else
            {
                // Non-ASCII text, or a Chinese format choice, is sent as big-endian UTF-16
                // (unicodeFFFE in .NET), two bytes per character; "A", for example, becomes 00 41.
                // Choosing an English format for non-ASCII text stops with a dialog instead.
                if (CharacterProcess.IsContainNoneASCII(this.ViewModule.Input) || this.ViewModule.Format == (int)SMSFormat.StandardChinese || this.ViewModule.Format == (int)SMSFormat.CustomChinese)
                {
                    if (this.ViewModule.Format == (int)SMSFormat.CustomASCII || this.ViewModule.Format == (int)SMSFormat.StandardASCII)
                    {
                        Message.Show("询问", "短信内容包含非ASCII字符，请选择定制中文短信或者标准中文短信");
                        return;
                    }
                    try
                    {
                        smsbody = Encoding.GetEncoding("unicodeFFFE").GetBytes(this.ViewModule.Input);
                    }
                    catch (Exception ex)
                    {
                        // An encoding failure is only logged: smsbody stays null and the failure
                        // snackbar below is shown.
                        DebugOutput.WriteLine(ex.ToString());
                    }
                }
                else
                {
                    try
                    {
                        // Plain ASCII text under an English format is one byte per character;
                        // "Hi", for example, becomes 48 69.
                        smsbody = enc.GetBytes(this.ViewModule.Input);
                    }
                    catch (Exception ex)
                    {
                        DebugOutput.WriteLine(ex.ToString());
                    }
                }
            }

            if (smsbody != null && phoneByte != null && phoneByte.Length > 0)
            {
                byte[] smsCmd = ObbeZaCommand.PacketSMSCommand(phoneByte, (SMSFormat)ViewModule.Format, smsbody);
                if (smsCmd != null && smsCmd.Length > 0)
                {
                    this.ShowSnackBarMessage("生成短信命令成功!");
                    // IsAddSpace is passed through to decide the layout of the hex text.
                    ViewModule.Output = CharacterProcess.BytesToHexString(smsCmd, smsCmd.Length, ViewModule.IsAddSpace);
                    return;
                }
            }
            this.ShowSnackBarMessage("生成短信命令失败!");
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Resize();
        }

        private void ButtonClearSetting_Click(object sender, RoutedEventArgs e)
        {
            this.ViewModule.PhoneNumber = "";
            // Clearing resets the format to StandardASCII rather than leaving it unset.
            this.ViewModule.Format = (int)SMSFormat.StandardASCII;
            this.ViewModule.IsAddSpace = false;
            this.ShowSnackBarMessage("设置已被清除！");
        }

        private void ButtonCopy_Click(object sender, RoutedEventArgs e)
        {
            Button self = (Button)sender;
            string str = "";
            string viewName = "";
            // The button's Name selects the text to copy. An unknown name or an empty source
            // copies nothing and shows no message.
            switch (self.Name)
            {
                case "ButtonCopyInput":
                    {
                        str = ViewModule.Input;
                        viewName = "输入";
                        break;
                    }
                case "ButtonCopyOutput":
                    {
                        str = ViewModule.Output;
                        viewName = "输出";
                        break;
                    }
            }

            if (!string.IsNullOrEmpty(str))
            {
                this.ShowSnackBarMessage("已复制" + viewName + "到剪切板");
                Clipboard.SetDataObject(str);
            }

        }
    }
}
