/*
 * Keeps a text box and eight hex boxes in step, where each hex box shows the text's bytes in one
 * encoding. Typing in the input box re-encodes the text into all eight boxes through
 * SetCodingText. Typing or pasting hex into one box decodes it with that box's encoding, writes
 * the text back to the input box and re-encodes it into the other seven. ChangedName,
 * InputChangedByMe and CoderChangedByMe let each TextChanged handler tell a user edit from an
 * update made in code, so the updates do not feed back into one another. Buttons add conversion
 * results to an output box without repeating a block already there. Caret, length and selection
 * figures and snackbar messages go to the ItemBinding.
 */
using ZendeRo.Common;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text.RegularExpressions;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Input;

namespace ZendeRo.CharCoder
{
    /// <summary>
    /// View.xaml 的交互逻辑
    /// </summary>
    public partial class View : UserControl
    {
        /// <summary>
        /// Serves as the DataContext, so assigning its properties is how every box's text is
        /// changed from code.
        /// </summary>
        private ViewModule ViewModule = new ViewModule();
        /// <summary>
        /// Receives the status figures (Column, Total, Select, SubName) and the snackbar queue.
        /// Most handlers dereference it, so it must be assigned, either through the constructor or
        /// the Binding property, before the user interacts with the control.
        /// </summary>
        private ItemBinding _binding;
        /// <summary>
        /// Printed at the start of every block added to the output box, so blocks from successive
        /// conversions stay visibly apart.
        /// </summary>
        private const string OutputDiv = "------------------------------------------------------------------\r\n";
        /// <summary>
        /// Name of the hex box the user is editing right now. TextBox_TextChanged decodes only a
        /// change whose sender matches it and then resets it to "". That is how a user edit is told
        /// apart from the boxes SetCodingText rewrites.
        /// </summary>
        private string ChangedName = "";
        /// <summary>
        /// Set just before a decoded hex box writes its text into the input box.
        /// TextBoxInput_TextChanged consumes it and skips re-encoding, because the other boxes are
        /// refreshed directly by the decoding path.
        /// </summary>
        private bool InputChangedByMe = false;
        /// <summary>
        /// Set just before the input box re-encodes into all eight boxes. TextBox_TextChanged
        /// clears it on the first resulting event; the ChangedName check rejects the others.
        /// </summary>
        private bool CoderChangedByMe = false;

        public View()
        {
            InitializeComponent();
            this.DataContext = ViewModule;
        }

        public View(ItemBinding binding)
        {
            InitializeComponent();
            _binding = binding;
            this.DataContext = ViewModule;
        }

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
        /// Disposes the current queue and installs a new one holding only msg, so an old message is
        /// not queued ahead of the newest one.
        /// </summary>
        private void ShowSnackBarMessage(string msg)
        {
            Binding.SnackBarActive = false;
            Binding.MessageQueue.Dispose();
            Binding.MessageQueue = new MaterialDesignThemes.Wpf.SnackbarMessageQueue();
            Binding.MessageQueue.Enqueue(msg);
            Binding.SnackBarActive = false;
        }

        /// <summary>
        /// Stores the tip text and the element it belongs to. A null parent or blank text hides the
        /// tip instead, which is how TextBox_LostFocus dismisses it.
        /// </summary>
        private void ShowTips(UIElement parent,string tips)
        {
            ViewModule.TipMessage = tips;
            ViewModule.TipsSender = parent;
            if (parent == null || string.IsNullOrWhiteSpace(tips))
            {
                ViewModule.ShowTips = false;
                return;
            }
            ViewModule.ShowTips = true;
        }

        /// <summary>
        /// Chooses what to clear from the button's Name. clientName is only a label for the
        /// snackbar; a name with no case leaves it empty, and then no message appears. BtnClearAll
        /// empties the eight hex boxes but leaves the input and output boxes alone.
        /// </summary>
        private void ButtonClear_Click(object sender, RoutedEventArgs e)
        {
            var senderButton = (Button)sender;

            if (senderButton != null)
            {
                string clientName = "";
                switch (senderButton.Name)
                {
                    case "BtnClearInput":
                        ViewModule.Input = "";
                        clientName = "String";
                        break;

                    case "BtnClearOut":
                        ViewModule.Output = "";
                        clientName = "输出";
                        break;

                    case "BtnClearAll":
                        ViewModule.ASCII = "";
                        ViewModule.GSM = "";
                        ViewModule.UTF8 = "";
                        ViewModule.UCS2_BIG = "";
                        ViewModule.UCS2_LIT = "";
                        ViewModule.UTF32_BIG = "";
                        ViewModule.UTF32_LIT = "";
                        ViewModule.GBK = "";
                        clientName = "全部";
                        break;

                    case "BtnClearASCII":
                        ViewModule.ASCII = "";
                        clientName = "ASCII";
                        break;

                    case "BtnClearGSM":
                        ViewModule.GSM = "";
                        clientName = "GSM";
                        break;

                    case "BtnClearUTF8":
                        ViewModule.UTF8 = "";
                        clientName = "UTF-8";
                        break;

                    case "BtnClearUCS2_Big":
                        ViewModule.UCS2_BIG = "";
                        clientName = "UCS2-Big";
                        break;

                    case "BtnClearUCS2_Lit":
                        clientName = "UCS2-Lit";
                        ViewModule.UCS2_LIT = "";
                        break;

                    case "BtnClearUTF32_Big":
                        clientName = "UTF32-Big";
                        ViewModule.UTF32_BIG = "";
                        break;

                    case "BtnClearUTF32_Lit":
                        clientName = "UTF32-Lit";
                        ViewModule.UTF32_LIT = "";
                        break;

                    case "BtnClearGB2312":
                        clientName = "GB2312";
                        ViewModule.GBK = "";
                        break;

                    default:
                        break;
                }

                if (!string.IsNullOrWhiteSpace(clientName))
                {
                    if (clientName.Contains("全部"))
                    {
                        ShowSnackBarMessage("已清除全部输入框。");
                    }
                    else
                    {
                        ShowSnackBarMessage("已清除\"" + clientName + "\"输入框。");
                    }
                }
            }
        }

        /// <summary>
        /// Runs one of three conversions on the input box, chosen by button Name, and adds the
        /// result to the output box as a block headed by OutputDiv.
        /// </summary>
        private void ButtonEXE_Click(object sender, RoutedEventArgs e)
        {
            var senderButton = (Button)sender;
            string output = "";
            if (senderButton.Name == "BtnHex2Array")
            {
                if (string.IsNullOrWhiteSpace(ViewModule.Input))
                {
                    ShowSnackBarMessage("请在\"String\"框中输入Hex串。");
                    return;
                }
                // The input must pass CheckHexString as typed; whitespace is stripped only
                // afterwards, so "41 42" and "4142" reach Hex2Array as the same string.
                if (CharacterProcess.CheckHexString(ViewModule.Input))
                {
                    var arrayString = ViewModule.Input.Trim();
                    DebugOutput.WriteLine("hex betor remov white:" + arrayString);
                    arrayString = Regex.Replace(arrayString, @"\s", "");
                    DebugOutput.WriteLine("hex after remov white:" + arrayString);
                    arrayString = ViewModule.Hex2Array(arrayString);
                    output += OutputDiv;
                    output += "Hex串转数组:\r\n";
                    output += arrayString + "\r\n";
                    DebugOutput.WriteLine("hex array:" + arrayString);
                }
                else
                {
                    ShowSnackBarMessage("非法输入");
                }
            }
            else if (senderButton.Name == "BtnArray2Hex")
            {
                var HexString = ViewModule.Input.Trim();

                if (string.IsNullOrWhiteSpace(HexString))
                {
                    ShowSnackBarMessage("请在\"String\"框中输入16进制数组。");
                    return;
                }

                DebugOutput.WriteLine("array befor remov white:" + HexString);
                // Array2Hex can yield an empty string, and then nothing is added to the output.
                HexString = ViewModule.Array2Hex(HexString);
                DebugOutput.WriteLine("hex after remov abnormal:" + HexString);
                if (!string.IsNullOrEmpty(HexString))
                {
                    output += OutputDiv;
                    output += "数组转Hex串:\r\n";
                    output += HexString + "\r\n";
                }
                DebugOutput.WriteLine("array:" + HexString);
            }
            else if (senderButton.Name == "BtnSplitSpace")
            {
                if (string.IsNullOrWhiteSpace(ViewModule.Input))
                {
                    ShowSnackBarMessage("请在\"String\"框中输入字符串。");
                    return;
                }
                output += OutputDiv;
                output += "去除空白:\r\n";

                // Every whitespace character is removed, so "a b\r\nc" becomes "abc".
                output += Regex.Replace(ViewModule.Input, @"\s", "") + "\r\n";
            }
            if (!string.IsNullOrWhiteSpace(output))
            {
                // A block is added only if the identical text is not already in the output.
                // Clicking the same button twice on unchanged input therefore adds one block, not
                // two.
                if (ViewModule.Output == null || !ViewModule.Output.Contains(output))
                {
                    ViewModule.Output += output;
                }
            }
        }

        /// <summary>
        /// Re-encodes text into every hex box except the one named by ignore, so the box the user is
        /// typing in keeps its text and caret. The names are .NET encoding names: "UNICODEFFFE" is
        /// big-endian UTF-16, "UTF-16" is little-endian, "UTF-32BE" is big-endian and "UTF-32" is
        /// little-endian.
        /// </summary>
        private void SetCodingText(string text,string ignore)
        {
            //encode
            var CodingList = new List<string> { "ASCII", "GSM", "UTF-8", "UNICODEFFFE", "UTF-16", "UTF-32BE", "UTF-32", "GB2312" };
            // The eight names match the switch cases below one for one. A name added here without
            // a case is encoded and then silently dropped.
            foreach (var coding in CodingList)
            {
                // ignore holds an encoding name, such as "UTF-16", not a box name. Pass "" to
                // refresh all eight boxes.
                if (coding == ignore)
                    continue;
                var hexString = CharacterProcess.EncodeTextToHexString(text, coding);
                // An empty text, or an encoding that yields null, empties the box instead of
                // leaving old bytes beside new text.
                if(hexString == null || string.IsNullOrEmpty(text))
                {
                    hexString = "";
                }

                switch (coding.ToUpper())
                {
                    case "ASCII":
                        ViewModule.ASCII = hexString;
                        break;

                    case "GSM":
                        ViewModule.GSM = hexString;
                        break;

                    case "UTF-8":
                        ViewModule.UTF8 = hexString;
                        break;

                    case "UNICODEFFFE":
                        ViewModule.UCS2_BIG = hexString;
                        break;

                    case "UTF-16":
                        ViewModule.UCS2_LIT = hexString;
                        break;

                    case "UTF-32BE":
                        ViewModule.UTF32_BIG = hexString;
                        break;

                    case "UTF-32":
                        ViewModule.UTF32_LIT = hexString;
                        break;
                    case "GB2312":
                        ViewModule.GBK = hexString;
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Accepts a paste only if it is text and, once all whitespace is removed, a hex number.
        /// Anything else is cancelled, and a non-hex string also shows a tip.
        /// </summary>
        private void TextBox_Pasting(object sender, DataObjectPastingEventArgs e)
        {
            if (e.DataObject.GetDataPresent(typeof(string)))
            {
                var str = Regex.Replace((string)e.DataObject.GetData(typeof(string)), @"\s", "");
                if (!CharacterProcess.IsHexNumber(str))
                {
                    ShowTips((UIElement)sender, "只允许输入Hex");
                    e.CancelCommand();
                }
                else
                {
                    // Marks this box as the one being edited, so the TextChanged raised by the
                    // paste is decoded rather than ignored.
                    ChangedName = ((TextBox)sender).Name;
                }
            }
            else
            {
                e.CancelCommand();
            }
        }

        /// <summary>
        /// Lets a typed character through only if it is hex. Otherwise the input is swallowed by
        /// setting Handled and a tip is shown.
        /// </summary>
        private void TextBox_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            var senderTextBox = (TextBox)sender;
            var senderStr = Regex.Replace(senderTextBox.Text, @"\s", "");
            if (!CharacterProcess.IsHexNumber(e.Text))
            {
                ShowTips((UIElement)sender, "只允许输入Hex");
                if (senderStr.Contains(e.Text))
                {
                    senderTextBox.Text = senderStr.Remove(senderStr.Length - e.Text.Length, e.Text.Length);
                    senderTextBox.SelectionStart = senderTextBox.Text.Length;
                    Binding.Column = senderTextBox.SelectionStart.ToString();
                    Binding.Total = senderTextBox.Text.Length.ToString();
                }
                e.Handled = true;
            }
            else
            {
                // Records the box as the one being edited so the next TextChanged from it is
                // decoded.
                ChangedName = senderTextBox.Name;
                e.Handled = false;
            }
        }

        /// <summary>
        /// Space and either Shift key are swallowed before the TextBox handles them.
        /// </summary>
        private void TextBox_PreviewKeyDown(object sender, KeyEventArgs e)
        {
            if (e.Key == Key.Space || e.Key == Key.LeftShift | e.Key == Key.RightShift)
            {
                e.Handled = true;
            }
        }

        /// <summary>
        /// After a key is released, the arrow keys refresh the caret column. For hex boxes the box
        /// is marked as being edited, so a change made by a key that raises no text input, such as
        /// Backspace, is still decoded by a later TextChanged.
        /// </summary>
        private void TextBox_KeyUp(object sender, KeyEventArgs e)
        {
            var SenderTextBox = (TextBox)sender;
            if (e.Key == Key.Left || e.Key == Key.Right)
            {
                Binding.Column = SenderTextBox.SelectionStart.ToString();
            }

            // The input box has its own change handler, so here it only drops any InputChangedByMe
            // flag left from a decode and is never recorded in ChangedName.
            if (SenderTextBox.Name == TextBoxInput.Name)
            {
                InputChangedByMe = false;
                return;
            }

            ChangedName = SenderTextBox.Name;
        }

        private void TextBox_SelectionChanged(object sender, RoutedEventArgs e)
        {
            var SenderTextBox = (TextBox)sender;
            Binding.Select = SenderTextBox.SelectedText.Length.ToString();
        }

        /// <summary>
        /// Decodes a hex box after the user edits it and spreads the result to the input box and
        /// the seven other hex boxes. Changes that code makes to these boxes return at the first
        /// check.
        /// </summary>
        private void TextBox_TextChanged(object sender, TextChangedEventArgs e)
        {
            var senderTextBox = (TextBox)sender;

            // A sender that does not match ChangedName is a box being rewritten by SetCodingText,
            // not typed in.
            if (CoderChangedByMe || senderTextBox.Name != ChangedName)
            {
                if(CoderChangedByMe)
                {
                    CoderChangedByMe = false;
                }
                return;
            }

            Binding.Column = senderTextBox.SelectionStart.ToString();
            Binding.Total = senderTextBox.Text.Length.ToString();
            // Whitespace is stripped before decoding, so "48 69" and "4869" decode identically.
            var hex = Regex.Replace(senderTextBox.Text, @"\s", "");

            var output = "";
            var CodingName = "";
            if (CharacterProcess.IsHexNumber(hex) && hex.Length > 0)
            {
                // CodingName holds the .NET encoding name so SetCodingText can skip this box and
                // leave the user's text and caret untouched. A box name with no case leaves output
                // as "", which empties the input box and all eight hex boxes.
                switch (senderTextBox.Name)
                {
                    case "TextBoxASCII":
                        CodingName = "ASCII";
                        output = CharacterProcess.DecodeHexString2Text(hex, "ASCII");
                        break;

                    case "TextBoxGSM":
                        CodingName = "GSM";
                        output = CharacterProcess.DecodeHexString2Text(hex, "GSM");
                        break;

                    case "TextBoxUTF8":
                        CodingName = "UTF-8";
                        output = CharacterProcess.DecodeHexString2Text(hex, "UTF-8");
                        break;

                    case "TextBoxUCS2_Big":
                        CodingName = "UNICODEFFFE";
                        output = CharacterProcess.DecodeHexString2Text(hex, "UNICODEFFFE");
                        break;

                    case "TextBoxUCS2_Lit":
                        CodingName = "UTF-16";
                        output = CharacterProcess.DecodeHexString2Text(hex, "UTF-16");
                        break;

                    case "TextBoxUTF32_Big":
                        CodingName = "UTF-32BE";
                        output = CharacterProcess.DecodeHexString2Text(hex, "UTF-32BE");
                        break;

                    case "TextBoxUTF32_Lit":
                        CodingName = "UTF-32";
                        output = CharacterProcess.DecodeHexString2Text(hex, "UTF-32");
                        break;

                    case "TextBoxGBK":
                        CodingName = "GB2312";
                        output = CharacterProcess.DecodeHexString2Text(hex, "GB2312");
                        break;

                    default:
                        break;
                }

                // ChangedName is cleared and InputChangedByMe set before Input is assigned. The
                // resulting TextBoxInput_TextChanged then consumes the flag and does not re-encode
                // over the box being typed in.
                ChangedName = "";
                InputChangedByMe = true;
                ViewModule.Input = output;
                SetCodingText(output, CodingName);
            }
            else
            {
                // Text that is empty or not hex empties every hex box, the sender included, while
                // the input box keeps its text. For example, deleting the last digit of a box
                // blanks all eight.
                ViewModule.ASCII = "";
                ViewModule.GSM = "";
                ViewModule.UTF8 = "";
                ViewModule.UCS2_BIG = "";
                ViewModule.UCS2_LIT = "";
                ViewModule.UTF32_BIG = "";
                ViewModule.UTF32_LIT = "";
                ViewModule.GBK = "";
            }
            // Cleared on every path so a later change from code is never mistaken for this edit.
            ChangedName = "";
        }

        /// <summary>
        /// Loads the status figures for the box that gained focus; SubName comes from the box's Tag
        /// when the Tag is a string, else "".
        /// </summary>
        private void TextBox_GotFocus(object sender, RoutedEventArgs e)
        {
            var senderTextBox = (TextBox)sender;
            Binding.SubName = senderTextBox.Tag is string ? (string)senderTextBox.Tag : "";
            Binding.Total = senderTextBox.Text.Length.ToString();
            Binding.Select = senderTextBox.SelectedText.Length.ToString();
            Binding.Column = senderTextBox.SelectionStart.ToString();
        }

        private void TextBox_PreviewMouseLeftButtonUp(object sender, MouseButtonEventArgs e)
        {
            var SenderTextBox = (TextBox)sender;
            Binding.Column = SenderTextBox.SelectionStart.ToString();
        }

        /// <summary>
        /// Limits the heights of the input and output boxes so both fit inside RootCard without the
        /// parent having a set height. Setting Height to NaN leaves each box auto-sized up to its
        /// MaxHeight.
        /// </summary>
        private void Resize()
        {
            #region Size Output

            //分别计算两个输入框高度
            //方法：计算最低控件底部坐标 + 自适应调整TextBoxOut高度 + 固定Input 高度 = 窗口底部坐标
            //实现：父控件没显式设置高度，所以不能直接根据父控件高度动态调整
            //       当自身高度到达最小值时，停止高度自适应；否则正常跟随父控件一起变化
            Point outputPoint = TextBoxOut.TranslatePoint(new Point(), this);
            double outputY = outputPoint.Y;  //输出框左上角在窗口中的绝对坐标
            double outputHeight = TextBoxOut.ActualHeight;
            double inputHeight = TextBoxInput.ActualHeight;
            double cardHeight = RootCard.ActualHeight;
            double pageHeight = this.ActualHeight;
            double cardPaddingBottom = RootCard.Padding.Bottom;
            // This reduces to cardHeight - outputY - cardPaddingBottom + inputHeight, where
            // outputY is the output box's top relative to this control. For example, a card of
            // 600, outputY 350, padding 16 and input 100 gives 334. The input box may then grow to
            // 167 and the output box to 234.
            double height = (pageHeight - outputY - cardPaddingBottom) - (pageHeight - cardHeight) + inputHeight;
            // The result never drops below 80. With an input box of 100, that floor gives the
            // output box 40, because 80 is not above 100 and the height/2 branch applies.
            height = height < 80 ? 80 : height;

            DebugOutput.WriteLine("TextBoxOut在Window中的Y坐标: " + outputY.ToString());
            DebugOutput.WriteLine("TextBoxOut实际高度: " + outputHeight.ToString());
            DebugOutput.WriteLine("TextBoxInput实际高度: " + inputHeight.ToString());
            DebugOutput.WriteLine("父控件RootCard实际高度: " + cardHeight.ToString());
            DebugOutput.WriteLine("Window实际高度: " + pageHeight.ToString());
            DebugOutput.WriteLine("父控件RootCard下边距: " + cardPaddingBottom.ToString());
            DebugOutput.WriteLine("实际可用高度: " + height.ToString());

            TextBoxInput.MaxHeight = height / 2;
            TextBoxOut.MaxHeight = height > inputHeight ? height - inputHeight : height / 2;
            TextBoxInput.Height = Double.NaN;
            TextBoxOut.Height = Double.NaN;

            #endregion Size Output
        }

        private void UserControl_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DebugOutput.WriteLine("-------------------Start---------------------");
            Resize();
            DebugOutput.WriteLine("-------------------End-----------------------");
        }

        /// <summary>
        /// The input box's height is part of the formula, so a change in its size reruns the
        /// layout.
        /// </summary>
        private void TextBoxInput_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            DebugOutput.WriteLine("-------------------Start---------------------");
            Resize();
            DebugOutput.WriteLine("-------------------End-----------------------");
        }

        /// <summary>
        /// Copies the hex box matching the button's Name to the clipboard. An empty box, or an
        /// unknown button name, copies nothing and shows no message.
        /// </summary>
        private void BtnCopy_Click(object sender, RoutedEventArgs e)
        {
            var senderButton = (Button)sender;
            TextBox target = null;
            var output = "";
            switch (senderButton.Name)
            {
                case "BtnCopyASCII":
                    output = "ASCII";
                    target = TextBoxASCII;
                    break;

                case "BtnCopyGSM":
                    target = TextBoxGSM;
                    output = "GSM";
                    break;

                case "BtnCopyUTF8":
                    output = "UTF-8";
                    target = TextBoxUTF8;
                    break;

                case "BtnCopyUCS2_Big":
                    output = "大端UCS2";
                    target = TextBoxUCS2_Big;
                    break;

                case "BtnCopyUCS2_Lit":
                    output = "小端UCS2";
                    target = TextBoxUCS2_Lit;
                    break;

                case "BtnCopyUTF32_Big":
                    output = "大端UTF32";
                    target = TextBoxUTF32_Big;
                    break;

                case "BtnCopyUTF32_Lit":
                    output = "小端UTF32";
                    target = TextBoxUTF32_Lit;
                    break;

                case "BtnCopyGB2312":
                    output = "GB2312";
                    target = TextBoxGBK;
                    break;

                default:
                    break;
            }

            if (target != null && !string.IsNullOrEmpty(target.Text))
            {
                ShowSnackBarMessage("已复制" + output + "编码到剪切板");
                Clipboard.SetDataObject(target.Text);
                // Selects the copied text so the user can see what went to the clipboard.
                target.SelectAll();
            }
        }

        /// <summary>
        /// Re-encodes the input box's text into all eight hex boxes when the user changes it.
        /// </summary>
        private void TextBoxInput_TextChanged(object sender, TextChangedEventArgs e)
        {
            // The change came from a decoded hex box. Consuming the flag here lets the next user
            // edit re-encode normally.
            if (InputChangedByMe)
            {
                InputChangedByMe = false;
                return;
            }
            var SenderTextBox = (TextBox)sender;
            Binding.Column = SenderTextBox.SelectionStart.ToString();
            Binding.Total = SenderTextBox.Text.Length.ToString();
            if (ChangedName != SenderTextBox.Name)
            {
                // Set before SetCodingText so TextBox_TextChanged can reject the events its eight
                // writes cause. The empty ignore name refreshes every box.
                CoderChangedByMe = true;
                SetCodingText(SenderTextBox.Text, "");
            }
        }

        /// <summary>
        /// A keystroke in the input box is always the user's. Clearing the flag here keeps a flag
        /// that was set but never consumed from swallowing the re-encoding of this keystroke.
        /// </summary>
        private void TextBoxInput_PreviewTextInput(object sender, TextCompositionEventArgs e)
        {
            InputChangedByMe = false;
        }

        /// <summary>
        /// Empties the status figures once the input box loses focus.
        /// </summary>
        private void TextBoxInput_LostFocus(object sender, RoutedEventArgs e)
        {
            Binding.Clear();
        }

        /// <summary>
        /// Turns the hex box matching the button's Name into an array, using HexStringToArray, and
        /// adds it to the output box under a label naming the encoding.
        /// </summary>
        private void BtnToArray_Click(object sender, RoutedEventArgs e)
        {
            var senderButton = (Button)sender;
            var clientName = "";
            string clientBuffer = null;

            switch (senderButton.Name)
            {
                case "BtnASCIIToArray":
                    clientName = "ASCII编码";
                    clientBuffer = ViewModule.ASCII;
                    break;

                case "BtnGSMToArray":
                    clientName = "GSM编码";
                    clientBuffer = ViewModule.GSM;
                    break;

                case "BtnUTF8ToArray":
                    clientName = "UTF8编码";
                    clientBuffer = ViewModule.UTF8;
                    break;

                case "BtnUCS2BigToArray":
                    clientName = "大端UCS2编码";
                    clientBuffer = ViewModule.UCS2_BIG;
                    break;

                case "BtnUCS2LitToArray":
                    clientName = "小端UCS2编码";
                    clientBuffer = ViewModule.UCS2_LIT;
                    break;

                case "BtnUTF32BigToArray":
                    clientName = "大端UTF32编码";
                    clientBuffer = ViewModule.UTF32_BIG;
                    break;

                case "BtnUTF32LitToArray":
                    clientName = "小端UTF32编码";
                    clientBuffer = ViewModule.UTF32_LIT;
                    break;

                case "BtnGB2312ToArray":
                    clientName = "GB2312编码";
                    clientBuffer = ViewModule.GBK;
                    break;

                default:
                    break;
            }

            // The box must be non-empty and hex once whitespace is stripped, but HexStringToArray
            // receives the box text with its whitespace still in it.
            if (!string.IsNullOrEmpty(clientBuffer) && CharacterProcess.IsHexNumber(Regex.Replace(clientBuffer, @"\s", "")))
            {
                var output = OutputDiv;
                output += clientName + ":\r\n";
                output += CharacterProcess.HexStringToArray(clientBuffer) + "\r\n";
                // The block is added when the output is empty or does not already hold the same
                // block. The snackbar appears only when something was added, so repeated clicks
                // are silent.
                if (string.IsNullOrEmpty(ViewModule.Output))
                {
                    ViewModule.Output = output;
                    ShowSnackBarMessage(clientName + "已转为C数组，请在输出框查看！");
                }
                else if (!ViewModule.Output.Contains(output))
                {
                    ViewModule.Output += output;
                    ShowSnackBarMessage(clientName + "已转为C数组，请在输出框查看！");
                }
            }
        }

        /// <summary>
        /// Shared by the hex boxes: losing focus empties the status figures and hides any hex-only
        /// tip.
        /// </summary>
        private void TextBox_LostFocus(object sender, RoutedEventArgs e)
        {
            Binding.Clear();
            ShowTips(null, null);
        }
    }
}
