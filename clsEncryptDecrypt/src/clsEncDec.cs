/*
 * Obscures a string of up to 97 characters into a 100-character string keyed by a date.
 * Gfn_Encrypt first rearranges the input according to its exact length and pads it with fixed
 * filler. It then turns the seed date into a digit string of at least 100 digits by counting
 * seconds from a fixed reference date and repeating that count ten times. Each character code is
 * lowered by the seed digit at the same position, and the shifted codes are turned back into
 * characters and joined. The class has no fields, so nothing carries over between calls.
 */
using System;
namespace clsEncryptDecrypt
{
    /// <summary>
    /// Holds no fields, so one instance can serve any number of calls without one call affecting
    /// another.
    /// </summary>
    public class clsEncDec
    {
        /// <summary>
        /// Does nothing, so no setup is needed before Gfn_Encrypt is called.
        /// </summary>
        public clsEncDec()
        {
        }

        /// <summary>
        /// Returns the obscured text, or null when the input is longer than 97 characters. v_Seed
        /// must be something DateDiff can read as a date, because it becomes the number key for
        /// every character. Both parameters are reassigned inside the method, but they are passed
        /// by value, so the caller's variables keep their values. The same text and the same seed
        /// always give the same output, because nothing random or stored takes part.
        /// </summary>
        public string Gfn_Encrypt(string s_EncryptionText, object v_Seed)
        {
            // Holds one character code per position, first the rearranged text and then the
            // shifted values. Only indices 0 to 99 are used, one slot fewer than the array holds.
            int[] l_EncData = new int[101];
            int[] l_DmyData = new int[101];
            // Starts as null, so the over-length branch returns null. In the other branch the
            // first += treats null as empty, so the result holds exactly the joined characters.
            string l_Encryption = null;
            // Counter shared by the three loops below. Each loop sets it back to 0 before it
            // starts.
            int l_Cnt;
            // 97 is the largest length that fits. The length-97 layout is a three-character prefix
            // plus the 97 input characters, exactly the 100 positions the loops read. Strings.Len
            // returns 0 for null or empty text, so such input passes this check.
            if (Microsoft.VisualBasic.Strings.Len(s_EncryptionText) > 97)
			{
				// Shows a modal error box, then falls through to the return with l_Encryption
				// still null. Nothing is thrown, so callers see the failure only as a null result.
				Microsoft.VisualBasic.Interaction.MsgBox("The data send for encryption exceeds 97 characters", Microsoft.VisualBasic.MsgBoxStyle.Critical, null);
			}
            else
            {
                // Each input length gets its own layout. Lengths 1 to 8 each start with a
                // different marker character and mix the input with fixed filler. Lengths 9 to 97
                // share one scheme with a numbered prefix. A length of 0 matches no case and
                // leaves the text unchanged.
                switch (Microsoft.VisualBasic.Strings.Len(s_EncryptionText))
                {
                    // Length 1 is the marker, the single character, then a fixed filler run. For
                    // example, "A" gives "*A" followed by the filler.
                    case 1:
                        s_EncryptionText = "*" + s_EncryptionText.Substring(0, 1) + "#^:@>^=$^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 2 is the marker, both characters in their original order, then
                    // filler.
                    case 2:
                        s_EncryptionText = "!" + s_EncryptionText.Substring(0, 2) + "^:@>^=$^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 3 is the marker, the first two characters, a piece of filler, the
                    // third character, then more filler, so the third character moves away from
                    // the first two.
                    case 3:
                        s_EncryptionText = "&" + s_EncryptionText.Substring(0, 2) + "^:@>^=" + s_EncryptionText.Substring(2, 1) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 4 puts the fourth character before the third, each set between filler
                    // characters. For example, "ABCD" gives "#AB", filler, "D", "=", "C", then the
                    // rest of the filler.
                    case 4:
                        s_EncryptionText = "#" + s_EncryptionText.Substring(0, 2) + "^:@>" + s_EncryptionText.Substring(3, 1) + "=" + s_EncryptionText.Substring(2, 1) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 5 places characters 5, 4 and 3 in reverse order between filler
                    // characters after the first two. For example, "ABCDE" gives "@AB^:E>D=C"
                    // followed by filler.
                    case 5:
                        s_EncryptionText = "@" + s_EncryptionText.Substring(0, 2) + "^:" + s_EncryptionText.Substring(4, 1) + ">" + s_EncryptionText.Substring(3, 1) + "=" + s_EncryptionText.Substring(2, 1) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 6 arranges three pairs in the order 5–6, 1–2, 3–4, with filler
                    // between them. For example, "ABCDEF" gives "]EF:]AB>CD" followed by filler.
                    case 6:
                        s_EncryptionText = "]" + s_EncryptionText.Substring(4, 2) + ":]" + s_EncryptionText.Substring(0, 2) + ">" + s_EncryptionText.Substring(2, 2) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 7 takes characters 2–4, then character 1, then characters 5–7. For
                    // example, "ABCDEFG" gives "~BCD[A<EFG" followed by filler.
                    case 7:
                        s_EncryptionText = "~" + s_EncryptionText.Substring(1, 3) + "[" + s_EncryptionText.Substring(0, 1) + "<" + s_EncryptionText.Substring(4, 3) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 8 arranges pairs in the order 7–8, 5–6, 1–2, 3–4, with one backslash
                    // after the first pair. For example, "ABCDEFGH" gives "/GH\EFABCD" followed by
                    // filler.
                    case 8:
                        s_EncryptionText = "/" + s_EncryptionText.Substring(6, 2) + "\\" + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // From length 9 on, the prefix is "(" plus two digits equal to the length
                    // minus 8, so 9 gives "01" and 97 gives "89". Then come pairs 7–8, 5–6, 1–2,
                    // 3–4, and finally everything from the ninth character on. For example,
                    // "ABCDEFGHI" gives "(01GHEFABCDI" followed by filler.
                    case 9:
                        s_EncryptionText = "(01" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 1) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 10 follows the same scheme with a two-character tail. For example,
                    // "0123456789" gives "(02", "67", "45", "01", "23", "89", then filler.
                    case 10:
                        s_EncryptionText = "(02" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 2) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 11 has the prefix "(03". Substring(8, 3) copies the last three
                    // characters after the four reordered pairs.
                    case 11:
                        s_EncryptionText = "(03" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 3) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 12:
                        s_EncryptionText = "(04" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 4) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 13:
                        s_EncryptionText = "(05" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 5) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 14:
                        s_EncryptionText = "(06" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 6) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 15:
                        s_EncryptionText = "(07" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 7) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 16:
                        s_EncryptionText = "(08" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 8) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 17:
                        s_EncryptionText = "(09" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 9) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 18:
                        s_EncryptionText = "(10" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 10) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 19:
                        s_EncryptionText = "(11" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 11) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 20 has the prefix "(12", from 20 minus 8. The tail Substring(8, 12)
                    // always reaches exactly to the end of the input, because 8 plus 12 is 20.
                    case 20:
                        s_EncryptionText = "(12" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 12) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 21:
                        s_EncryptionText = "(13" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 13) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 22:
                        s_EncryptionText = "(14" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 14) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 23:
                        s_EncryptionText = "(15" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 15) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 24:
                        s_EncryptionText = "(16" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 16) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 25:
                        s_EncryptionText = "(17" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 17) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 26:
                        s_EncryptionText = "(18" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 18) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 27:
                        s_EncryptionText = "(19" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 19) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 28:
                        s_EncryptionText = "(20" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 20) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 29:
                        s_EncryptionText = "(21" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 21) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 30 has the prefix "(22". The tail of 22 characters comes after the
                    // first eight, which are reordered as pairs.
                    case 30:
                        s_EncryptionText = "(22" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 22) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 31:
                        s_EncryptionText = "(23" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 23) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 32:
                        s_EncryptionText = "(24" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 24) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 33:
                        s_EncryptionText = "(25" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 25) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 34:
                        s_EncryptionText = "(26" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 26) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 35:
                        s_EncryptionText = "(27" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 27) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 36:
                        s_EncryptionText = "(28" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 28) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 37:
                        s_EncryptionText = "(29" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 29) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 38:
                        s_EncryptionText = "(30" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 30) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 39:
                        s_EncryptionText = "(31" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 31) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 40 has the prefix "(32". In every case from 9 on, the tail count is
                    // the length minus 8, so Substring never reads past the end.
                    case 40:
                        s_EncryptionText = "(32" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 32) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 41:
                        s_EncryptionText = "(33" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 33) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 42:
                        s_EncryptionText = "(34" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 34) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 43:
                        s_EncryptionText = "(35" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 35) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 44:
                        s_EncryptionText = "(36" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 36) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 45:
                        s_EncryptionText = "(37" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 37) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 46:
                        s_EncryptionText = "(38" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 38) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 47:
                        s_EncryptionText = "(39" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 39) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 48:
                        s_EncryptionText = "(40" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 40) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 49:
                        s_EncryptionText = "(41" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 41) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 50 has the prefix "(42". The tail copies the last 42 characters
                    // unchanged and in order.
                    case 50:
                        s_EncryptionText = "(42" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 42) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 51:
                        s_EncryptionText = "(43" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 43) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 52:
                        s_EncryptionText = "(44" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 44) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 53:
                        s_EncryptionText = "(45" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 45) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 54:
                        s_EncryptionText = "(46" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 46) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 55:
                        s_EncryptionText = "(47" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 47) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 56:
                        s_EncryptionText = "(48" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 48) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 57:
                        s_EncryptionText = "(49" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 49) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 58:
                        s_EncryptionText = "(50" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 50) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 59:
                        s_EncryptionText = "(51" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 51) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 60 has the prefix "(52". Only the first eight characters are moved;
                    // the other 52 keep their relative order.
                    case 60:
                        s_EncryptionText = "(52" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 52) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 61:
                        s_EncryptionText = "(53" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 53) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 62:
                        s_EncryptionText = "(54" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 54) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 63:
                        s_EncryptionText = "(55" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 55) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 64:
                        s_EncryptionText = "(56" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 56) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 65:
                        s_EncryptionText = "(57" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 57) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 66:
                        s_EncryptionText = "(58" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 58) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 67:
                        s_EncryptionText = "(59" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 59) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 68:
                        s_EncryptionText = "(60" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 60) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 69:
                        s_EncryptionText = "(61" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 61) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 70:
                        s_EncryptionText = "(62" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 62) + "^^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 71:
                        s_EncryptionText = "(63" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 63) + "^^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 72:
                        s_EncryptionText = "(64" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 64) + "^^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 73:
                        s_EncryptionText = "(65" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 65) + "^^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 74:
                        s_EncryptionText = "(66" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 66) + "^^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 75:
                        s_EncryptionText = "(67" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 67) + "^^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 76:
                        s_EncryptionText = "(68" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 68) + "^^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 77:
                        s_EncryptionText = "(69" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 69) + "^^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 78:
                        s_EncryptionText = "(70" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 70) + "^^^^^^^^^^^^^^^^^^^";

                        break;
                    case 79:
                        s_EncryptionText = "(71" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 71) + "^^^^^^^^^^^^^^^^^^";

                        break;
                    // Length 80 has the prefix "(72". The filler run after the tail gets shorter
                    // as the copied tail gets longer.
                    case 80:
                        s_EncryptionText = "(72" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 72) + "^^^^^^^^^^^^^^^^^";

                        break;
                    case 81:
                        s_EncryptionText = "(73" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 73) + "^^^^^^^^^^^^^^^^";

                        break;
                    case 82:
                        s_EncryptionText = "(74" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 74) + "^^^^^^^^^^^^^^^";

                        break;
                    case 83:
                        s_EncryptionText = "(75" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 75) + "^^^^^^^^^^^^^^";

                        break;
                    case 84:
                        s_EncryptionText = "(76" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 76) + "^^^^^^^^^^^^^";

                        break;
                    case 85:
                        s_EncryptionText = "(77" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 77) + "^^^^^^^^^^^^";

                        break;
                    case 86:
                        s_EncryptionText = "(78" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 78) + "^^^^^^^^^^^";

                        break;
                    case 87:
                        s_EncryptionText = "(79" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 79) + "^^^^^^^^^^";

                        break;
                    case 88:
                        s_EncryptionText = "(80" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 80) + "^^^^^^^^^";

                        break;
                    case 89:
                        s_EncryptionText = "(81" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 81) + "^^^^^^^^";

                        break;
                    case 90:
                        s_EncryptionText = "(82" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 82) + "^^^^^^^";

                        break;
                    case 91:
                        s_EncryptionText = "(83" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 83) + "^^^^^^";

                        break;
                    case 92:
                        s_EncryptionText = "(84" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 84) + "^^^^^";

                        break;
                    case 93:
                        s_EncryptionText = "(85" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 85) + "^^^^";

                        break;
                    case 94:
                        s_EncryptionText = "(86" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 86) + "^^^";

                        break;
                    // Length 95 has the prefix "(87". That gives 3 plus 95 characters, then two
                    // carets, 100 in all.
                    case 95:
                        s_EncryptionText = "(87" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 87) + "^^";

                        break;
                    // Length 96 has the prefix "(88". That gives 3 plus 96 characters and a single
                    // caret, 100 in all.
                    case 96:
                        s_EncryptionText = "(88" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 88) + "^";

                        break;
                    // Length 97 has the prefix "(89" and no filler. Three plus 97 is exactly the
                    // 100 characters the loops need.
                    case 97:
                        s_EncryptionText = "(89" + s_EncryptionText.Substring(6, 2) + s_EncryptionText.Substring(4, 2) + s_EncryptionText.Substring(0, 2) + s_EncryptionText.Substring(2, 2) + s_EncryptionText.Substring(8, 89);

                        break;
                }
                // Counts whole seconds from the fixed reference date to the seed date. The
                // first-day-of-week and first-week-of-year arguments matter only for week-based
                // intervals, not for seconds. For example, a seed exactly one day after the
                // reference date gives 86400.
                v_Seed = Microsoft.VisualBasic.DateAndTime.DateDiff("s", "1000/01/01", System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(v_Seed), Microsoft.VisualBasic.FirstDayOfWeek.Sunday, Microsoft.VisualBasic.FirstWeekOfYear.Jan1);
                // Zero-pads the count to at least ten digits. A longer count keeps all its digits
                // and is not cut. For example, 86400 becomes "0000086400".
                v_Seed = Microsoft.VisualBasic.Strings.Format(System.Runtime.CompilerServices.RuntimeHelpers.GetObjectValue(v_Seed), "0000000000");
                // Joins ten copies of the formatted count, all taken from the value before this
                // assignment. That gives a seed string of at least 100 digits, so the shifting
                // loop below has a digit for each of the 100 positions. For example, "0000086400"
                // becomes that ten-digit block repeated ten times.
                v_Seed = Microsoft.VisualBasic.CompilerServices.ObjectType.StrCatObj(Microsoft.VisualBasic.CompilerServices.ObjectType.StrCatObj(Microsoft.VisualBasic.CompilerServices.ObjectType.StrCatObj(Microsoft.VisualBasic.CompilerServices.ObjectType.StrCatObj(Microsoft.VisualBasic.CompilerServices.ObjectType.StrCatObj(Microsoft.VisualBasic.CompilerServices.ObjectType.StrCatObj(Microsoft.VisualBasic.CompilerServices.ObjectType.StrCatObj(Microsoft.VisualBasic.CompilerServices.ObjectType.StrCatObj(Microsoft.VisualBasic.CompilerServices.ObjectType.StrCatObj(v_Seed, v_Seed), v_Seed), v_Seed), v_Seed), v_Seed), v_Seed), v_Seed), v_Seed), v_Seed);
                l_Cnt = 0;
                // A do-while loop that tests after the body. Starting from 0 and stopping after
                // 99, it runs exactly 100 times.
                do
                {
                    // Mid is 1-based, so l_Cnt + 1 maps index 0 to the first character. Over the
                    // 100 passes this reads characters 1 to 100 of the rearranged text. Asc gives
                    // the code of each character.
                    l_EncData[l_Cnt] = Microsoft.VisualBasic.Strings.Asc(Microsoft.VisualBasic.Strings.Mid(s_EncryptionText, checked(l_Cnt + 1), 1));
                    l_Cnt = checked(l_Cnt + 1);
                }
                while (l_Cnt <= 99);
                // Second pass over the same 100 indices, applying the seed digits to the codes
                // collected above.
                l_Cnt = 0;
                do
                {
                    // Lowers each code by the seed digit at the same position, read as a number
                    // from 0 to 9. For example, '^' (94) at a position whose seed digit is 7
                    // becomes 87, which is 'W'. With the seed string "0000086400…", the first five
                    // codes are unchanged and the sixth drops by 8. Math.Round and the checked
                    // cast only turn the double back into an int, because the difference is
                    // already a whole number.
                    l_EncData[l_Cnt] = checked((int)Math.Round(l_EncData[l_Cnt] - Microsoft.VisualBasic.CompilerServices.DoubleType.FromString(Microsoft.VisualBasic.Strings.Mid(Microsoft.VisualBasic.CompilerServices.StringType.FromObject(v_Seed), l_Cnt + 1, 1))));
                    l_Cnt = checked(l_Cnt + 1);
                }
                while (l_Cnt <= 99);
                // Third pass, turning the 100 shifted codes back into characters in index order.
                l_Cnt = 0;
                do
                {
                    // Chr turns each shifted code back into a character, and the result grows by
                    // one character per index. One hundred codes give a 100-character output whose
                    // positions match the rearranged input one for one.
                    l_Encryption += Microsoft.VisualBasic.CompilerServices.StringType.FromChar(Microsoft.VisualBasic.Strings.Chr(l_EncData[l_Cnt]));
                    l_Cnt = checked(l_Cnt + 1);
                }
                while (l_Cnt <= 99);
            }
            // Returns null after the length warning. Otherwise it returns the shifted text, built
            // entirely from this call's arguments.
            return l_Encryption;
        }
    }
}
