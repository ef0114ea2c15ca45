using System;
using System.ComponentModel;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmCore.Xml.TypeConverters.Core
{
    #region クラス

    /// <summary>
    /// プロパティのXML属性値ソース生成、プロパティのXML属性値ソース解析で文脈情報として取り扱う機能を定義します。
    /// </summary>
    /// <remarks>XTypeConverterインスタンスは、このインスタンスからを参照するデータを使って XML属性値ソース生成とXML属性値ソース解析を実現します。
    /// できるだけ、XTypeConverterインスタンスは文脈情報へ依存しているので共有では副作用が起こる可能性があります。
    /// なるべく、スレッドセーフとなるように文脈情報の共有は避けます。
    /// </remarks>
    internal class XTypeConverterContext
    {
        /// <summary>
        /// 内部で利用する動的依存性のある文脈情報を宣言します。
        /// </summary>
        private readonly TargetDependentContext _dependentContext;

        /// <summary>
        /// <see cref="XTypeConverterContext"/> クラスのインスタンスを初期化します。
        /// </summary>
        /// <param name="dependentContext">動的依存性のある文脈情報。</param>
        /// <param name="descriptorContext">プロパティにまつわる文脈情報。</param>
        /// <exception cref="System.ArgumentNullException">いずれかの値、オブジェクトがnullです。</exception>
        /// <remarks>
        /// descriptorContextの プロパティに PropertyDescriptor を設定しておかないと、
        /// PropertyNameは動作せず 空文字を返すようになります。
        /// </remarks>
        internal XTypeConverterContext(TargetDependentContext dependentContext, ITypeDescriptorContext descriptorContext)
        {
            // Both arguments are required. The derived properties below dereference them without
            // further checks.
            ThrowIf.Null(dependentContext, nameof(dependentContext));
            ThrowIf.Null(descriptorContext, nameof(descriptorContext));

            this._dependentContext = dependentContext;

            this.DescriptorContext = descriptorContext;
            // MarkFile and FuncLimChecker start as null, and the caller must assign them. Until
            // then MachineParams is null and the flying modes are resolved with a null file.
            this.MarkFile          = null;
            this.FuncLimChecker = null;
        }

        /// <summary>
        /// プロパティ情報を取得します。
        /// </summary>
        internal ITypeDescriptorContext DescriptorContext { get; }

        /// <summary>
        /// プロパティ情報を取得します。
        /// </summary>
        internal PropertyDescriptor PropertyDescriptor => this.DescriptorContext.PropertyDescriptor;

        /// <summary>
        /// 現在のプロパティ名を取得します。
        /// </summary>
        internal string PropertyName => this.DescriptorContext.PropertyDescriptor?.Name ?? string.Empty;

        /// <summary>
        /// プロパティ値を保持するインスタンスを取得します。
        /// </summary>
        internal object Instance => this.DescriptorContext.Instance;

        /// <summary>
        /// マーキングファイルのコンテンツ情報を取得または設定します。
        /// </summary>
        internal MarkingFile MarkFile { get; set; }

        /// <summary>
        /// 制限項目チェッカーを取得または設定します。
        /// </summary>
        internal IFunctionLimitChecker FuncLimChecker { get; set; }

        /// <summary>
        /// 機種情報を取得します。
        /// </summary>
        /// <remarks>解析時に取得する機種情報サービスをそのまま持たせるようにしています。 ここから機種情報をさらに加工取得しないでください。
        /// サービス、文脈情報切り替えの影響を受けます。
        /// </remarks>
        internal MachineParameters MachineParams => this.FuncLimChecker?.MachineParams;

        /// <summary>
        /// フライング設定を取得します。
        /// </summary>
        internal FlyingModeOptions FlyingMode => this._dependentContext.ResolveFlyingMode(this.MarkFile);

        /// <summary>
        /// フライングトリガモード設定を取得します。
        /// </summary>
        internal FlyingTriggerOptions FlyingTriggerMode => this._dependentContext.ResolveFlyingTriggerMode(this.MarkFile);

        /// <summary>
        /// プラットフォーム互換性モードを取得します。
        /// </summary>
        internal PlatformCompatibleMode PlatformCompatibleMode => this._dependentContext.PlatformCompatibleMode;
    }

    #endregion
}
