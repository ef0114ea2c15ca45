/*
 * Holds the state that the collectors consult while resolving descriptors: the marking file and
 * object group being edited, the function-limit checker, and values derived from them or delegated
 * to a TargetDependentContext. MarkFile and FuncLimChecker start as null and CurrentObjGroup is
 * left at its default. XPropertyCollector.GetPropertyDescriptors throws unless FuncLimChecker,
 * with machine parameters, has been set first.
 */
namespace LmCore.Xml.PropertyCollectors.Core
{
    using LmCore.MarkingData;
    using LmCore.Utility;

    /// <summary>
    /// プロパティ記述抑制用コンテキスト情報を保持するクラス
    /// </summary>
    internal class XPropertyCollectorContext
    {
        /// <summary>
        /// TargetDependentContext
        /// </summary>
        private readonly TargetDependentContext _dependentContext;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="dependentContext">TargetDependentContext</param>
        internal XPropertyCollectorContext(TargetDependentContext dependentContext)
        {
            // The dependent context is required, because FlyingMode, FlyingTriggerMode and
            // PlatformCompatibleMode read it on every access.
            ThrowIf.Null(dependentContext, "dependentContext");
            // The flying modes are resolved on each access against whatever MarkFile holds at that
            // moment, so assigning MarkFile later changes their results.
            this.MarkFile = null;
            this.FuncLimChecker = null;
            this._dependentContext = dependentContext;
        }

        /// <summary>
        /// 編集中のMarkingFileを取得、または設定する
        /// </summary>
        internal MarkingFile MarkFile { get; set; }

        /// <summary>
        /// 編集中のObjectGroupを取得、または設定する
        /// </summary>
        internal ObjectGroup CurrentObjGroup { get; set; }

        /// <summary>
        /// 機能制限チェッカーを取得、または設定する
        /// </summary>
        internal IFunctionLimitChecker FuncLimChecker { get; set; }

        /// <summary>
        /// 機種情報を取得する
        /// </summary>
        internal MachineParameters MachineParams => this.FuncLimChecker?.MachineParams;

        /// <summary>
        /// FLYINGモードを取得する
        /// </summary>
        internal FlyingModeOptions FlyingMode => this._dependentContext.ResolveFlyingMode(this.MarkFile);

        /// <summary>
        /// FLYINGパルストリガモードを取得する
        /// </summary>
        internal FlyingTriggerOptions FlyingTriggerMode => this._dependentContext.ResolveFlyingTriggerMode(this.MarkFile);

        /// <summary>
        /// 移行時の互換性モードを取得する
        /// </summary>
        internal PlatformCompatibleMode PlatformCompatibleMode => _dependentContext.PlatformCompatibleMode;
    }
}
