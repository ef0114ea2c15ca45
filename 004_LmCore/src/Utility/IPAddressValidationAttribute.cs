/*
 * Validates an IPv4 address or a subnet mask by handing the value and its option flags to
 * IPv4AddressValidator. The IsSubnetMask flag picks the address routine or the mask routine in
 * both IsValid and FormatErrorMessage, so a failure is reported with the message of the routine
 * that rejected it.
 */
using System;
using System.ComponentModel.DataAnnotations;
using LmData.Properties;

namespace LmCore.Utility
{
    /// <summary>
    /// IPアドレスバリデーション
    /// </summary>
    [AttributeUsage(AttributeTargets.Property, AllowMultiple = false, Inherited = false)]
    public sealed class IPAddressValidationAttribute : ValidationAttribute
    {
        /// <summary>
        /// The three flags default to false and are set through the named properties where the
        /// attribute is applied.
        /// </summary>
        private bool isSubnetMask;
        private bool denyReservedAddress;
        private bool allowAllZero;

        /// <summary>
        /// 初期化する
        /// </summary>
        public IPAddressValidationAttribute()
            : base()
        {
        }

        /// <summary>
        /// サブネットマスクの検証を行うかどうかを表す値
        /// </summary>
        public bool IsSubnetMask
        {
            get { return this.isSubnetMask; }
            set { this.isSubnetMask = value; }
        }

        /// <summary>
        /// オールゼロのIPアドレスを許可するかどうかを表す値
        /// </summary>
        public bool AllowAllZero
        {
            get
            {
                return this.allowAllZero;
            }
            set
            {
                this.allowAllZero = value;
            }
        }

        /// <summary>
        /// 予約されたアドレスの使用を拒否するかどうかを表す値
        /// </summary>
        public bool DenyReservedAddress
        {
            get { return this.denyReservedAddress; }
            set { this.denyReservedAddress = value; }
        }

        /// <summary>
        /// 文字列検査結果を返す
        /// </summary>
        /// <param name="value">検査対象となるプロパティの値</param>
        /// <returns>文字列検査結果</returns>
        public override bool IsValid(object value)
        {
            if (!this.isSubnetMask)
            {
                // Address path: both AllowAllZero and DenyReservedAddress are passed on.
                return IPv4AddressValidator.Validate(value, this.allowAllZero, this.denyReservedAddress);
            }
            else
            {
                // Mask path: DenyReservedAddress is not passed, so it has no effect on subnet mask
                // checks.
                return IPv4AddressValidator.ValidateSubnetMask(value, this.allowAllZero);
            }
        }

        /// <summary>
        /// エラーメッセージの文字列書式を設定する
        /// </summary>
        /// <param name="name">文字列検査でエラーとなったプロパティの名称</param>
        /// <returns>成形されたエラーメッセージ</returns>
        public override string FormatErrorMessage(string name)
        {
            if (!this.isSubnetMask)
            {
                return IPv4AddressValidator.BuildErrorMessage(name, this.allowAllZero, this.denyReservedAddress);
            }
            else
            {
                // The mask message is built from the name alone, without the all-zero flag that
                // the mask check receives.
                return IPv4AddressValidator.BuildErrorMessageForSubnetMask(name);
            }
        }
    }
}
