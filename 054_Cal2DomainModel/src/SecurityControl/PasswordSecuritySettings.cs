/*
 * Holds password policy options as bindable view-model properties and keeps the composition
 * settings consistent with one another. Each checked character type (upper, lower, digit, symbol)
 * adds one to PasswordCompositionTypeMaxCount. The required-type count is clamped so it never
 * exceeds that maximum, and CheckMode is derived from whether the two counts are equal. Type
 * setters call UpdatePasswordCompositionTypeMaxCount after storing the flag; that call may lower
 * the required count, whose setter in turn refreshes CheckMode. The constructor and the
 * deserialization callback both rerun this chain so the derived values match the stored flags.
 */
using System;
using Cal2.Windows.Mvvm;
using System.Runtime.Serialization;

namespace Cal2.DomainModel.SecurityControl
{
    /// <summary>
    /// 密码安全策略。
    /// </summary>
    [Serializable]
    public class PasswordSecuritySettings : SimpleViewModel
    {
        /// <summary>
        /// Defaults are: length limit off with a 6 to 20 range, lockout off after 3 wrong entries,
        /// and composition check off with no type checked. Nothing in this class applies these
        /// values to a password; it only stores them and keeps them consistent.
        /// </summary>
        private bool _IsPasswordLengthLimitEnabled = false;
        /// <summary>
        /// 是否启用密码长度限制。
        /// </summary>
        public bool IsPasswordLengthLimitEnabled
        {
            get { return _IsPasswordLengthLimitEnabled; }
            set
            {
                SetPropertyValue(ref _IsPasswordLengthLimitEnabled, value, () => IsPasswordLengthLimitEnabled);
            }
        }

        /// <summary>
        /// 密码最小长度。
        /// </summary>
        private int _PasswordMinLength = 6;
        public int PasswordMinLength
        {
            get { return _PasswordMinLength; }
            set
            {
                SetPropertyValue(ref _PasswordMinLength, value, () => PasswordMinLength);
            }
        }

        /// <summary>
        /// 密码最大长度。
        /// </summary>
        private int _PasswordMaxLength = 20;
        public int PasswordMaxLength
        {
            get { return _PasswordMaxLength; }
            set
            {
                SetPropertyValue(ref _PasswordMaxLength, value, () => PasswordMaxLength);
            }
        }

        private bool _IsPasswordWrongNoLoginEnabled = false;
        /// <summary>
        /// 密码频繁出错后禁止登录。
        /// </summary>
        public bool IsPasswordWrongNoLoginEnabled
        {
            get { return _IsPasswordWrongNoLoginEnabled; }
            set
            {
                SetPropertyValue(ref _IsPasswordWrongNoLoginEnabled, value, () => IsPasswordWrongNoLoginEnabled);
            }
        }

        /// <summary>
        /// 密码频繁出错计数值。
        /// </summary>
        private int _PasswordWrongCount = 3;
        public int PasswordWrongCount
        {
            get { return _PasswordWrongCount; }
            set
            {
                SetPropertyValue(ref _PasswordWrongCount, value, () => PasswordWrongCount);
            }
        }

        private bool _IsVerifyPasswordCompositionEnabled = false;
        /// <summary>
        /// 密码组成规则（字母、数字、符号）。
        /// </summary>
        public bool IsVerifyPasswordCompositionEnabled
        {
            get { return _IsVerifyPasswordCompositionEnabled; }
            set
            {
                SetPropertyValue(ref _IsVerifyPasswordCompositionEnabled, value, () => IsVerifyPasswordCompositionEnabled);
                // Turning the check on recounts the checked types so the maximum and the required
                // count are current. Turning it off leaves both as they were.
                if (value)
                {
                    UpdatePasswordCompositionTypeMaxCount();
                }
            }
        }

        /// <summary>
        /// 大写字母必须。
        /// </summary>

        private bool _IsVerifyUpperLetters = false;
        public bool IsVerifyUpperLetters
        {
            get { return _IsVerifyUpperLetters; }
            set
            {
                // Refused only when setting false while exactly one type is checked, so the last
                // checked type cannot be cleared. A refused value is neither stored nor announced.
                // The other three type setters follow the same pattern.
                if (AllowUncheckCheckType(value))
                {
                    SetPropertyValue(ref _IsVerifyUpperLetters, value, () => IsVerifyUpperLetters);
                    // Recount after storing the flag, because the count reads the property
                    // getters.
                    UpdatePasswordCompositionTypeMaxCount();
                }
            }
        }

        /// <summary>
        /// 小写字母必须。
        /// </summary>
        private bool _IsVerifyLowerLetters = false;
        public bool IsVerifyLowerLetters
        {
            get { return _IsVerifyLowerLetters; }
            set
            {
                if (AllowUncheckCheckType(value))
                {
                    SetPropertyValue(ref _IsVerifyLowerLetters, value, () => IsVerifyLowerLetters);
                    UpdatePasswordCompositionTypeMaxCount();
                }
            }
        }

        /// <summary>
        /// 数字必须。
        /// </summary>
        private bool _IsVerifyNumbers = false;
        public bool IsVerifyNumbers
        {
            get { return _IsVerifyNumbers; }
            set
            {
                if (AllowUncheckCheckType(value))
                {
                    SetPropertyValue(ref _IsVerifyNumbers, value, () => IsVerifyNumbers);
                    UpdatePasswordCompositionTypeMaxCount();
                }
            }
        }

        private bool _IsVerifySymbol = false;
        /// <summary>
        /// 符号必须。
        /// </summary>
        public bool IsVerifySymbol
        {
            get { return _IsVerifySymbol; }
            set
            {
                if (AllowUncheckCheckType(value))
                {
                    SetPropertyValue(ref _IsVerifySymbol, value, () => IsVerifySymbol);
                    UpdatePasswordCompositionTypeMaxCount();
                }
            }
        }

        /// <summary>
        /// 密码匹配检查时是否要求必须匹配所有选定类型。
        /// </summary>
        private PasswordCheckMode _CheckMode = PasswordCheckMode.MustContain;
        /// <summary>
        /// Read-only from outside. Only UpdateCheckMode changes it, writing the field directly from
        /// the two counts without a change notification.
        /// </summary>
        public PasswordCheckMode CheckMode
        {
            get { return _CheckMode; }
        }

        /// <summary>
        /// 密码组成类型总数。
        /// </summary>
        private int _PasswordCompositionTypeCount = 3;
        public int PasswordCompositionTypeCount
        {
            get { return _PasswordCompositionTypeCount; }
            set
            {
                // Values above the current maximum are dropped silently, and CheckMode is
                // refreshed only when SetPropertyValue returns true. Example: with three types
                // checked, setting 4 is ignored, while setting 2 stores 2 and makes CheckMode
                // AtLeastContain.
                if(value<=_PasswordCompositionTypeMaxCount &&  SetPropertyValue(ref _PasswordCompositionTypeCount, value, () => PasswordCompositionTypeCount))
                {
                    UpdateCheckMode();
                }
            }
        }

        /// <summary>
        /// 密码组成类型总数最大值。
        /// </summary>
        private int _PasswordCompositionTypeMaxCount = 4;
        /// <summary>
        /// Derived value: recomputed from the four type flags and never set from outside.
        /// </summary>
        public int PasswordCompositionTypeMaxCount
        {
            get { return _PasswordCompositionTypeMaxCount; }
        }

        /// <summary>
        /// 构造函数和反序列化函数。
        /// </summary>
        public PasswordSecuritySettings()
        {
            // With every type unchecked the maximum becomes 0, so the default required count of 3
            // is clamped to 0 and CheckMode ends as MustContain.
            UpdatePasswordCompositionTypeMaxCount();
        }
        /// <summary>
        /// Rebuilds the derived values from the deserialized flags. UpdateCheckMode runs again so
        /// CheckMode matches the final count, whichever branch the recount took.
        /// </summary>
        [OnDeserialized]
        private void OnDeserialized(StreamingContext context)
        {
            UpdatePasswordCompositionTypeMaxCount();
            UpdateCheckMode();
        }

        /// <summary>
        /// 更新密码组成类型总数最大值。
        /// </summary>
        private void UpdatePasswordCompositionTypeMaxCount()
        {
            // Counts from zero on each call, so the result is always the number of checked type
            // flags, from 0 to 4.
            _PasswordCompositionTypeMaxCount = 0;
            if(IsVerifyNumbers)
            {
                _PasswordCompositionTypeMaxCount++;
            }
            if(IsVerifyUpperLetters)
            {
                _PasswordCompositionTypeMaxCount++;
            }
            if(IsVerifyLowerLetters)
            {
                _PasswordCompositionTypeMaxCount++;
            }
            if(IsVerifySymbol)
            {
                _PasswordCompositionTypeMaxCount++;
            }
            // Clamping goes through the setter, which then refreshes CheckMode; otherwise
            // CheckMode is refreshed here. Example: with four types checked and count 4,
            // unchecking symbols gives a maximum of 3, so count drops to 3 and CheckMode stays
            // MustContain.
            if(PasswordCompositionTypeCount>_PasswordCompositionTypeMaxCount)//减小勾选必须密码类型时，更新必须匹配的类型数自动随之减小。保证下拉框里没有无效的选项。
            {
                PasswordCompositionTypeCount = _PasswordCompositionTypeMaxCount;
            }
            else
            {
                UpdateCheckMode();
            }
            // Raised by name because the property has no setter to notify through.
            RaisePropertyChanged("PasswordCompositionTypeMaxCount");
        }

        /// <summary>
        /// Rejects only an uncheck while the maximum is exactly 1. Checking a type, or unchecking
        /// one while two or more are checked, is allowed. With no types checked (maximum 0),
        /// unchecking also passes.
        /// </summary>
        private bool AllowUncheckCheckType(bool isChecked)
        {
            if (!isChecked && PasswordCompositionTypeMaxCount == 1)
            {
                return false;
            }
            return true;
        }

        /// <summary>
        /// 更新密码匹配检查时是否要求必须匹配所有选定类型标志位。
        /// </summary>
        private void UpdateCheckMode()
        {
            // Equal counts mean every checked type is required; a smaller count means only that
            // many of them. Example: a maximum of 4 with a count of 2 gives AtLeastContain.
            if (PasswordCompositionTypeCount == PasswordCompositionTypeMaxCount)
            {
                _CheckMode = PasswordCheckMode.MustContain;
            }
            else
            {
                _CheckMode = PasswordCheckMode.AtLeastContain;
            }
        }
    }
}
