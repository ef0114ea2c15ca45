/*
 * Describes when a class, property or field is function-limited, in one of two modes: a list of
 * limit keys, or a static checker method named by type and name. When keys are given, IsLimited
 * tests them against an IFunctionLimitChecker. Otherwise it looks the method up once, keeps it if
 * its signature fits, and invokes it on each call. IsDefaultAttribute treats a keyless,
 * non-read-only instance as the default.
 */
using System;
using System.Reflection;
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// 機能制限値の対象属性
    /// </summary>
    [AttributeUsage(AttributeTargets.Class | AttributeTargets.Property | AttributeTargets.Field,
        AllowMultiple = false, Inherited = false)]
    public sealed class TargetFunctionLimitsAttribute : Attribute
    {
        /// <summary>
        /// 制限チェック対象の制限キーのリストで初期化する
        /// </summary>
        /// <param name="keys">制限チェック対象の制限キーのリスト</param>
        public TargetFunctionLimitsAttribute(params FunctionLimitKeys[] keys)
        {
            // Calling with no keys yields an empty array, which IsEmpty treats the same as null.
            this.Keys = keys;
        }

        /// <summary>
        /// 制限チェック対象のメソッドがある型と名称で初期化する
        /// </summary>
        /// <param name="checkerType">制限チェック対象のメソッドがある型</param>
        /// <param name="methodName">制限チェック対象のメソッドの名称</param>
        public TargetFunctionLimitsAttribute(Type checkerType, string methodName)
        {
            // Keys stays null in this mode, so IsEmpty is true and IsLimited takes the method
            // path.
            this._checkerType = checkerType;
            this._methodName = methodName;
        }

        /// <summary>
        /// 制限チェック対象のメソッドがある型
        /// </summary>
        private readonly Type _checkerType;

        /// <summary>
        /// 制限チェック対象のメソッドの名称
        /// </summary>
        private readonly string _methodName;

        /// <summary>
        /// 制限チェック対象のメソッド
        /// </summary>
        private System.Reflection.MethodInfo _methodInfo;

        /// <summary>
        /// 制限チェック対象のメソッドの有効確認(一度チェックしたら再チェックしない)
        /// </summary>
        private bool _methodInfoChecked = false;

        /// <summary>
        /// 制限キーのリストを取得する
        /// </summary>
        public FunctionLimitKeys[] Keys { get; private set; }

        private bool isReadOnly = false;

        /// <summary>
        /// 読み取り専用プロパティにするかどうかを表す値を取得または設定する
        /// <para>true = 制限時に読み取り専用にする</para>
        /// <para>false = 制限時に非表示にする</para>
        /// </summary>
        public bool IsReadOnly { get { return this.isReadOnly; } set { this.isReadOnly = value; } }

        /// <summary>
        /// 制限キーのリストが空であるかどうかを表す値を取得する
        /// </summary>
        public bool IsEmpty
        {
            get
            {
                return (null == this.Keys || 0 == this.Keys.Length);
            }
        }

        /// <summary>
        /// この属性のインスタンスが既定の状態であるかどうかを判断するために派生クラスでオーバーライドする。
        /// </summary>
        /// <returns>この属性のインスタンスが既定の状態である場合は trueそれ以外の場合は false</returns>
        public override bool IsDefaultAttribute()
        {
            // A checker-method instance also counts as default when it is not read-only, since its
            // Keys are null.
            return (this.IsEmpty && !this.IsReadOnly);
        }

        /// <summary>
        /// 制限されている場合(true)に対象プロパティを表示しない
        /// </summary>
        /// <param name="funcLimChecker">機能制限値チェック</param>
        /// <returns>true = 制限されている / false = 制限されていない</returns>
        public bool IsLimited(IFunctionLimitChecker funcLimChecker)
        {
            if (null == funcLimChecker)
            {
                // Without a checker nothing can be tested, so the target is treated as
                // unrestricted.
                return false;
            }

            if (!this.IsEmpty)
            {
                // One unsupported key is enough to limit the target; it is unrestricted only when
                // the checker supports every key.
                foreach (var key in this.Keys)
                {
                    // チェック対象のキーが１つでも未サポートの場合は制限する
                    if (funcLimChecker.IsNotSupported(key))
                    {
                        return true;
                    }
                }
            }
            else
            {
                // (1)未チェック時は、制限チェック対象のメソッドを取得する
                // (2)(1)を見つけることができた場合は、引数は制限チェック対象から取得する
                // (3)(2)が判定結果の場合は、制限チェック対象の判定を行う
                if (null != this._checkerType && !string.IsNullOrEmpty(this._methodName))
                {
                    try
                    {
                        if (!this._methodInfoChecked)
                        {
                            // Marked as checked before validation, so a missing or mismatched
                            // method is looked up only once, and later calls fall through to
                            // false.
                            this._methodInfoChecked = true;

                            // クラスに public または non-public な static メソッドを取得
                            var mi = this._checkerType.GetMethod(
                                this._methodName,
                                BindingFlags.Static | BindingFlags.Public | BindingFlags.NonPublic);

                            // The method must return bool, since the invoke result is cast to
                            // bool.
                            if (null == mi ||
                                typeof(bool) != mi.ReturnType)
                            {
                                return false;
                            }

                            // 引数は、IFunctionLimitChecker固定
                            var pis = mi.GetParameters();
                            // Exactly one parameter, of type IFunctionLimitChecker itself, is
                            // accepted; a parameter of any other type is rejected.
                            if (null == pis ||
                                1 != pis.Length ||
                                typeof(IFunctionLimitChecker) != pis[0].ParameterType)
                            {
                                return false;
                            }

                            // Cached only after both checks pass; otherwise the field stays null.
                            this._methodInfo = mi;
                        }

                        if (null != this._methodInfo)
                        {
                            // staticメソッドは、obj = nullを指定
                            return (bool)this._methodInfo.Invoke(null, new[] { funcLimChecker });
                        }
                    }
                    catch
                    {
                        // Any exception, such as an ambiguous overload from GetMethod or an error
                        // thrown inside the checker method, is reported as not limited.
                        return false;
                    }
                }
            }

            return false;
        }
    }
}
