using System;
using System.Collections.Generic;
using System.Linq;
using System.Globalization;
using System.Text;

namespace CommManager
{
    /// <summary>
    /// 类型转换
    /// </summary>
    public static class ConvertHelper
    {
        /// <summary>
        /// 转成字符串，并用“,”连接
        /// </summary>
        /// <param name="_intList"></param>
        /// <returns></returns>
        public static string ToStrs(this List<int> _intList)
        {
            // Every item gets a trailing comma and TrimEnd strips the last one, so [1, 2, 3] gives
            // "1,2,3" and an empty list gives an empty string.
            StringBuilder _sb = new StringBuilder();
            foreach (int _iVar in _intList)
            {
                _sb.Append(_iVar).Append(",");
            }
            return _sb.ToString().TrimEnd(',');
        }

        #region  int
        public static int ToInt(this object data)
        {
            if (data == null)
            {
                return 0;
            }
            int result;

            var flag = int.TryParse(data.ToString(), out result);

            if (flag)
                return result;
            else
            {
                try
                {
                    return Convert.ToInt32(data.ToDouble(0));
                }
                catch (Exception)
                {
                    return 0;
                }
            }
        }

        /// <summary>
        /// Unlike ToInt there is no decimal fallback, so "3.6" yields null rather than 4.
        /// </summary>
        public static int? ToIntOrNull(this object data)
        {
            if (data == null)
            {
                return null;
            }
            int result;

            var flag = int.TryParse(data.ToString(), out result);

            if (flag)
                return result;
            else
            {
                return null;
            }
        }
        #endregion

        #region double
        /// <summary>
        /// Parsing follows the current culture, so group and decimal separators are read as that
        /// culture defines them; null or unparseable input gives 0.
        /// </summary>
        public static double ToDouble(this object data)
        {
            if (data == null)
            {
                return 0;
            }

            double result;

            return double.TryParse(data.ToString(), out result) ? result : 0;
        }

        /// <summary>
        /// Uses Math.Round's default half-to-even rule, so 0.125 at 2 digits gives 0.12.
        /// </summary>
        public static double ToDouble(this object data, int digits)
        {
            return Math.Round(data.ToDouble(), digits);
        }

        public static double? ToDoubleOrNull(this object data)
        {
            if (data == null)
            {
                return null;
            }
            double result;

            var flag = double.TryParse(data.ToString(), out result);

            if (flag)
                return result;
            else
            {
                return null;
            }
        }
        #endregion

        #region decimal
        public static decimal ToDecimal(this object data)
        {
            if (data == null)
            {
                return 0.0M;
            }
            decimal result = 0.0M;
            return decimal.TryParse(data.ToString(), out result) ? result : 0.0M;
        }

        /// <summary>
        /// Decimal rounding is also half-to-even, so 1.005 at 2 digits gives 1.00.
        /// </summary>
        public static decimal ToDecimal(this object data, int digits)
        {
            return Math.Round(data.ToDecimal(), digits);
        }

        public static decimal? ToDecimalOrNull(this object data)
        {
            if (data == null)
            {
                return null;
            }
            decimal result;

            var flag = decimal.TryParse(data.ToString(), out result);

            if (flag)
                return result;
            else
            {
                return null;
            }
        }

        /// <summary>
        /// Null stays null; any other value is rounded half-to-even, the same as ToDecimal(data,
        /// digits).
        /// </summary>
        public static decimal? ToDecimalOrNull(this object data, int digits)
        {
            decimal? result = ToDecimalOrNull(data);
            return result == null ? (decimal?)null : decimal.Round(result.Value, digits);
        }

        /// <summary>
        /// Not an extension method. A failed float.TryParse leaves _result at 0, so bad text also
        /// returns 0.
        /// </summary>
        public static float ToFloat(object _obj)
        {
            float _result = 0;
            if (_obj == null || _obj.ToString().Equals(""))
            {
                return 0;
            }
            float.TryParse(_obj.ToString(), out _result);
            return _result;
        }
        #endregion

        /// <summary>
        /// Called statically like ToFloat. Text that is not a whole number in the long range, such
        /// as "1.5", returns 0.
        /// </summary>
        public static long ToLong(object _obj)
        {
            long _result = 0;
            if (_obj == null || _obj.ToString().Equals(""))
            {
                return 0;
            }
            long.TryParse(_obj.ToString(), out _result);
            return _result;
        }
        #region date time
        /// <summary>
        /// DateTime.MinValue stands for null or unparseable input, so callers must compare against
        /// it rather than against null.
        /// </summary>
        public static DateTime ToDate(this object data)
        {
            if (data == null)
            {
                return DateTime.MinValue;
            }
            DateTime result;
            return DateTime.TryParse(data.ToString(), out result) ? result : DateTime.MinValue;
        }

        public static DateTime? ToDateOrNull(this object data)
        {
            if (data == null)
            {
                return null;
            }
            DateTime result;

            var flag = DateTime.TryParse(data.ToString(), out result);

            if (flag)
                return result;
            else
            {
                return null;
            }
        }

        /// <summary>
        /// The date is formatted with the invariant culture so the slashes and digits match the
        /// '%Y/%m/%d' pattern given to MySQL's str_to_date. The time of day is dropped.
        /// </summary>
        public static string ToMySQLDate(DateTime dt)
        {
            return "str_to_date('" + dt.ToString("yyyy/MM/dd", DateTimeFormatInfo.InvariantInfo) + "','%Y/%m/%d')";
        }

        /// <summary>
        /// 获取指定时区的当前时间
        /// </summary>
        /// <param name="zoneName">Zone名称</param>
        /// <returns></returns>
        public static DateTime GetSpecificZoneNowDate(string zoneName = "China Standard Time")
        {
            // A null or empty id falls back to the default. An id the system does not know makes
            // FindSystemTimeZoneById throw.
            if (string.IsNullOrEmpty(zoneName))
                zoneName = "China Standard Time";
            // Converting local now to UTC first lets ConvertTimeFromUtc apply the target zone's
            // offset, including any daylight rule.
            var timeNow_UTC = System.DateTime.Now.ToUniversalTime();
            var timeZoneInfo = TimeZoneInfo.FindSystemTimeZoneById(zoneName); //获取电脑的系统时区信息，用于控制中国时间
            var result = TimeZoneInfo.ConvertTimeFromUtc(timeNow_UTC, timeZoneInfo);
            return result;
        }
        #endregion

        #region bool
        /// <summary>
        /// GetBool's tokens are checked first, so "1", "yes" or "是" give true. Other text goes to
        /// bool.TryParse, which accepts true or false in any letter case, and anything else gives
        /// false.
        /// </summary>
        public static bool ToBool(this object data)
        {
            if (data == null)
            {
                return false;
            }
            var str = data.GetBool();
            if (str.HasValue)
            {
                return str.Value;
            }

            bool result;
            return bool.TryParse(data.ToString(), out result) && result;
        }

        /// <summary>
        /// Input is trimmed and lower-cased before matching, so " YES " counts as true. It calls
        /// ToString without a null check, so callers test for null first.
        /// </summary>
        private static bool? GetBool(this object data)
        {
            switch (data.ToString().Trim().ToLower())
            {
                case "0":
                    return false;
                case "1":
                    return true;
                case "是":
                    return true;
                case "否":
                    return false;
                case "yes":
                    return true;
                case "no":
                    return false;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Checks in the same order as ToBool, but unrecognised text returns null instead of false.
        /// </summary>
        public static bool? ToBoolOrNull(this object data)
        {
            if (data == null)
            {
                return null;
            }
            var str = data.GetBool();
            if (str != null)
            {
                return str.Value;
            }

            bool result;

            var flag = bool.TryParse(data.ToString(), out result);

            if (flag)
                return result;
            else
            {
                return null;
            }
        }
        #endregion

        #region string
        /// <summary>
        /// When written as x.ToString(), C# binds object.ToString, so this null-safe trimmed form
        /// runs only when called as ConvertHelper.ToString(x).
        /// </summary>
        public static string ToString(this object data)
        {
            return data == null ? string.Empty : data.ToString().Trim();
        }
        #endregion

        /// <summary>
        /// A null value returns default(T), for example 0 for int.
        /// </summary>
        public static T SafeValue<T>(this T? value) where T : struct
        {
            return value.GetValueOrDefault();
        }

        /// <summary>
        /// Whitespace-only strings count as empty here, unlike in the object overload below.
        /// </summary>
        public static bool IsEmpty(this string value)
        {
            return String.IsNullOrWhiteSpace(value);
        }

        public static bool IsEmpty(this Guid? value)
        {
            if (value == null)
                return true;
            return value.Value.IsEmpty();
        }

        public static bool IsEmpty(this Guid value)
        {
            if (value == Guid.Empty)
                return true;
            return false;
        }

        /// <summary>
        /// Only null or a ToString result of length zero counts as empty, so "  " is not empty. The
        /// compile-time type picks the overload, so a string typed as object lands here.
        /// </summary>
        public static bool IsEmpty(this object value)
        {
            if (value != null && !String.IsNullOrEmpty(value.ToString()))
            {
                return false;
            }
            return true;
        }

        #region CharAt
        /// <summary>
        /// 取字符串指定位置的某个字符
        /// </summary>
        /// <param name="s"></param>
        /// <param name="index"></param>
        /// <returns></returns>
        public static string CharAt(this string s, int index)
        {
            // Returns a one-character string rather than a char. An index past either end gives an
            // empty string.
            if (index >= s.Length || index < 0)
                return ""; 
            return s.Substring(index, 1);
        }
        #endregion
    }
}
