/*
 * Lists frequency regions as named integer codes, with custom at zero and a reserved code at the
 * top.
 */
namespace Jalrinia.Data.Config
{
    public enum Region
    {
        FREQ_CUSTOM = 0,
        FREQ_FCC=1,
        FREQ_ETSI=2,
        FREQ_CHN1=3,
        FREQ_CHN2=4,
        FREQ_JPN=5,
        FREQ_HK=6,
        FREQ_TAIWAN=7,
        FREQ_ETSI_UPPER=8,
        FREQ_KOREA=9,
        /// <summary>
        /// Values from here are hexadecimal literals, so numbering jumps from 9 to 16, leaving 10
        /// through 15 unused.
        /// </summary>
        FREQ_MALAYSIA=0X10,     //16
        FREQ_SOUTH_AFRICA=0X11, //17
        FREQ_BRAZIL=0X12,       //18
        FREQ_THAILAND=0X13,     //19
        FREQ_AUSTRALIA=0X14,        //20
        FREQ_SINGAPORE=0X15,        //21
        FREQ_INDIA=0X16,        //22
        FREQ_URUGUAY = 0X17,    //23
        FREQ_VIETNAM = 0X18,    //24
        FREQ_ISRAEL=0X19,        // 25
        /// <summary>
        /// 0x20 is 32, so codes 26 through 31 are unused.
        /// </summary>
        FREQ_PHILIPPINES=0X20,        //32
        FREQ_INDONESIA = 0X21,
        FREQ_NEW_ZEALAND=0X22,
        FREQ_PERU=0X23,
        FREQ_RUSSIA=0X24,
        FREQ_FOR_RESERVED=0xFF,
    }
}
