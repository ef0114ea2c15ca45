/*
 * Returns the shared validator object that matches the runtime type of a piece of marking data,
 * picking it from three fixed tables. The single instance is created on the first GetInstance call
 * and builds every validator once, so all callers receive the same validator objects. Callers then
 * ask for an adding-count, an existing-count or an ID validator. A type with no matching table
 * entry gives null, so each result has to be checked before it is used.
 */
using LmCore.MarkingData;

namespace LmCore.Utility
{
    /// <summary>
    /// マーキング関連データ検証クラスのファクトリクラスです。
    /// </summary>
    internal sealed class MarkingDataValidatorFactory
    {
        #region フィールド(static)

        /// <summary>シンプルシングルトンパターン用のインスタンスです。</summary>
        private static MarkingDataValidatorFactory instance;

        #endregion フィールド(static)

        #region フィールド

        /// <summary>追加可能数検証オブジェクトの配列です。</summary>
        private readonly IMarkingDataAddingCountValidator[] acValidators;

        /// <summary>存在数検証オブジェクトの配列です。</summary>
        private readonly IMarkingDataExistingCountValidator[] ecValidators;

        /// <summary>ID検証オブジェクトの配列です。</summary>
        private readonly IMarkingDataIdValidator[] idValidators;

        #endregion フィールド

        #region コンストラクタ

        /// <summary>
        /// <see cref="MarkingDataValidatorFactory"/>クラスのシングルトンインスタンスを
        /// 初期化します。
        /// </summary>
        private MarkingDataValidatorFactory()
        {
            // The array positions are the lookup keys used by GetAddingCountValidator: 0 for
            // RootFile, 1 for MarkingFile, 2 for ObjectGroup and 3 for StepRepeatSetting.
            // Reordering these lines requires changing that switch as well.
            this.acValidators = new IMarkingDataAddingCountValidator[4];
            this.acValidators[0] = new RootFileAddingCountValidator();
            this.acValidators[1] = new MarkingFileAddingCountValidator();
            this.acValidators[2] = new ObjectGroupAddingCountValidator();
            this.acValidators[3] = new StepRepeatSettingAddingCountValidator();

            // Index 0 serves RootFile and index 1 serves MarkingFile in GetExistingCountValidator.
            this.ecValidators = new IMarkingDataExistingCountValidator[2];
            this.ecValidators[0] = new RootFileExistingCountValidator();
            this.ecValidators[1] = new MarkingFileExistingCountValidator();

            // Index 0 serves RootFile and index 1 serves MarkingFile in GetIdValidator.
            this.idValidators = new IMarkingDataIdValidator[2];
            this.idValidators[0] = new RootFileIdValidator();
            this.idValidators[1] = new MarkingFileIdValidator();
        }

        #endregion コンストラクタ

        #region メソッド(static)

        /// <summary>
        /// <see cref="MarkingDataValidatorFactory"/>クラスのシングルトンインスタンスを
        /// 生成して返します。
        /// </summary>
        /// <returns>
        /// <see cref="MarkingDataValidatorFactory"/>クラスのシングルトンインスタンスを返します。
        /// </returns>
        internal static MarkingDataValidatorFactory GetInstance()
        {
            // The instance is built on the first call and returned unchanged on every later call.
            return instance ?? (instance = new MarkingDataValidatorFactory());
        }

        #endregion メソッド(static)

        #region メソッド

        /// <summary>
        /// 特定のマーキングデータの追加受容権利数を検証するオブジェクトを返します。
        /// </summary>
        /// <param name="validationItem">
        /// 検証対象のマーキングデータを保持するオブジェクトを指定します。
        /// </param>
        /// <returns>
        /// 特定のマーキングデータの追加受容権利数を検証する
        /// 制約規則を持った<see cref="IMarkingDataAddingCountValidator"/>
        /// インターフェイスを実装したオブジェクトを返します。
        /// </returns>
        internal IMarkingDataAddingCountValidator GetAddingCountValidator(MarkingDataBase validationItem)
        {
            // Cases are tested top to bottom, so if one of these types derived from another listed
            // type, the first matching case would win.
            switch (validationItem)
            {
                case RootFile _:
                    {
                        return this.acValidators[0];
                    }
                case MarkingFile _:
                    {
                        return this.acValidators[1];
                    }
                case ObjectGroup _:
                    {
                        return this.acValidators[2];
                    }
                case StepRepeatSetting _:
                    {
                        return this.acValidators[3];
                    }
            }

            // Any other MarkingDataBase type, or a null argument, gets null.
            return null;
        }

        /// <summary>
        /// 特定のマーキングデータの存在許容数を検証するオブジェクトを返します。
        /// </summary>
        /// <param name="validationItem">
        /// 検証対象のマーキングデータを保持するオブジェクトを指定します。
        /// </param>
        /// <returns>
        /// 特定のマーキングデータの存在許容数を検証する
        /// 制約規則を持った<see cref="IMarkingDataExistingCountValidator"/>
        /// インターフェイスを実装したオブジェクトを返します。
        /// </returns>
        internal IMarkingDataExistingCountValidator GetExistingCountValidator(MarkingDataBase validationItem)
        {
            // Only RootFile and MarkingFile have existing-count validators. ObjectGroup and
            // StepRepeatSetting have adding-count validators but get null here.
            switch (validationItem)
            {
                case RootFile _:
                    {
                        return this.ecValidators[0];
                    }
                case MarkingFile _:
                    {
                        return this.ecValidators[1];
                    }
            }

            // Every other type, and null, falls through to a null result.
            return null;
        }

        /// <summary>
        /// 特定のマーキングデータの許容IDを検証するオブジェクトを返します。
        /// </summary>
        /// <param name="validationItem">
        /// 検証対象のマーキングデータを保持するオブジェクトを指定します。
        /// </param>
        /// <returns>
        /// 特定のマーキングデータの許容IDを検証する
        /// 制約規則を持った<see cref="IMarkingDataIdValidator"/>
        /// インターフェイスを実装したオブジェクトを返します。
        /// </returns>
        internal IMarkingDataIdValidator GetIdValidator(MarkingDataBase validationItem)
        {
            // The same two types as the existing-count lookup, mapped to the matching slots of the
            // ID table.
            switch (validationItem)
            {
                case RootFile _:
                    {
                        return this.idValidators[0];
                    }
                case MarkingFile _:
                    {
                        return this.idValidators[1];
                    }
            }

            // Types without an ID validator, and null, get null.
            return null;
        }
        #endregion メソッド
    }
}
