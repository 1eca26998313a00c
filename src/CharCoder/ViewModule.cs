/*
 * Holds the strings shown by a data-bound view: Input, Output, a set of per-encoding strings named
 * ASCII through GBK, and the state of a tip (its message, its sender and whether it is shown).
 * Each property setter stores its value and then raises PropertyChanged with the property's own
 * name, so a bound view can refresh. The tip properties are linked: setting TipMessage to blank
 * text or TipsSender to null also turns ShowTips off. Helper methods convert between a compact hex
 * string and a comma-separated list of 0x-prefixed bytes, and Decode turns hex text into
 * characters through CharacterProcess.
 */
namespace ZendeRo.CharCoder
{
    using System;
    using System.Linq;
    using System.Text;
    using System.ComponentModel;
    using ZendeRo.Common;

    public class ViewModule : INotifyPropertyChanged
    {
        /// <summary>
        /// used to update the view display.
        /// </summary>
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// _output has no initializer, so Output is null until it is set or cleared, while the
        /// other text fields start as empty strings.
        /// </summary>
        private string _output;

        private string _input = "";
        /// <summary>
        /// As in every property here, the setter raises PropertyChanged even when the new value
        /// equals the old one, and raises nothing when no handler is attached.
        /// </summary>
        public string Input
        {
            get { return this._input; }
            set
            {
                this._input = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Input"));
                }
            }
        }

        private string _ascii = "";
        public string ASCII
        {
            get { return this._ascii; }
            set
            {
                this._ascii = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ASCII"));
                }
            }
        }

        private string _gsm = "";
        public string GSM
        {
            get { return this._gsm; }
            set
            {
                this._gsm = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("GSM"));
                }
            }
        }

        private string _utf8 = "";
        public string UTF8
        {
            get { return this._utf8; }
            set
            {
                this._utf8 = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UTF8"));
                }
            }
        }

        private string _ucs2_big = "";
        public string UCS2_BIG
        {
            get { return this._ucs2_big; }
            set
            {
                this._ucs2_big = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UCS2_BIG"));
                }
            }
        }

        private string _ucs2_lit = "";
        public string UCS2_LIT
        {
            get { return this._ucs2_lit; }
            set
            {
                this._ucs2_lit = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UCS2_LIT"));
                }
            }
        }

        private string _utf32_big = "";
        public string UTF32_BIG
        {
            get { return this._utf32_big; }
            set
            {
                this._utf32_big = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UTF32_BIG"));
                }
            }
        }

        private string _utf32_lit = "";
        public string UTF32_LIT
        {
            get { return this._utf32_lit; }
            set
            {
                this._utf32_lit = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("UTF32_LIT"));
                }
            }
        }

        private string _gbk = "";
        public string GBK
        {
            get { return this._gbk; }
            set
            {
                this._gbk = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("GBK"));
                }
            }
        }


        public string Output
        {
            get
            {
                return _output;
            }
            set
            {
                _output = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("Output"));
                }
            }
        }

        private string _tipMessage = "";
        /// <summary>
        /// A null, empty or whitespace-only message also sets ShowTips to false, which raises a
        /// second PropertyChanged, for ShowTips, after the one for TipMessage. A non-blank message
        /// leaves ShowTips as it was.
        /// </summary>
        public string TipMessage
        {
            get
            {
                return _tipMessage;
            }
            set
            {
                _tipMessage = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TipMessage"));
                }

                if (string.IsNullOrWhiteSpace(_tipMessage))
                {
                    ShowTips = false;
                }
            }
        }
        private System.Windows.UIElement _tipsSender;
        /// <summary>
        /// Setting this to null also turns ShowTips off. A non-null value does not turn it on.
        /// </summary>
        public System.Windows.UIElement TipsSender
        {
            get
            {
                return _tipsSender;
            }
            set
            {
                _tipsSender = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("TipsSender"));
                }

                if (null == _tipsSender)
                {
                    ShowTips = false;
                }
            }
        }

        private bool _showTips;

        /// <summary>
        /// Within this class ShowTips is only ever set to false, by the two setters above. Setting
        /// it to true is left to callers.
        /// </summary>
        public bool ShowTips
        {
            get
            {
                return _showTips;
            }
            set
            {
                _showTips = value;
                if (PropertyChanged != null)
                {
                    PropertyChanged(this, new PropertyChangedEventArgs("ShowTips"));
                }
            }
        }

        /// <summary>
        /// Resets the backing field of the named property to an empty string without raising
        /// PropertyChanged, so a bound view is not notified of the reset. Matching is
        /// case-sensitive. Names not listed here, including GSM, TipMessage, TipsSender and
        /// ShowTips, reach the default case and change nothing.
        /// </summary>
        public void ClearProperty(string propertyName)
        {
            switch (propertyName)
            {
                case "Input":
                    this._input = "";
                    break;

                case "ASCII":
                    this._ascii = "";
                    break;

                case "UTF8":
                    this._utf8 = "";
                    break;

                case "UCS2_BIG":
                    this._ucs2_big = "";
                    break;

                case "UCS2_LIT":
                    this._ucs2_lit = "";
                    break;

                case "UTF32_BIG":
                    this._utf32_big = "";
                    break;

                case "UTF32_LIT":
                    this._utf32_lit = "";
                    break;

                case "GBK":
                    this._gbk = "";
                    break;

                // Output is reset to an empty string here, not to the null it starts with.
                case "Output":
                    this._output = "";
                    break;
                default:
                    break;
            }
        }

        /// <summary>
        /// convert hex byte to array byte
        /// hex：'41' convert to ：'0x41'
        /// </summary>
        /// <param name="hex">hex string that want to convert to byte</param>
        public string Hex2Array(string hex)
        {
            StringBuilder sb = new StringBuilder();
            int index = 0;

            // Each pass copies two characters behind a 0x prefix and adds a comma if any character
            // remains. For "414" the only pass writes "0x41,", and the loop then stops because
            // index 2 is not below 2; the step below adds the last digit, giving "0x41,0x04". An
            // empty string skips the loop and yields "". Characters are not checked to be hex
            // digits.
            for (index = 0; index < hex.Length - 1; )
            {
                sb.Append("0x");
                sb.Append(hex.Substring(index, 2));
                index += 2;
                if (index < hex.Length)
                    sb.Append(",");
            }

            // A single leftover digit is written as its own byte with a leading zero; the loop has
            // already written the comma before it.
            if (index < hex.Length)
            {
                sb.Append("0x0");
                sb.Append(hex.Substring(index, 1));
            }

            return sb.ToString();
        }

        /// <summary>
        /// convert byte array to hex
        /// 0x41,0x42,0x43  convert to  414243
        /// </summary>
        /// <param name="array">array to convert</param>
        public string Array2Hex(string array)
        {
            StringBuilder sb = new StringBuilder();
            string strRemain = array;

            // Each pass finds the next "0x", takes the text up to the comma that follows it as one
            // element, and drops everything through that comma. For "0x41, 0x42" the first pass
            // yields "41", and the remaining " 0x42" yields "42", so the result is "4142". Text
            // before each 0x is skipped. Elements are not padded, so "0x4" adds only "4".
            while (strRemain.Length > 0)
            {
                int index = strRemain.IndexOf("0x");
                // Stops at the first remainder with no 0x, so trailing text without that prefix is
                // dropped.
                if (index < 0)
                    break;

                index += 2; //beyond "0x"

                string strHex = "";
                // An element runs from after "0x" up to the next comma after it, or to the end of
                // the text. Whatever lies between is copied as is.
                int idxComma = strRemain.IndexOf(",", index);
                if (idxComma < 0)
                {
                    // With no later comma, the rest of the text, including any trailing spaces,
                    // becomes the last element.
                    strHex = strRemain.Substring(index, strRemain.Length - index);
                    strRemain = "";
                }
                else
                {
                    strHex = strRemain.Substring(index, idxComma - index);
                    idxComma += 1; //continue to next
                    strRemain = strRemain.Substring(idxComma, strRemain.Length - idxComma);
                }
                sb.Append(strHex);
            }

            return sb.ToString();
        }

        /// <summary>
        /// Returns null, not an empty string, when CharacterProcess.CheckHexString rejects the
        /// input. Otherwise the text comes from DecodeHexString2Text, which receives the given code
        /// name.
        /// </summary>
        public string Decode(string hex, string codeName)
        {
            if (CharacterProcess.CheckHexString(hex))
            {
                return CharacterProcess.DecodeHexString2Text(hex, codeName);
            }
            else
            {
                return null;
            }
        }
    }
}
