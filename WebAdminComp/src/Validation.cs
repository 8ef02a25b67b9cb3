/*
 * Provides stateless string checks used while validating imported fields: absence of listed
 * punctuation, letter and digit content, dates, numbers, e-mail, IPv4 and a ten-character
 * identifier layout. Most of the checks turn exceptions into a false result. Some have special
 * results for empty or null input, and several return true for empty input because their loops
 * never run.
 */
namespace WebAdminComp
{
    using System;
    using System.Text.RegularExpressions;

    public class Validation
    {
        /// <summary>
        /// Returns true when no character of the value is in the filter list, and false as soon as
        /// one is found. So callers negate the result to reject a value.
        /// </summary>
        public static bool ContainSpecialCharacters(string strFieldValue, string strSpace)
        {
            try
            {
                int filterSize = 0;
                // "Y" sizes the list at 31 entries, slots 0 to 30, leaving space out. Any other
                // argument, including the empty string, uses 32 entries so that slot 31 can hold a
                // space.
                if (strSpace == "Y")
                {
                    filterSize = 0x1f;
                }
                else
                {
                    filterSize = 0x20;
                }
                string[] strFilter = new string[filterSize];
                strFilter[0] = "!";
                strFilter[1] = "#";
                strFilter[2] = "$";
                strFilter[3] = "%";
                strFilter[4] = "^";
                strFilter[5] = "+";
                strFilter[6] = "|";
                strFilter[7] = "=";
                strFilter[8] = "-";
                strFilter[9] = "~";
                strFilter[10] = "`";
                strFilter[11] = "*";
                strFilter[12] = "_";
                strFilter[13] = @"\";
                strFilter[14] = "/";
                strFilter[15] = "?";
                strFilter[0x10] = "\"";
                strFilter[0x11] = ":";
                strFilter[0x12] = ";";
                strFilter[0x13] = ",";
                strFilter[20] = "@";
                strFilter[0x15] = "&";
                strFilter[0x16] = "(";
                strFilter[0x17] = ")";
                strFilter[0x18] = "{";
                strFilter[0x19] = "}";
                strFilter[0x1a] = "[";
                strFilter[0x1b] = "]";
                strFilter[0x1c] = "<";
                strFilter[0x1d] = ">";
                strFilter[30] = ".";
                if (strSpace != "Y")
                {
                    strFilter[0x1f] = " ";
                }
                // Each character is compared with every filter entry as a one-character string.
                // For example, AB-1 fails at the hyphen in slot 8. An empty value passes because
                // the loop never runs.
                for (int chLoopCounter = 0; chLoopCounter < strFieldValue.Length; chLoopCounter++)
                {
                    string specialChar = strFieldValue.Substring(chLoopCounter, 1);
                    for (int chLoopOne = 0; chLoopOne < strFilter.Length; chLoopOne++)
                    {
                        if (strFilter[chLoopOne] == specialChar)
                        {
                            return false;
                        }
                    }
                }
                return true;
            }
            catch
            {
                // A null value throws on Length and lands here, so null yields false.
                return false;
            }
        }

        /// <summary>
        /// Checks only the first five characters for ASCII letters. Substring throws
        /// ArgumentOutOfRangeException for inputs shorter than five characters, and nothing here
        /// catches it.
        /// </summary>
        public static bool isAllAlphabets(string strSource)
        {
            string strNum = strSource.Substring(0, 5);
            char[] numArray1 = strNum.ToCharArray();
            bool blnFlag = false;
            for (int i = 0; i < strNum.Length; i++)
            {
                if (((numArray1[i] >= 'A') & (numArray1[i] <= 'Z')) || ((numArray1[i] >= 'a') & (numArray1[i] <= 'z')))
                {
                    blnFlag = true;
                    continue;
                }
                return false;
            }
            return blnFlag;
        }

        /// <summary>
        /// Returns true once at least one ASCII digit and one ASCII letter have been seen. A1 gives
        /// true, while AB and 12 give false.
        /// </summary>
        public static bool IsAlphaAndNumeric(string strSource)
        {
            char[] chars = strSource.ToCharArray();
            bool blnNumeric = false;
            bool blnAlphabet = false;
            try
            {
                for (int i = 0; i < strSource.Length; i++)
                {
                    if ((chars[i] >= '0') & (chars[i] <= '9'))
                    {
                        blnNumeric = true;
                    }
                    if ((chars[i] >= 'A') & (chars[i] <= 'Z'))
                    {
                        blnAlphabet = true;
                    }
                    if ((chars[i] >= 'a') & (chars[i] <= 'z'))
                    {
                        blnAlphabet = true;
                    }
                    if (blnAlphabet && blnNumeric)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// The empty string gives true because the loop never runs. The first character outside 0
        /// to 9 gives false.
        /// </summary>
        public static bool IsAllNumbers(string strSource)
        {
            char[] chars = strSource.ToCharArray();
            bool blnNumeric = false;
            try
            {
                for (int i = 0; i < strSource.Length; i++)
                {
                    blnNumeric = (chars[i] >= '0') & (chars[i] <= '9');
                    if (!blnNumeric)
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns true at the first ASCII letter. A string of only digits and symbols gives false.
        /// </summary>
        public static bool IsAtleatOneAlphabet(string strSource)
        {
            char[] chars = strSource.ToCharArray();
            bool blnAlphabet = false;
            try
            {
                for (int i = 0; i < strSource.Length; i++)
                {
                    if ((chars[i] >= 'A') & (chars[i] <= 'Z'))
                    {
                        blnAlphabet = true;
                    }
                    if ((chars[i] >= 'a') & (chars[i] <= 'z'))
                    {
                        blnAlphabet = true;
                    }
                    if (blnAlphabet)
                    {
                        return true;
                    }
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Whitespace-only text is blank. Null throws on Trim, so the catch returns false.
        /// </summary>
        public static bool IsBlank(string strSource)
        {
            try
            {
                if (strSource.Trim() == "")
                {
                    return true;
                }
                return false;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Slashes become hyphens, and the first three parts are read as day, month and year; extra
        /// parts are ignored. An impossible day, a non-number, or fewer than three parts makes the
        /// DateTime build or the conversion throw, giving false.
        /// </summary>
        public static bool IsDate(string strSource)
        {
            bool blnDate = true;
            try
            {
                strSource = strSource.Replace("/", "-");
                string[] strArr = strSource.Split(new char[] { '-' });
                DateTime dt = new DateTime(Convert.ToInt16(strArr[2]), Convert.ToInt16(strArr[1]), Convert.ToInt16(strArr[0]));
            }
            catch
            {
                blnDate = false;
            }
            return blnDate;
        }

        /// <summary>
        /// Convert.ToInt32 turns null into 0, so null gives true. Text outside the int range throws
        /// OverflowException and gives false.
        /// </summary>
        public static bool IsInteger(string sData)
        {
            try
            {
                int i = Convert.ToInt32(sData);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Returns false only when a parsed date is at or after the current moment. Text that
        /// cannot be parsed falls through the empty catch and returns true.
        /// </summary>
        public static bool IsLessThanCurrentDate(string strSource)
        {
            bool blnGreaterThanCurrentDate = true;
            try
            {
                strSource = strSource.Replace("/", "-");
                string[] strArr = strSource.Split(new char[] { '-' });
                DateTime dt = new DateTime(Convert.ToInt16(strArr[2]), Convert.ToInt16(strArr[1]), Convert.ToInt16(strArr[0]));
                if (dt >= DateTime.Now)
                {
                    return false;
                }
            }
            catch
            {
            }
            return blnGreaterThanCurrentDate;
        }

        public static bool IsLongInteger(string sData)
        {
            try
            {
                long longIngeter = Convert.ToInt64(sData);
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Uses Convert.ToSingle with the current culture, so decimal and exponent forms such as
        /// 1.5 or 1E3 also give true.
        /// </summary>
        public static bool IsNumeric(string sData)
        {
            try
            {
                float i = Convert.ToSingle(sData);
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsValidEmail(string strSource)
        {
            // The local part allows letters, digits, underscore, hyphen and dot. The domain is
            // either dotted labels or a bracketed set of three IPv4 octets. It ends with 2 to 4
            // letters or 1 to 3 digits, with an optional closing bracket.
            string strRegex = @"^([a-zA-Z0-9_\-\.]+)@((\[[0-9]{1,3}\.[0-9]{1,3}\.[0-9]{1,3}\.)|(([a-zA-Z0-9\-]+\.)+))([a-zA-Z]{2,4}|[0-9]{1,3})(\]?)$";
            Regex re = new Regex(strRegex);
            if (re.IsMatch(strSource))
            {
                return true;
            }
            return false;
        }

        public static bool IsValidIPAddress(string IPAddress)
        {
            string ipAddr = IPAddress;
            char[] cArray1 = new char[] { '.' };
            string[] strIP = ipAddr.Split(cArray1);
            if (strIP.Length != 4)
            {
                return false;
            }
            try
            {
                if ((Convert.ToInt16(strIP[0]) < 1) || (Convert.ToInt16(strIP[0]) > 0xff))
                {
                    return false;
                }
                for (int i = 1; i < strIP.Length; i++)
                {
                    if ((Convert.ToInt16(strIP[i]) > 0xff) || (Convert.ToInt16(strIP[i]) < 0))
                    {
                        return false;
                    }
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        public static bool IsValidPANNO(string strSource)
        {
            // A null argument throws here, before the try, and the exception reaches the caller.
            char[] pan = strSource.ToCharArray();
            try
            {
                // An empty value is accepted. Otherwise all of these must hold: no listed
                // character or space, a length of 10, letters in positions 0 to 4, a value that
                // IsNumeric accepts in positions 5 to 8, and a letter at position 9. For example,
                // ABCDE1234F passes.
                if (strSource == "")
                {
                    return true;
                }
                if (!ContainSpecialCharacters(strSource, ""))
                {
                    return false;
                }
                if (pan.Length != 10)
                {
                    return false;
                }
                string strNum = strSource.Substring(5, 4);
                bool blnAllAlphabets = isAllAlphabets(strSource);
                if (!blnAllAlphabets)
                {
                    return false;
                }
                if (!IsNumeric(strNum.Trim()))
                {
                    return false;
                }
                if ((((pan[9] < 'A') | (pan[9] > 'Z')) && ((pan[9] < 'a') | (pan[9] > 'z'))) && ((pan[9] < 'A') | (pan[9] > 'Z')))
                {
                    return false;
                }
                return true;
            }
            catch
            {
            }
            // An exception inside the try also ends here, so it yields true.
            return true;
        }
    }
}
