/*
 * Defines SMS content formats and the two-byte TLV tags of an SMS command. The tests show tag
 * 0x8180 written high byte first.
 */
namespace ZendeRo.ObbeZaCommand
{
    /// <summary>
    /// 短信内容格式，顺序与ComboBoxFormat的选项一致
    /// </summary>
    public enum SMSFormat
    {
        CustomASCII = 0,
        CustomChinese = 1,
        StandardASCII = 2,
        StandardChinese = 3
    }

    /// <summary>
    /// 短信命令的TLV标签
    /// </summary>
    public enum Tag
    {
        SMSNumber = 0x8180,
        SMSFormat = 0x8181,
        SMSBody = 0x8182
    }
}
