/*
 * Handles the PDU coder view's events: it filters what can be typed or pasted into the number
 * boxes, keeps the status-bar values in Binding current, and runs SMS PDU encoding and decoding.
 * Settings and text live on the ViewModule instance, which this code reads and writes so the
 * bindings refresh. Binding holds the status-bar counters and the snackbar queue, and it must be
 * set before any handler that uses it runs. Encoding picks a DCS name from Format, calls
 * PDUEncoding with or without SCA, and appends one AT+CMGS block per result. Resize splits the
 * card's free height between the input and output boxes whenever the control or the input box
 * changes size.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Documents;
using System.Windows.Input;
using System.Text.RegularExpressions;
using MaterialDesignThemes.Wpf;

using ZendeRo.MessageDialog;

namespace ZendeRo.PDUCoder
{
    /// <summary>
    /// View.xaml 的交互逻辑
    /// </summary>
    public partial class View : UserControl
    {
        public View()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Holds no value until assigned from outside; every status-bar and snackbar handler
        /// dereferences it.
        /// </summary>
        private ItemBinding _binding;
        public ItemBinding Binding
        {
            get
            {
                return _binding;
            }
            set
            {
                _binding = value;
            }
        }

        /// <summary>
        /// Swaps in a new queue instead of adding to the old one. The snackbar is switched off, the
        /// old queue is disposed and a fresh queue gets only this message, so it does not wait
        /// behind messages still queued in the old one.
        /// </summary>
        void ShowSnackBarMessage(string msg)
        {
            Binding.SnackBarActive = false;
            Binding.MessageQueue.Dispose();
            Binding.MessageQueue = new SnackbarMessageQueue();
            Binding.MessageQueue.Enqueue(msg);
            Binding.SnackBarActive = true;
        }

        /// <summary>
        /// Stores the text and anchor element for the tip popup; (null, null) is how handlers hide
        /// it. The order matters because the ViewModule setters for TipMessage and TipsSender can
        /// themselves turn ShowTips off, so the explicit ShowTips assignment has to come last to
        /// have the final say.
        /// </summary>
        void ShowTips(UIElement parent, string tips)
        {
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

        #region 文本框校验
        /// <summary>
        /// 只能输入数字，且可带+号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxCheckNumber_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            // Anything that is not text is refused outright.
            if (e.DataObject.GetDataPresent(typeof(String)))
            {
                string clipboard = (string)e.DataObject.GetData(typeof(string));
                TextBox tb = (TextBox)sender;
                // The box's text without the selection that the paste replaces
                string rest = tb.Text.Remove(tb.SelectionStart, tb.SelectionLength);
                // An empty text paste is cancelled without showing a tip.
                if (clipboard.Length > 0)
                {
                    // A leading "+" is allowed once, at the start of the box; only the rest must be
                    // digits, so "+8613800" passes and "8+6" is refused. Digits are not pasted in
                    // front of a "+".
                    if (clipboard.Substring(0, 1) == "+")
                    {
                        // With "+86" in the box and all of it selected, pasting "+123" gives an
                        // empty rest and a start of 0, so it passes. The same paste with the caret
                        // after "6" is refused because SelectionStart is 3.
                        if (!Common.CharacterProcess.IsNumberic(clipboard.Substring(1, clipboard.Length - 1)) || tb.SelectionStart != 0 || rest.Contains("+"))
                        {
                            ShowTips((UIElement)sender, "请输入数字，不超过20个字符");
                            e.CancelCommand();
                            return;
                        }
                    }
                    else if (!Common.CharacterProcess.IsNumberic(clipboard) || (tb.SelectionStart == 0 && rest.StartsWith("+")))
                    {
                        ShowTips((UIElement)sender, "请输入数字，不超过20个字符");
                        e.CancelCommand();
                        return;
                    }
                }
                else
                {
                    e.CancelCommand();
                    return;
                }
            }
            else
            {
                e.CancelCommand();
            }
        }
        /// <summary>
        ///  输入过程中，只能输入数字，且可带+号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxCheckNumber_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            // The check runs before the TextBox inserts e.Text, so Text still holds the old
            // content here.
            TextBox tb = (TextBox)sender;
            string tbStr = tb.Text;
            bool flag = false;
            // A "+" is accepted only at the caret start and only while the text has none yet;
            // every other position accepts digits only, and nothing goes before a "+" that is
            // not selected.
            if(tb.SelectionStart == 0)
            {
                if (!tbStr.Contains("+"))
                {
                    if (e.Text != "+" && !Common.CharacterProcess.IsNumberic(e.Text))
                    {
                        flag = true;
                    }
                }
                else if(tb.SelectionLength == 0 || !Common.CharacterProcess.IsNumberic(e.Text))
                {
                    // A "+" is already present, so input at the start goes in only as digits
                    // replacing a selection. With "+86" and the "+" selected, typing "1" gives
                    // "186"; with nothing selected it is refused.
                    flag = true;
                }
            }
            else if(!Common.CharacterProcess.IsNumberic(e.Text))
            {
                flag = true;
            }

            if (flag)
            {
                ShowTips((UIElement)sender, "请输入数字，不超过20个字符");
                // Opens the popup directly as well as through the ShowTips binding.
                PopupTips.IsOpen = true;
                // Rejected input is not inserted; only a surplus "+" already in Text is removed and
                // the caret kept at that spot.
                int indexOf = tbStr.IndexOf(e.Text);
                if (indexOf >= 0)
                {
                    //消除“+++++”中多余的“+”
                    if (e.Text == "+")
                    {
                        // IndexOf and LastIndexOf differ only when Text already holds two or more
                        // "+". The last one is removed and the caret set there, so "+8+6" becomes
                        // "+86" with the caret at 2.
                        if (tbStr.LastIndexOf(e.Text) != indexOf)
                        {
                            indexOf = tbStr.LastIndexOf(e.Text);
                            tb.Text = tbStr.Remove(indexOf, e.Text.Length);
                            tb.SelectionStart = indexOf;
                        }
                    }
                }
                // Marking the event handled stops the TextBox from inserting the rejected text.
                e.Handled = true;
            }
            else
            {
                // Accepted input hides any tip left over from an earlier refusal.
                ShowTips(null, null);
                e.Handled = false;
            }
        }

        /// <summary>
        /// Space is caught here because a WPF TextBox inserts it without raising PreviewTextInput.
        /// The single | binds tighter than ||, so the test reads Space || (LeftShift | RightShift).
        /// </summary>
        private void TextBoxCheckNumber_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            //禁止输入空格及SHIFT键
            if (e.Key == Key.Space || e.Key == Key.LeftShift | e.Key == Key.RightShift)
            {
                ShowTips((UIElement)sender, "请输入数字，不超过20个字符");
                e.Handled = true;
                return;
            }
            TextBox tb = (TextBox)sender;
            //禁止在中间输入+字符
            if (tb.SelectionStart != 0 && e.Key == Key.Add)
            {
                ShowTips((UIElement)sender, "请输入数字，不超过20个字符");
                e.Handled = true;
                return;
            }
            //禁止输入重复+字符
            if (tb.Text.Contains("+") && e.Key == Key.Add)
            {
                ShowTips((UIElement)sender, "请输入数字，不超过20个字符");
                e.Handled = true;
                return;
            }
            //只能输入数字或+号
            ShowTips(null, "请输入数字，不超过20个字符");
        }
        #endregion

        #region 文本编辑区

        /// <summary>
        /// 列号发生变化的时候，状态栏更新及时显示列号
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            // Only Left and Right refresh Column here; typing refreshes it in
            // TextBoxInput_TextChanged and clicks in PreviewMouseLeftButtonUp. Column is
            // SelectionStart, a character offset from the start of the whole text.
            if(e.Key == Key.Left || e.Key == Key.Right)
            {
                TextBox tb = (TextBox)sender;
                Binding.Column = tb.SelectionStart.ToString();
            }
        }

        private void TextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // Counts selected characters, including line-break characters.
            Binding.Select = tb.SelectedText.Length.ToString();
        }

        /// <summary>
        /// 文本框的位置及总行数的显示
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBoxInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            Binding.Column = tb.SelectionStart.ToString();
            Binding.Total = tb.Text.Length.ToString();
            // Whitespace is removed before the hex check, so spaced input like "0A 1B" counts as
            // hex.
            var replace = Regex.Replace(tb.Text, @"\s", "");
            // Non-hex text turns both InputHex and EnableHex off. Hex text re-enables the option
            // but leaves InputHex as it was.
            if (!Common.CharacterProcess.IsHexNumber(replace))
            {
                ViewModule.InputHex = false;
                ViewModule.EnableHex = false;
            }
            else
            {
                ViewModule.EnableHex = true;
            }
            // Runs last so that blank input leaves the option enabled whatever IsHexNumber returns
            // for an empty string.
            if(replace.Length == 0)
            {
                ViewModule.EnableHex = true;
            }
        }

        /// <summary>
        /// 文本框获得焦点的时候
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            // The focused box's string Tag becomes SubName; any other Tag gives "".
            Binding.SubName = (tb.Tag is string) ? (string)tb.Tag : "";
            Binding.Total = tb.Text.Length.ToString();
            Binding.Select = tb.SelectedText.Length.ToString();
            Binding.Column = tb.SelectionStart.ToString();
        }

        private void TextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            TextBox tb = (TextBox)sender;
            Binding.Column = tb.SelectionStart.ToString();
        }
        #endregion
        #region 清除按钮
        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            Button btn = (Button)sender;
            string msg = "";
            // Dispatches on the button's XAML name; a name not listed leaves msg empty, so nothing
            // is cleared and no snackbar is shown.
            switch (btn.Name)
            {
                case "ButtonClearSetting":
                    ViewModule.SCA = "";
                    ViewModule.PhoneNumber = "";
                    ViewModule.Format = 0;
                    ViewModule.StatusReport = false;
                    msg = "已清除设置";
                    break;
                case "ButtonClearInput":
                    ViewModule.SMSContent = "";
                    msg = "已清除输入";
                    break;
                case "ButtonClearOutput":
                    ViewModule.Output = "";
                    msg = "已清除输出";
                    break;
            }
            if (!string.IsNullOrWhiteSpace(msg))
            {
                ShowSnackBarMessage(msg);
            }
        }
        #endregion
        #region 长短信编码
        /// <summary>
        /// PDU短信编码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonPDUEncode_Click(object sender, RoutedEventArgs e)
        {
            // Output is cleared before the checks, so a run that stops early leaves no stale
            // result.
            this.ViewModule.Output = "";
            if (string.IsNullOrEmpty(this.ViewModule.PhoneNumber))
            {
                Message.Show("提示", "请输入目的号码。", MessageButton.OK);
                return;
            }
            if (string.IsNullOrEmpty(this.ViewModule.SMSContent))
            {
                Message.Show("提示", "请输入短信内容。", MessageButton.OK);
                return;
            }
            // A negative Format is treated as 0.
            if (this.ViewModule.Format < 0)
            {
                this.ViewModule.Format = 0;
            }

            if (Common.CharacterProcess.IsContainNoneASCII(this.ViewModule.SMSContent) && this.ViewModule.Format == 0)
            {
                //输入信息中含有非ASCII字符，选择GSM编码方式会出错，自动修改为UCS2编码
                this.ViewModule.Format = 1;
            }

            List<PDUEnCodingResult> resultList = null;
            // Format 1 selects DCSNameUCS2 and 2 selects DCSName8Bit; 0 and every other value fall
            // back to DCSNameGSM.
            string strDCS = PDUEncoding.DCSNameGSM;
            if(this.ViewModule.Format == 1)
            {
                strDCS = PDUEncoding.DCSNameUCS2;
            }
            else if (this.ViewModule.Format == 2)
            {
                strDCS = PDUEncoding.DCSName8Bit;
            }

            // A blank SCA picks the Encoding overload that takes no SCA argument.
            if (string.IsNullOrWhiteSpace(ViewModule.SCA))
            {
                PDUEncoding pdu = new PDUEncoding();
                resultList = pdu.Encoding(this.ViewModule.SMSContent, ViewModule.PhoneNumber,
                                          strDCS,
                                          ViewModule.StatusReport,
                                          ViewModule.InputHex);
            }
            else
            {
                PDUEncoding pdu = new PDUEncoding();
                resultList = pdu.Encoding(this.ViewModule.SMSContent, ViewModule.SCA, ViewModule.PhoneNumber,
                                          strDCS,
                                          ViewModule.StatusReport,
                                          ViewModule.InputHex);
            }
            if (resultList != null && resultList.Count > 0)
            {
                // Each result adds "\r\nAT+CMGS=<TPDU_Len>\r\n" followed by its TPDU. A TPDU_Len
                // of 21 gives "\r\nAT+CMGS=21\r\n" and then the PDU, so two results give two such
                // blocks and the output starts with a line break.
                foreach (PDUEnCodingResult result in resultList)
                {
                    this.ViewModule.Output += string.Format("\r\nAT+CMGS={0:D}\r\n", result.TPDU_Len);
                    this.ViewModule.Output += result.TPDU;
                }
                ShowSnackBarMessage("PDU短信编码成功！");
            }
            else
            {
                ShowSnackBarMessage("PDU短信编码失败！");
            }
        }

        /// <summary>
        /// PDU短信解码
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void ButtonPDUDecode_Click(object sender, RoutedEventArgs e)
        {
            if (!string.IsNullOrWhiteSpace(ViewModule.SMSContent))
            {
                // The compacted text is written back to SMSContent before the hex check, so the
                // input box shows it without whitespace even when the check fails.
                ViewModule.SMSContent = Regex.Replace(ViewModule.SMSContent, @"\s", "");
                if (Common.CharacterProcess.CheckHexString(ViewModule.SMSContent))
                {
                    PDUDecoding pduDecoding = new PDUDecoding();
                    if (pduDecoding.Decoding(ViewModule.SMSContent))
                    {
                        ViewModule.Output = pduDecoding.Result;
                        ShowSnackBarMessage("解码PDU串成功！");
                    }
                    else
                    {
                        ShowSnackBarMessage("解码PDU串失败！");
                    }
                }
                else
                {
                    Message.Show("提示", "您输入PDU串错误。", MessageButton.OK);
                }
            }
            else
            {
                Message.Show("提示", "请在短信内容框中输入PDU串。", MessageButton.OK);
            }
        }

        #endregion

        private void Resize()
        {
            Point locationFromScreen = TextBoxOutput.TranslatePoint(new Point(), this);
            double y = locationFromScreen.Y;
            double actualHeight = TextBoxOutput.ActualHeight;
            double actualHeightInput = TextBoxInput.ActualHeight;
            double rootCardHeight = RootCard.ActualHeight;
            double windowHeight = this.ActualHeight;
            double rootCardPadding = RootCard.Padding.Bottom;
            // windowHeight minus (windowHeight - rootCardHeight) reduces to rootCardHeight, so
            // this is the card height below the output box's top, less the padding, plus the input
            // box height. For a card 600 high, y 350, padding 16 and input 100, maxHeight is 334.
            double maxHeight = windowHeight - y - rootCardPadding - (windowHeight - rootCardHeight) + actualHeightInput;
            Common.DebugOutput.WriteLine("TextBoxOutput在Window中的Y坐标: " + y.ToString());
            Common.DebugOutput.WriteLine("TextBoxOutput实际高度: " + actualHeight.ToString());
            Common.DebugOutput.WriteLine("TextBoxSMSContent实际高度: " + actualHeightInput.ToString());
            Common.DebugOutput.WriteLine("父控件RootCard实际高度: " + rootCardHeight.ToString());
            Common.DebugOutput.WriteLine("Window实际高度: " + windowHeight.ToString());
            Common.DebugOutput.WriteLine("父控件RootCard下边距: " + rootCardPadding.ToString());
            Common.DebugOutput.WriteLine("实际可用高度: " + maxHeight.ToString());

            // In that example the input box is capped at 167 and the output box at 334 - 100 =
            // 234. When maxHeight is no larger than the input height, the output box falls back to
            // half.
            TextBoxInput.MaxHeight = maxHeight / 2;
            TextBoxOutput.MaxHeight = maxHeight > actualHeightInput ? maxHeight - actualHeightInput : maxHeight / 2;
            // NaN means automatic height, so each box sizes to its content up to the new
            // MaxHeight.
            TextBoxInput.Height = double.NaN;
            TextBoxOutput.Height = double.NaN;
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Common.DebugOutput.WriteLine("-------------------Start---------------------");
            Resize();
            Common.DebugOutput.WriteLine("-------------------End-----------------------");
        }

        /// <summary>
        /// Rerunning Resize when the input box grows or shrinks keeps the output cap in step with
        /// the input's ActualHeight.
        /// </summary>
        private void TextBoxInput_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            Common.DebugOutput.WriteLine("-------------------Start----------------------");
            Resize();
            Common.DebugOutput.WriteLine("-------------------End------------------------");
        }

        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            // Calls Binding.Clear and hides the tip when a box loses focus.
            Binding.Clear();
            ShowTips(null, null);
        }

        private void ButtonCopy_Click(object sender, RoutedEventArgs e)
        {
            string str = "";
            string title = "";
            Button btn = (Button)sender;
            // The button's XAML name picks the source text; an unknown name or empty text copies
            // nothing and shows no message.
            if (btn.Name == "ButtonCopyInput")
            {
                str = ViewModule.SMSContent;
                title = "\"输入\"";
            }
            else if (btn.Name == "ButtonCopyOutput")
            {
                str = ViewModule.Output;
                title = "\"输出\"";
            }

            if (!string.IsNullOrEmpty(str))
            {
                ShowSnackBarMessage("已复制" + title + "到剪切板");
                Clipboard.SetDataObject(str);
            }
        }
    }
}
