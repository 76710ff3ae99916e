/*
 * Checks passwords against a PasswordSecuritySettings policy and builds the localized text that
 * describes the policy. The constructor turns the policy's composition switches into a
 * PasswordCheckType bit value once. Verify then applies the length limit, followed by the
 * composition rule, using that cached value and the policy's mode and count. Each Has* method runs
 * one regular expression; they are shared by the composition step and by GetPasswordStrength,
 * which scores a password without any policy. Verify reads the other settings from the stored
 * object at call time, but the check type is not recomputed if the switches change after
 * construction.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Cal2.Wpf.ModuleBase.Localization;
using Cal2.DomainModel.SecurityControl;
using System.Text.RegularExpressions;

namespace Cal2.Wpf.Business.Helper
{
    public class PasswordPolicyHelper
    {
        /// <summary>
        /// Policy given to the constructor. When it is null, Verify accepts every password and
        /// GetPasswordSecurityInfo called without an argument returns an empty string.
        /// </summary>
        PasswordSecuritySettings PasswordSecurity = null;
        /// <summary>
        /// Cached result of GetCheckType, set only in the constructor when a policy is present.
        /// Otherwise it stays None, and Verify skips the composition step.
        /// </summary>
        PasswordCheckType CheckType = PasswordCheckType.None;
        #region Regex
        /// <summary>
        /// Each of these patterns matches a line that has at least one character of its class
        /// somewhere, so IsMatch works as a "contains" test. In .NET, \d also matches non-ASCII
        /// Unicode digits.
        /// </summary>
        readonly string regexNumber = "^(.*?)\\d+(.*?)$";
        readonly string regexaz = "^(.*?)[a-z]+(.*?)$";
        readonly string regexAZ = "^(.*?)[A-Z]+(.*?)$";
        /// <summary>
        /// The symbol class lists the accepted punctuation one by one. Characters outside it, such
        /// as a space or an accented letter, count as none of the four kinds.
        /// </summary>
        readonly string regexSymbol = "^(.*?)[!@#$%^&*()_+|~={}:\\\";'<>?,./\\-\\[\\]]+(.*?)$";
        readonly string regexCombination = "(?<num>(\\d+))|(?<az>([a-z]+))|(?<AZ>([A-Z]+))|(?<symbol>([!@#$%^&*()_+|~={}:\\\";'<>?,./\\-\\[\\]]+))";
        #endregion
        /// <summary>
        /// With a null policy the check type stays None and Verify accepts everything.
        /// </summary>
        public PasswordPolicyHelper(PasswordSecuritySettings passwordSecurity)
        {
            PasswordSecurity = passwordSecurity;
            if (PasswordSecurity != null)
            {
                CheckType = GetCheckType();
            }
        }

        /// <summary>
        /// Leaves the policy unset, for callers that only use VerifyLength,
        /// VerifyPasswordComposition, GetPasswordStrength or the Has* methods directly.
        /// </summary>
        public PasswordPolicyHelper()
        {
        }

        /// <summary>
        /// Gets the type of the check.
        /// </summary>
        /// <returns></returns>
        private PasswordCheckType GetCheckType()
        {
            // Builds a bit sum: numbers add 1, upper-case letters 2, lower-case letters 4 and
            // symbols 8, so numbers plus symbols gives 9. When composition checking is disabled
            // the result is 0, whatever the individual switches say.
            int res = 0;
            if (PasswordSecurity.IsVerifyPasswordCompositionEnabled)
            {
                if (PasswordSecurity.IsVerifyNumbers)
                {
                    res++;
                }
                if (PasswordSecurity.IsVerifyUpperLetters)
                {
                    res += 2;
                }
                if (PasswordSecurity.IsVerifyLowerLetters)
                {
                    res += 4;
                }
                if (PasswordSecurity.IsVerifySymbol)
                {
                    res += 8;
                }
            }
            // The sum is cast straight to the enum, so these bit values have to line up with the
            // PasswordCheckType flags tested in VerifyPasswordComposition.
            return (PasswordCheckType)res;
        }


        /// <summary>
        /// 验证密码策略信息
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public bool Verify(string password)
        {
            // No policy means no restriction.
            if (PasswordSecurity == null)
            {
                return true;
            }
            bool verified = true;
            // The length check runs first; if it fails, composition is never checked and false is
            // returned.
            if (PasswordSecurity.IsPasswordLengthLimitEnabled)
            {
                verified = VerifyLength(password, PasswordSecurity.PasswordMinLength, PasswordSecurity.PasswordMaxLength);
            }
            // Composition uses the policy's mode and PasswordCompositionTypeCount, not the default
            // count of 3 on VerifyPasswordComposition.
            if (verified && CheckType != PasswordCheckType.None)
            {
                verified = VerifyPasswordComposition(password, CheckType, PasswordSecurity.CheckMode, PasswordSecurity.PasswordCompositionTypeCount);
            }
            return verified;
        }
        /// <summary>
        /// 密码强度
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        public PasswordStrength GetPasswordStrength(string password)
        {
            // Null or empty input returns the enum's default value without scoring.
            PasswordStrength result = default(PasswordStrength);
            if (!string.IsNullOrEmpty(password))
            {

                // The score counts how many of the four kinds appear, from 0 to 4.
                int score = 0;

                if (HasLowerLetters(password))
                    score++;

                if (HasUpperLetters(password))
                    score++;

                if (HasNumber(password))
                    score++;

                if (HasSymbol(password))
                    score++;

                // The length must exceed 6. "abc123XY" has three kinds and 8 characters, so it is
                // Strong; "abcdefg1" has two kinds, so it is Medium; "aB3$x" has four kinds but
                // only 5 characters, so it is Weak.
                if (score > 2 && password.Length > 6)
                    result = PasswordStrength.Strong;
                else if (score == 2 && password.Length > 6)
                    result = PasswordStrength.Medium;
                else
                    result = PasswordStrength.Weak;

            }
            return result;
        }
        /// <summary>
        /// 验证密码长度
        /// </summary>
        /// <param name="password">The password.</param>
        /// <param name="min">The minimum.</param>
        /// <param name="max">The maximum.</param>
        /// <returns></returns>
        public bool VerifyLength(string password, int min, int max)
        {
            // Null or empty passwords fail, and so does any range whose minimum is above its
            // maximum.
            if (string.IsNullOrEmpty(password) || min > max)
            {
                return false;
            }
            // Both bounds must be above 1, so a minimum of 0 or 1 rejects every password.
            // Otherwise the bounds are inclusive: with 6 and 16, lengths 6 through 16 pass.
            if (min > 1 && max > 1)
            {
                return password.Length >= min && password.Length <= max;
            }
            return false;
        }

        public bool VerifyPasswordComposition(string password, PasswordCheckType checkType, PasswordCheckMode checkMode, int count = 3)
        {
            // None returns true even for an empty password, because it is tested before the empty
            // check.
            if (checkType == PasswordCheckType.None)
            {
                return true;
            }
            if (string.IsNullOrEmpty(password))
            {
                return false;
            }

            // Holds one entry per kind selected in checkType, in the order number, lower, upper,
            // symbol. Kinds that are not selected are not counted at all.
            List<bool> results = new List<bool>();
            if (checkType.HasFlag(PasswordCheckType.Number))
            {
                results.Add(HasNumber(password));
            }
            if (checkType.HasFlag(PasswordCheckType.LowerLetters))
            {
                results.Add(HasLowerLetters(password));
            }
            if (checkType.HasFlag(PasswordCheckType.UpperLetters))
            {
                results.Add(HasUpperLetters(password));
            }
            if (checkType.HasFlag(PasswordCheckType.Symbol))
            {
                results.Add(HasSymbol(password));
            }
            bool result = false;
            switch (checkMode)
            {
                case PasswordCheckMode.MustContain:
                    // MustContain requires every selected kind to be present.
                    result = results.All(t => t);
                    break;
                // Any other mode compares the number of kinds present against count. With number,
                // lower and symbol selected, count 2 and "abc123", two kinds are found and the
                // result is true. If count is larger than the number of selected kinds, no
                // password passes.
                case PasswordCheckMode.AtLeastContain:
                default:
                    result = results.Where(t => t).Count() >= count;
                    break;
            }
            return result;
        }
        /// <summary>
        /// Determines whether the specified password has number.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>
        ///   <c>true</c> if the specified password has number; otherwise, <c>false</c>.
        /// </returns>
        public bool HasNumber(string password)
        {
            // Regex.IsMatch throws ArgumentNullException for a null password. The callers in this
            // class rule out null or empty input before reaching these methods.
            return Regex.IsMatch(password, regexNumber);
        }
        /// <summary>
        /// Determines whether [has upper letters] [the specified password].
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>
        ///   <c>true</c> if [has upper letters] [the specified password]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasUpperLetters(string password)
        {
            return Regex.IsMatch(password, regexAZ);
        }
        /// <summary>
        /// Determines whether [has lower letters] [the specified password].
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>
        ///   <c>true</c> if [has lower letters] [the specified password]; otherwise, <c>false</c>.
        /// </returns>
        public bool HasLowerLetters(string password)
        {
            return Regex.IsMatch(password, regexaz);
        }
        /// <summary>
        /// Determines whether the specified password has symbol.
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns>
        ///   <c>true</c> if the specified password has symbol; otherwise, <c>false</c>.
        /// </returns>
        public bool HasSymbol(string password)
        {
            return Regex.IsMatch(password, regexSymbol);
        }

        /// <summary>
        /// 获取密码策略提示信息
        /// </summary>
        /// <returns></returns>
        public string GetPasswordSecurityInfo(PasswordSecuritySettings passwordSecurity = null)
        {
            // A null argument falls back to this instance's policy; if both are null, the method
            // returns an empty string.
            if (passwordSecurity == null)
            {
                passwordSecurity = PasswordSecurity;
            }
            StringBuilder sb = new StringBuilder();
            if (passwordSecurity != null)
            {
                if (passwordSecurity.IsPasswordLengthLimitEnabled)
                {
                    // The localized length template gets the minimum and maximum as its first and
                    // second format arguments.
                    sb.Append(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDLENGTH"), passwordSecurity.PasswordMinLength, passwordSecurity.PasswordMaxLength));
                }
                if (passwordSecurity.IsVerifyPasswordCompositionEnabled)
                {
                    // Kind names are collected in the order numbers, upper-case, lower-case,
                    // symbols, the same order as GetCheckType's bits.
                    List<string> types = new List<string>();
                    if (passwordSecurity.IsVerifyNumbers)
                    {
                        types.Add(LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDNUMBER"));
                    }
                    if (passwordSecurity.IsVerifyUpperLetters)
                    {
                        types.Add(LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDUPPERLETTER"));
                    }
                    if (passwordSecurity.IsVerifyLowerLetters)
                    {
                        types.Add(LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDLOWERLETTER"));
                    }
                    if (passwordSecurity.IsVerifySymbol)
                    {
                        types.Add(LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDSYMBOL"));
                    }
                    // If composition checking is enabled but no kind is selected, nothing is
                    // appended for it.
                    if (types.Count > 0)
                    {
                        // The heading depends on the mode. A mode other than these two gets no
                        // heading and falls through to the plain list below.
                        if (passwordSecurity.CheckMode == PasswordCheckMode.MustContain)
                        {
                            sb.Append(LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDSHOULDCONTAIN"));
                        }
                        else if (passwordSecurity.CheckMode == PasswordCheckMode.AtLeastContain)
                        {
                            sb.Append(LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDATLEASTCONTAIN"));
                        }
                        if (passwordSecurity.CheckMode == PasswordCheckMode.AtLeastContain)
                        {
                            // AtLeastContain fills a template with the kind names, joined by the
                            // localized comma, and the required count.
                            sb.Append(string.Format(LanguageHelper.Instance.GetString("LANG_MODULE_USER_PASSWORDATLEASTCONTAININFO"), string.Join(LanguageHelper.Instance.GetString("LANG_PARAGRAPH_COMMA"), types), passwordSecurity.PasswordCompositionTypeCount));
                        }
                        else
                        {
                            sb.Append(string.Join(LanguageHelper.Instance.GetString("LANG_PARAGRAPH_COMMA"), types));
                        }
                    }
                }
                return sb.ToString();
            }
            return string.Empty;
        }

        /// <summary>
        /// 弱密码验证
        /// </summary>
        /// <param name="password">The password.</param>
        /// <returns></returns>
        private bool IsWeak(string password)
        {
            return password.Length < 6;
        }
    }
}
