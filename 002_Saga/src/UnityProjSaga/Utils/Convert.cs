using System;
using System.Globalization;

namespace Saga.Utils
{
    /// <summary>
    /// Converts from string to selected type
    /// <example>Convert.toInt(jsonText["inventory-cnt"].Value);</example>
    /// </summary>
    public sealed class Convert
    {
        /// <summary>
        /// Enums try parse for Unity
        /// </summary>
        public static bool TryParse<T>(string value, out T result)
        {
            result = (T)Enum.GetValues(typeof(T)).GetValue(0);

            if (string.IsNullOrEmpty(value))
            {
                return false;
            }

            try
            {
                result = (T)Enum.Parse(typeof(T), value);
            }
            catch (Exception)
            {
                return false;
            }
            return true;
        }



        #region convert Methods
        /// <summary>
        /// Convert string to float
        /// </summary>
        /// <param name="text">float as string</param>
        /// <param name="def">Default value</param>
        /// <returns>float value</returns>
        public static float toFloat(string text, float def = 0f)
        {
            text = text.Replace(",", ".");
            float num;
            if (float.TryParse(text, System.Globalization.NumberStyles.Float, System.Globalization.CultureInfo.InvariantCulture, out num))
                return num;

            return def;

        }

        /// <summary>
        /// Convert string to int
        /// </summary>
        /// <param name="text">int as string</param>
        /// <param name="def">Default value</param>
        /// <returns>integer value</returns>
        public static int toInt(string text, int def = 0)
        {
            int num;
            if (Int32.TryParse(text, out num))
                return num;

            return def;
        }

        /// <summary>
        /// Convert string to bool
        /// </summary>
        /// <param name="text">bool atring: yes = true, no = false</param>
        /// <param name="def">Default value</param>
        /// <returns>boolean value</returns>
        public static bool toBool(string text, bool def = false)
        {
            if (text.ToLower() == "yes") return true;
            else if (text.ToLower() == "yep") return true;
            else if (text.ToLower() == "true") return true;
            else if (text.ToLower() == "always") return true;
            else if (text.ToLower() == "1") return true;

            else if (text.ToLower() == "no") return false;
            else if (text.ToLower() == "nope") return false;
            else if (text.ToLower() == "false") return false;
            else if (text.ToLower() == "never") return false;
            else if (text.ToLower() == "0") return false;

            return def;
        }

        /// <summary>
        /// Convert date to string
        /// </summary>
        /// <param name="date">DateTime object</param>
        /// <returns>date as string</returns>
        public static string toString(DateTime date)
        {
            CultureInfo culture = new CultureInfo("en-US");
            return date.ToString("u", culture);
        }

        /// <summary>
        /// Convert date to string
        /// </summary>
        /// <param name="date">DateTime object or DateTime.Empty</param>
        /// <returns>defaultValue if date is empty or date as string</returns>
        public static string toString(DateTime date, string defaultValue)
        {
            if (date.Year != 1)
            {
                CultureInfo culture = new CultureInfo("en-US");
                return date.ToString("u", culture);
            }
            return defaultValue;
        }

        public static string toString(float v)
        {
            return v.ToString().Replace(',', '.');
        }

        /// <summary>
        /// Convert string to date
        /// </summary>
        /// <param name="sdate">String with DateTime or null or rmpty string</param>
        /// <param name="defaultDate">Default DateTime</param>
        /// <returns>DateTime value or defaultDate if string is empty, null or invalid</returns>
        public static DateTime toDateTime(string sdate, DateTime defaultDate)
        {
            if (sdate != null && sdate != "")
            {
                CultureInfo culture = new CultureInfo("en-US");
                DateTime date;
                if (DateTime.TryParseExact(sdate, "u", culture, DateTimeStyles.None, out date))
                {
                    return date;
                }
            }
            return defaultDate;
        }

        /// <summary>
        /// Convert from string t oTimespan
        /// </summary>
        /// <param name="sdate">TimeSpan as string</param>
        /// <param name="defaultDate">Default TimeSpan</param>
        /// <returns>TimeSpan value or defaultDate</returns>
        public static TimeSpan toTimeSpan(string sdate, TimeSpan defaultDate)
        {
            if (sdate != null && sdate != "")
            {
                TimeSpan date;
                if (TimeSpan.TryParse(sdate, out date))
                {
                    return date;
                }
            }
            return defaultDate;
        }

        public static string toString(TimeSpan defaultDate)
        {
            return defaultDate.ToString();
        }
        #endregion

        public static int GetIntHashCode(string strText)
        {
            int uiHashCode = 0;
            if (!string.IsNullOrEmpty(strText))
            {
                return strText.GetHashCode();
            }
            return uiHashCode;

        }

    }

}
