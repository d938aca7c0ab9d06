/*
 * Validates form values. InputValidator checks either character count or a numeric range against
 * bounds kept as strings, which are parsed on every check. Unparseable bounds fall back to open
 * limits. RegexValidator matches values against patterns held in the Description attributes of
 * RegexEnum members. Both Check methods return true when the value passes.
 */
using Lanravia.Enum;
using System;
using System.ComponentModel;
using System.Linq;
using System.Text.RegularExpressions;

namespace Lanravia
{
    /// <summary>
    /// 输入验证:长度类型验证字符数,数值类型验证数值范围
    /// </summary>
    public class InputValidator
    {
        public FormValidType type { get; set; }
        public string min { get; set; }
        public string max { get; set; }
        public string error { get; set; }
        public bool isRequired { get; set; }
        public bool isTrim { get; set; }

        public InputValidator(FormValidType type, string min, string max, string error, bool isRequired = false, bool isTrim = false)
        {
            this.type = type;
            this.min = min;
            this.max = max;
            this.error = error;
            this.isRequired = isRequired;
            this.isTrim = isTrim;
        }

        /// <summary>
        /// 是否数值类型的验证
        /// </summary>
        public bool IsNumber()
        {
            // Only FormValidType.Number switches Check to numeric range checking; every other type
            // is checked by character count.
            return type == FormValidType.Number;
        }

        /// <summary>
        /// 验证值,通过返回true
        /// </summary>
        public bool Check(string value)
        {
            // Null is treated as empty, so it follows the empty-value rule below instead of
            // throwing.
            value = value ?? "";
            if (value.Length == 0)
            {
                // 空值:数值类型必填时不通过;长度类型最小长度大于0时不通过(可留空的项也传 isRequired=true,如 SEO标题 0-500)
                return IsNumber() ? !isRequired : ToDecimal(min, 0) <= 0;
            }
            if (IsNumber())
            {
                decimal number;
                // A value that does not parse fails. A missing or unparseable bound means no limit
                // on that side: with min "1" and max "", "5" passes while "0" and "abc" fail.
                return decimal.TryParse(value, out number) && number >= ToDecimal(min, decimal.MinValue) && number <= ToDecimal(max, decimal.MaxValue);
            }
            // Character count is compared with the parsed bounds: with min "2" and max "10", "abc"
            // (3) passes and "a" (1) fails. isTrim is not applied here, so surrounding spaces
            // count toward the length.
            return value.Length >= ToDecimal(min, 0) && value.Length <= ToDecimal(max, decimal.MaxValue);
        }

        /// <summary>
        /// Returns the default when the bound is null, empty or not a number. This is how blank
        /// min/max strings become open limits.
        /// </summary>
        static decimal ToDecimal(string value, decimal defaultValue)
        {
            decimal result;
            return decimal.TryParse(value, out result) ? result : defaultValue;
        }
    }

    /// <summary>
    /// 正则验证
    /// </summary>
    public class RegexValidator
    {
        public RegexEnum[] regexList { get; set; }
        public string error { get; set; }
        public RegexValidatorCompareType compareType { get; set; }
        public RegexValidatorParam param { get; set; }

        public RegexValidator(RegexEnum[] regexList, string error, RegexValidatorCompareType compareType = RegexValidatorCompareType.包含, RegexValidatorParam param = RegexValidatorParam.无)
        {
            this.regexList = regexList;
            this.error = error;
            this.compareType = compareType;
            this.param = param;
        }

        /// <summary>
        /// 取 RegexEnum 的正则(其 Description),无/不验证 返回null
        /// </summary>
        public static string GetPattern(RegexEnum regex)
        {
            // Looks up the enum field named by the value. A value with no named field gives a null
            // field and therefore a null pattern.
            var field = typeof(RegexEnum).GetField(regex.ToString());
            var pattern = (field?.GetCustomAttributes(typeof(DescriptionAttribute), false).FirstOrDefault() as DescriptionAttribute)?.Description;
            // Members without a Description, or with an empty one, yield null and are dropped by
            // Check.
            return string.IsNullOrEmpty(pattern) ? null : pattern;
        }

        /// <summary>
        /// 验证值(空值不验证),通过返回true
        /// </summary>
        public bool Check(string value)
        {
            // A null list counts as empty. Members that resolve to null are skipped, so a list
            // holding only such members passes every value.
            var patterns = (regexList ?? new RegexEnum[0]).Select(GetPattern).Where(p => p != null).ToList();
            // Empty values always pass here, so requiredness has to be enforced by InputValidator.
            if (string.IsNullOrEmpty(value) || patterns.Count == 0)
            {
                return true;
            }
            var options = param == RegexValidatorParam.忽略大小写 ? RegexOptions.IgnoreCase : RegexOptions.None;
            // 包含:须符合所列全部类型;必须符合所列类型中的一类:符合任一类即可
            return compareType == RegexValidatorCompareType.包含 ? patterns.All(p => Regex.IsMatch(value, p, options)) : patterns.Any(p => Regex.IsMatch(value, p, options));
        }
    }
}
