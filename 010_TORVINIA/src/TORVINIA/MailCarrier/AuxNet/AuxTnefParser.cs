/*
 * Maps one Base64 character to its 6-bit value, or to -1 outside the alphabet.
 */
namespace TORVINIA.MailCarrier.AuxNet
{
    /// <summary>
    /// TNEF파서입니다 (Sample..)
    /// </summary>
    public class AuxTnefParser
    {
        private unsafe void* _attachments;

        /// <summary>
        /// The subtractions are unsigned, so a character below a range's start wraps to a large
        /// value and fails that test; 'C' gives 2, '0' gives 52 and '=' gives -1.
        /// </summary>
        private int DecodeBase64Char(uint ch)
        {
            // 0~25
            if (ch - 65 <= 25)
                return (int)(ch - 65);
            // 26~51
            if (ch - 97 <= 25)
                return (int)(ch - 97 + 26);
            // 52~61
            if (ch - 48 <= 9)
                return (int)(ch - 48 + 52);
            // 62
            if (ch == '+')
                return 62;
            // 63
            return (ch == '/') ? 63 : -1;
        }
    }
}
