/*
 * Builds a process-wide list of editable-setting definitions by joining two CSV files embedded in
 * the LmData assembly on their unified ID. The common file supplies the order and the browse/edit
 * flags, and the specific file supplies the class, property and resource keys. GetInstance creates
 * the single instance lazily and fills it once. Callers then list the target types in a fixed
 * group order and fetch the definitions for one type. Those definitions can be filtered by
 * function-limit attributes on the type, on the property, or on the property's element type.
 */
#region using

using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.IO;
using System.Linq;
using System.Reflection;
using Microsoft.VisualBasic.FileIO;
using LmCore.MarkingData;

#endregion

namespace LmCore.Utility
{
    /// <summary>
    /// 認証設定対象定義テーブルクラス
    /// </summary>
    public class AuthEditableSettingDefinitionTable
    {
        #region static 変数

        /// <summary>インスタンス</summary>
        private static AuthEditableSettingDefinitionTable _instance;

        #endregion // static 変数


        #region 変数

        /// <summary>定義一覧</summary>
        private readonly IList<AuthEditableSettingDefinition> _definitions;

        /// <summary>対象クラスのオーダー辞書</summary>
        private readonly IDictionary<Type, int> _groupOrders;

        /// <summary>初期化済み判定</summary>
        private bool _isInitialized;

        #endregion // 変数


        #region コンストラクタ

        /// <summary>
        /// コンストラクタ
        /// </summary>
        [DebuggerStepThrough]
        private AuthEditableSettingDefinitionTable()
        {
            // The group-order map is fixed at construction and is never changed afterwards, so
            // GetGroupOrder can read it without further setup.
            this._definitions = new List<AuthEditableSettingDefinition>();
            {
                // 処理
                this._groupOrders = GetGroupOrders();
            }
        }
        #endregion // コンストラクタ


        #region 関数

        #region public static 関数

        /// <summary>
        /// インスタンスを取得する
        /// </summary>
        [DebuggerStepThrough]
        public static AuthEditableSettingDefinitionTable GetInstance()
        {
            // 更新チェック
            var instance = _instance ?? (_instance = new AuthEditableSettingDefinitionTable());
            // _isInitialized is set only when Initialize finishes. If reading fails partway, the
            // flag stays false and the next call reads both resources again.
            if (instance._isInitialized)
            {
                // 初期化済み
                return instance;
            }

            // 初期化
            string commonFileName = @"LmData.SystemFiles.AuthEditableSettingDefinitionTable.csv";
            string specificFileName = @"LmData.SystemFiles.AuthEditableSettingDefinitionTable_Navi.csv";

            // Both resource names are fully qualified manifest names. GetManifestResourceStream
            // returns null for a name that is not embedded, and that null is passed on to
            // Initialize.
            Assembly lmDataAssembly = AssemblyHelper.GetLmDataAssembly();
            using (Stream commonStream = lmDataAssembly.GetManifestResourceStream(commonFileName))
            using (Stream specificStream = lmDataAssembly.GetManifestResourceStream(specificFileName))
            {
                // Both streams stay open for the whole of Initialize, because each reader consumes
                // its stream completely before returning.
                instance.Initialize(commonStream, specificStream);
            }

            // 処理戻る
            return instance;
        }
        #endregion //public static 関数

        #region public 関数

        /// <summary>
        /// 対象クラスタイプ一覧取得
        /// </summary>
        /// <returns>対象クラスタイプ一覧</returns>
        public IEnumerable<Type> GetClassTypes()
        {
            // Distinct can leave one null entry when some rows named a class that could not be
            // resolved.
            List<Type> classTypes = this._definitions.Select(d => d.ClassType).Distinct().ToList();
            // Types missing from the group map, null included, get order 0 and therefore sort
            // ahead of ObjectGroup (1). For example, TextObject (9) against ObjectGroup (1) gives
            // 8, so TextObject comes later. List.Sort is not stable, so types sharing order 0 have
            // no fixed relative order.
            classTypes.Sort((type1, type2) => GetGroupOrder(type1) - GetGroupOrder(type2));

            return classTypes;
        }

        /// <summary>
        /// プロパティ定義一覧取得
        /// </summary>
        /// <param name="type">対象クラスタイプ</param>
        /// <returns>プロパティ定義一覧</returns>
        internal IEnumerable<AuthEditableSettingDefinition> GetDefinitions(Type type)
        {
            // Rows that are neither browsable nor editable are excluded here, so every other
            // method that goes through this one never sees them.
            List<AuthEditableSettingDefinition> defList = this._definitions
                .Where(d => d.ClassType == type && (d.HasBrowsability || d.HasEditability)).ToList();
            // Equal DisplayOrder values keep no guaranteed order, because List.Sort is not stable.
            defList.Sort((def1, def2) => def1.DisplayOrder - def2.DisplayOrder);

            return defList;
        }

        /// <summary>
        /// プロパティ定義一覧取得
        /// </summary>
        /// <param name="type">対象クラスタイプ</param>
        /// <param name="funcLimChecker">利用制限機能チェッカー</param>
        /// <returns>プロパティ定義一覧</returns>
        public IEnumerable<AuthEditableSettingDefinition> GetDefinitions(Type type, IFunctionLimitChecker funcLimChecker)
        {
            // 利用制限チェックパラメータ 未設定判定
            if (null == funcLimChecker)
            {
                // 処理戻る
                // ※利用制限は行わない
                return GetDefinitions(type);
            }

            // 対象クラスの利用制限チェック
            TargetFunctionLimitsAttribute funcLimit = CustomAttributeHelper.GetAttributeFrom<TargetFunctionLimitsAttribute>(type);
            // A limit on the class as a whole hides every one of its properties, so no
            // per-property check is needed.
            if (null != funcLimit && funcLimit.IsLimited(funcLimChecker))
            {
                // 処理戻る
                // ※利用制限中につき、プロパティ定義は取得できない
                return Enumerable.Empty<AuthEditableSettingDefinition>();
            }

            // プロパティ情報を取得する
            var defList = GetDefinitions(type);

            // The result keeps the DisplayOrder sorting of GetDefinitions(type), because items are
            // only removed, never reordered.
            var filteredDef = new List<AuthEditableSettingDefinition>();
            // Only public instance properties are matched, so a definition naming a non-public or
            // static property finds nothing and is dropped.
            const BindingFlags BINDING_ATTR = BindingFlags.Instance | BindingFlags.Public | BindingFlags.FlattenHierarchy;
            foreach (var def in defList)
            {
                // プロパティの利用制限チェック
                var propInfo = type.GetProperty(def.PropertyName, BINDING_ATTR);
                // A property name that does not exist on the type yields a null PropertyInfo, and
                // IsLimitedProperty treats that as limited, so the definition is skipped.
                if (IsLimitedProperty(propInfo, BINDING_ATTR, funcLimChecker))
                {
                    // 次のプロパティへ
                    continue;
                }
                filteredDef.Add(def);
            }

            return filteredDef;
        }

        /// <summary>
        /// 属性定義検索
        /// </summary>
        public AuthEditableSettingDefinition Find(uint unifiedId)
        {
            // If the common file repeats an ID, each copy becomes a separate definition, and this
            // returns the one loaded first. It returns null when the ID is not present.
            return this._definitions.FirstOrDefault(d => d.UnifiedId == unifiedId);
        }

        /// <summary>
        /// プロパティ定義検索
        /// </summary>
        /// <param name="defs">検索対象定義一覧</param>
        /// <param name="propertyName">プロパティ名</param>
        /// <returns>プロパティ定義</returns>
        public static AuthEditableSettingDefinition Find(IEnumerable<AuthEditableSettingDefinition> defs, string propertyName)
        {
            // 処理
            if (string.IsNullOrEmpty(propertyName))
            {
                // An empty name never matches anything, even a definition whose PropertyName is
                // empty.
                return null;
            }

            // A null sequence is treated as "not found" rather than as an error.
            return null == defs ? null : defs.FirstOrDefault(d => StringHelper.CompareOrdinal(d.PropertyName, propertyName));
        }
        #endregion // public 関数

        #region private 関連関数

        /// <summary>
        /// プロパティの利用制限チェック
        /// </summary>
        /// <param name="propInfo">プロパティ情報</param>
        /// <param name="bindingAttr">プロパティ検索属性</param>
        /// <param name="funcLimChecker">利用制限機能チェッカー</param>
        /// <returns>プロパティの利用制限結果
        /// <c>true</c>:利用制限中
        /// <c>false</c>:利用可
        /// </returns>
        private bool IsLimitedProperty(PropertyInfo propInfo, BindingFlags bindingAttr, IFunctionLimitChecker funcLimChecker)
        {
            // 処理
            if (null == propInfo)
            {
                // 処理戻る
                return true;
            }

            // プロパティの要素タイプを取得する
            Type elementType = propInfo.PropertyType;

            // プロパティの要素タイプがジェネリックコレクションなら要素型を取り出す
            if (PropertyNameHelper.IsGenericCollectionType(elementType))
            {
                // For a generic collection property, the first generic argument is checked instead
                // of the collection type, e.g. a List<TextObject> property is judged by the
                // attribute on TextObject.
                elementType = elementType.GetGenericArguments().FirstOrDefault();
            }

            // プロパティの要素タイプの利用制限チェック
            TargetFunctionLimitsAttribute funcLimit = CustomAttributeHelper.GetAttributeFrom<TargetFunctionLimitsAttribute>(elementType);
            // The element type's limit is checked first. A limited element type hides the property
            // even when the property itself carries no attribute.
            if (null != funcLimit && funcLimit.IsLimited(funcLimChecker))
            {
                // 処理戻る
                return true;
            }

            // プロパティの利用制限チェック
            funcLimit = CustomAttributeHelper.GetAttributeFrom<TargetFunctionLimitsAttribute>(propInfo, bindingAttr);
            // This second check covers an attribute placed directly on the property, so either
            // source alone is enough to hide it.
            if (null != funcLimit && funcLimit.IsLimited(funcLimChecker))
            {
                // 処理戻る
                return true;
            }

            // 処理戻る
            return false;
        }

        #endregion // private 関連関数


        #region private 関数

        /// <summary>
        /// 対象クラスのオーダー一覧取得
        /// </summary>
        /// <returns>対象クラスのオーダー一覧</returns>
        private IDictionary<Type, int> GetGroupOrders()
        {
            // These ranks drive GetClassTypes. A type not listed here falls back to 0 in
            // GetGroupOrder, so adding a new target class without an entry moves it ahead of all
            // listed groups.
            return new Dictionary<Type, int>
                       {
                           { typeof(ObjectGroup), 1 },
                           { typeof(LaserBaseSetting), 2 },
                           { typeof(GeneralSetting), 3 },
                           { typeof(FunctionCounterSetting), 4 },
                           { typeof(FunctionLimitDateSetting), 5 },
                           { typeof(FunctionLotSetting), 6 },
                           { typeof(FunctionRankSetting), 7 },
                           { typeof(ExternalOffsetSetting), 8 },
                           { typeof(TextObject), 9 },
                           { typeof(LookupTextObject), 10 },
                           { typeof(LogoObject), 11 },
                           { typeof(EANCodeObject), 12 },
                           { typeof(ITFCodeObject), 13 },
                           { typeof(GS1DataBarObject), 14 },
                           { typeof(Code93Object), 15 },
                           { typeof(DataMatrixObject), 16 },
                           { typeof(QRCodeObject), 17 },
                           { typeof(PDF417Object), 18 },
                           { typeof(PointRadiationObject), 19 },
                           { typeof(CustomShapeObject), 20 },
                           { typeof(TrueTypeObject), 21 }
                       };
        }

        /// <summary>
        /// オーダー取得
        /// </summary>
        /// <param name="classType">対象クラスタイプ</param>
        /// <returns>オーダー（当該クラスのオーダーが定義されていなければ「0」を返す）</returns>
        private int GetGroupOrder(Type classType)
        {
            // The order 0 used for null or unlisted types is below every listed rank, which run
            // from 1 to 21.
            return null != classType && this._groupOrders != null && this._groupOrders.ContainsKey(classType) ?
                this._groupOrders[classType] : 0;
        }

        /// <summary>
        /// 初期化
        /// </summary>
        private void Initialize(Stream commonFileStream, Stream specificFileStream)
        {
            // 処理
            this._isInitialized = false;
            // The definitions are cleared before reading, so running Initialize again replaces the
            // list instead of appending duplicates.
            this._definitions.Clear();

            // Both files are read in full before the join, so the specific rows can be searched
            // once for each common row.
            var commonDefValues = ReadCommonTable(commonFileStream);
            var specificDefValues = ReadSpecificTable(specificFileStream);

            foreach (var commonDefValue in commonDefValues)
            {
                // ID で対象クラスとプロパティ属性を検索
                uint unifiedId = commonDefValue.Item1;
                // Each row is a Tuple, which is a reference type, so a missing ID gives null. When
                // the specific file repeats an ID, only its first row is used.
                var specificDefValue = specificDefValues.FirstOrDefault(r => r.Item1 == unifiedId);
                // Common rows without a matching specific row are skipped, and specific rows whose
                // ID is absent from the common file are ignored. The result therefore holds only
                // IDs present in both files, in the common file's order.
                if (null == specificDefValue)
                {
                    // 次の定義へ
                    continue;
                }

                // 定義作成
                var definition = new AuthEditableSettingDefinition(unifiedId, commonDefValue.Item2, commonDefValue.Item3, commonDefValue.Item4,
                                                                   specificDefValue.Item2, specificDefValue.Item3, specificDefValue.Item4, specificDefValue.Item5);
                this._definitions.Add(definition);
            }

            // The flag is raised only after every row has been added, so GetInstance treats a
            // partial load as uninitialized.
            this._isInitialized = true;
        }


        /// <summary>
        /// Reads rows of ID, order, browsable and editable from the common CSV, and silently skips
        /// any row that does not parse.
        /// </summary>
        private IEnumerable<Tuple<uint, int, bool, bool>> ReadCommonTable(Stream stream)
        {
            ThrowIf.Null(stream, "stream");

            // csv ファイル読み込み
            var tupleItems = new List<Tuple<uint, int, bool, bool>>();
            using (var csvParser = new TextFieldParser(stream, EncodingBox.UTF8))
            {
                // 読み込みモード設定（カンマ区切り、ダブルクォートで囲われているかどうか）
                csvParser.TextFieldType = FieldType.Delimited;
                // Quoted fields are honoured and whitespace is kept, so a quoted value keeps its
                // inner commas and surrounding spaces.
                csvParser.SetDelimiters(new string[] { @"," });
                csvParser.HasFieldsEnclosedInQuotes = true;
                csvParser.TrimWhiteSpace = false;

                // コンテンツの終端まで読み込み
                while (!csvParser.EndOfData)
                {
                    // １行読み込み（フィールド数で行判定）
                    string[] fields = csvParser.ReadFields();
                    uint unifiedId;
                    int order;
                    bool hasBrowsability, hasEditability;
                    // A row needs at least four fields, and any extra fields are ignored. Every
                    // value must parse, so a header row such as "Id,Order,..." fails on
                    // uint.TryParse and is skipped. A flag written as "1" also fails
                    // bool.TryParse, which accepts only true or false in any letter case, so the
                    // whole row is dropped.
                    if (4 <= fields.Length &&
                        uint.TryParse(fields[0], out unifiedId) && int.TryParse(fields[1], out order) &&
                        bool.TryParse(fields[2], out hasBrowsability) && bool.TryParse(fields[3], out hasEditability))
                    {
                        tupleItems.Add(Tuple.Create(unifiedId, order, hasBrowsability, hasEditability));
                    }
                }
            }

            // 読込結果を返す
            return tupleItems;
        }

        /// <summary>
        /// Reads rows of ID, class name, property name, category key and property keys from the
        /// specific CSV. Rows with a missing or empty required value are skipped.
        /// </summary>
        private IEnumerable<Tuple<uint, string, string, string, string[]>> ReadSpecificTable(Stream stream)
        {
            ThrowIf.Null(stream, "stream");

            // csv ファイル読み込み
            const string SEPARATOR = @",";
            var tupleItems = new List<Tuple<uint, string, string, string, string[]>>();
            using (TextFieldParser csvParser = new TextFieldParser(stream, EncodingBox.UTF8))
            {
                // 読み込みモード設定（カンマ区切り、ダブルクォートで囲われているかどうか）
                csvParser.TextFieldType = FieldType.Delimited;
                csvParser.SetDelimiters(new string[] { SEPARATOR });
                csvParser.HasFieldsEnclosedInQuotes = true;
                csvParser.TrimWhiteSpace = false;

                // コンテンツの終端まで読み込み
                while (!csvParser.EndOfData)
                {
                    // １行読み込み（フィールド数が 5 未満なら行判定しない）
                    string[] fields = csvParser.ReadFields();
                    uint unifiedId;
                    // Fewer than five fields, or a first field that is not an unsigned integer,
                    // skips the row before any other field is read.
                    if (5 > fields.Length || !uint.TryParse(fields[0], out unifiedId))
                    {
                        // 次の行へ
                        continue;
                    }

                    // クラス名
                    string className = fields[1] ?? string.Empty;
                    // An empty class, property, category or property-key field each skips the
                    // whole row. As a result, every tuple this method returns has all four strings
                    // non-empty.
                    if (string.IsNullOrEmpty(className))
                    {
                        // 次の行へ
                        continue;
                    }

                    // プロパティ名
                    string propertyName = fields[2] ?? string.Empty;
                    if (string.IsNullOrEmpty(propertyName))
                    {
                        // 次の行へ
                        continue;
                    }

                    // カテゴリ
                    string categoryResourceKey = fields[3] ?? string.Empty;
                    if (string.IsNullOrEmpty(categoryResourceKey))
                    {
                        // 次の行へ
                        continue;
                    }

                    // プロパティ（リソース文字列）
                    string propertyResourceKeys = fields[4] ?? string.Empty;
                    if (string.IsNullOrEmpty(propertyResourceKeys))
                    {
                        // 次の行へ
                        continue;
                    }

                    // プロパティ（リソース文字列）分割
                    List<string> rescourceKeys = new List<string>();
                    // The property-key field can contain a comma only when it was quoted in the
                    // CSV, e.g. "KeyA,KeyB", and it is then split into several keys.
                    if (!propertyResourceKeys.Contains(SEPARATOR))
                    {
                        rescourceKeys.Add(propertyResourceKeys);
                    }
                    else
                    {
                        // Empty pieces are dropped, so "A,,B" gives {"A", "B"}, and a field made
                        // only of commas gives an empty key array.
                        rescourceKeys.AddRange(
                            propertyResourceKeys.Split(
                                new string[] { SEPARATOR },
                                StringSplitOptions.RemoveEmptyEntries));
                    }

                    // 結果結合して追加
                    tupleItems.Add(Tuple.Create(unifiedId, className,
                                                propertyName,
                                                categoryResourceKey,
                                                rescourceKeys.ToArray()));
                }
            }

            // 読込結果を返す
            return tupleItems;
        }
        #endregion // private 関数
        #endregion // 関数
    }
}
