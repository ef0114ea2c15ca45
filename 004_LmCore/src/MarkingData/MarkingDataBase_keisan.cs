/*
 * Defines the abstract base for nodes in a tree of model data. Each node has a parent link, a
 * name, a depth and a colon-joined full name, and exposes child items and settings that derived
 * classes supply. Update copies each public read-write property whose value differs in another
 * instance, in ascending UpdatePriority order, between a before hook and an after hook. Property
 * validation results and data-consistency errors and warnings live in a lazily created error
 * container, and each change to them raises an event that the child collections forward up to the
 * owner. Aggregation of combination-check functions and the upward FindParent search complete the
 * tree helpers.
 */
using LmCore.Utility;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.ComponentModel.DataAnnotations;
using System.Linq;
using System.Reflection;
using System.Xml.Serialization;

namespace LmCore.MarkingData
{
    /// <summary>
    /// モデルデータの基本となるクラス
    /// Item, Settingクラスは、このクラスを継承する
    /// </summary>
    [Serializable]
    public abstract partial class MarkingDataBase : INotifyCollectionChanged,
                                                    INotifyPropertyChanged,
                                                    ICloneable, IDataErrorInfo
    {
        /// <summary>
        /// オペレータによる編集が可能かどうか
        /// </summary>
        private bool allowEditByOperator;

        /// <summary>
        /// 親要素
        /// </summary>
        [NonSerialized]
        private MarkingDataBase parent;

        /// <summary>
        /// 一意のキー
        /// </summary>
        [Obsolete("使うな", true)]
        private int uniqueKey;

        /// <summary>
        /// 要素の名称
        /// </summary>
        private string name = string.Empty;

        /// <summary>
        /// インスタンスエラー用のディクショナリ
        /// </summary>
        [NonSerialized] private Dictionary<string, string> instanceError = new Dictionary<string, string>();

        /// <summary>
        /// プロパティバリデーションエラー用のディクショナリ
        /// </summary>
        [NonSerialized] private Dictionary<string, string> propertyErrors = new Dictionary<string, string>();

        /// <summary>
        /// 無効になったプロパティ名の集合
        /// </summary>
        [NonSerialized] private HashSet<string> disabledProperties = new HashSet<string>();


        /// <summary>
        /// エラー情報のコンテナ
        /// </summary>
        [NonSerialized]
        private MarkingDataErrorContainer _errors = new MarkingDataErrorContainer();

        /// <summary>
        /// 要素が展開されているかどうか
        /// </summary>
        private bool isExpanded = true;

        /// <summary>
        /// プロパティ変更の通知を抑止するかどうか
        /// </summary>
        [NonSerialized]
        protected bool ignoreRaisePropertyChanged;

        /// <summary>
        /// クローンにより生成されたインスタンスかどうか
        /// </summary>
        [NonSerialized]
        protected bool isCloned;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        public MarkingDataBase()
        {
            // New nodes start as not editable by an operator.
            AllowEditByOperator = false;
        }

        /// <summary>
        /// 子要素の集合
        /// </summary>
        /// <returns>子要素の集合</returns>
        [Browsable(false)]
        public abstract ReadOnlyCollection<ItemBase> Items { get; }

        /// <summary>
        /// 要素の設定の集合
        /// </summary>
        /// <returns>要素の設定の集合</returns>
        [Browsable(false)]
        public abstract ReadOnlyCollection<SettingBase> Settings { get; }

        /// <summary>
        /// 要素を追加します
        /// </summary>
        /// <param name="obj">追加する要素</param>
        internal abstract void Add(MarkingDataBase obj);

        /// <summary>
        /// 指定位置に要素を挿入します
        /// </summary>
        /// <param name="index">挿入位置</param>
        /// <param name="data">挿入する要素</param>
        internal abstract void InsertMarkingData(int index, MarkingDataBase data);

        /// <summary>
        /// 要素を削除します
        /// </summary>
        /// <param name="obj">削除する要素</param>
        internal abstract void Remove(MarkingDataBase obj);

        /// <summary>
        /// プロパティ値が変更されたときに発生するイベント
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// コレクションが変更されたときに発生するイベント
        /// </summary>
        [field: NonSerialized]
        public event NotifyCollectionChangedEventHandler CollectionChanged;

        /// <summary>
        /// プロパティ値が一括更新が終了したときに発生するイベント
        /// </summary>
        [field: NonSerialized]
        public event EventHandler EndPropertiesChanged;

        /// <summary>
        /// システム固有のエラーが変更されたときに発生するイベント
        /// </summary>
        [field: NonSerialized]
        public event EventHandler HasErrorChanged;

        /// <summary>
        /// データの整合性エラーが変更されたときに発生するイベント
        /// </summary>
        [field: NonSerialized]
        public event EventHandler InstanceErrorChanged;

        /// <summary>
        /// データの整合性警告が変更されたときに発生するイベント
        /// </summary>
        [field: NonSerialized]
        public event EventHandler InstanceWarningChanged;

        /// <summary>
        /// プロパティエラーが変更されたときに発生するイベント
        /// </summary>
        [field: NonSerialized]
        public event PropertyChangedEventHandler PropertyErrorsChanged;

        /// <summary>
        /// オペレータによる編集が可能かどうかの設定と取得を行います
        /// </summary>
        [Browsable(false)]
        public bool AllowEditByOperator
        {
            get { return allowEditByOperator; }
            set { allowEditByOperator = value; }
        }

        /// <summary>
        /// 親要素の設定と取得を行います
        /// </summary>
        /// <value>親要素</value>
        [Browsable(false)]
        public virtual MarkingDataBase Parent
        {
            // Only SetParent changes this. The collection classes call it on insert, on removal
            // and after deserialization, since the parent field itself is not serialized.
            get { return parent; }
        }

        /// <summary>
        /// 親要素を設定します
        /// </summary>
        /// <param name="newParent">新しい親ノード</param>
        internal virtual void SetParent(MarkingDataBase newParent)
        {
            parent = newParent;
        }

        /// <summary>
        /// 要素の階層の深さを取得を行います
        /// </summary>
        /// <value>1から始まる要素の階層の深さ</value>
        [Browsable(false)]
        public virtual int Level
        {
            get
            {
                // Depth is counted by walking up the parents: a root is 1, its child 2, a
                // grandchild 3.
                if (this.Parent != null)
                {
                    return this.Parent.Level + 1;
                }
                return 1;
            }
        }

        /// <summary>
        /// 要素が展開されているかどうかの設定と取得を行います
        /// </summary>
        [Browsable(false)]
        public bool IsExpanded
        {
            get { return isExpanded; }
            set { isExpanded = value; }
        }

        /// <summary>
        /// 要素の名称の設定と取得を行います
        /// </summary>
        [Browsable(false)]
        [LocalizedDisplayName("MarkingDataName")]
        public virtual string Name
        {
            get { return name; }
            set
            {
                // The new name is not compared with the old one, so assigning the same name still
                // raises PropertyChanged, and validation when someone subscribes.
                name = value;
                RaisePropertyChanged("Name");
            }
        }

        /// <summary>
        /// 親要素の名称を ":" で連結した要素の完全名を取得します
        /// </summary>
        [Browsable(false)]
        public string FullName
        {
            get
            {
                // Walks up Level minus one parents, prefixing each parent's name. For a grandchild
                // C under B under root A, Level is 3, so the loop runs at 3 and then 2, building
                // B:C and then A:B:C. A root returns just its own Name.
                string fullName = Name;
                MarkingDataBase current = this;
                for (int level = Level; level > 1; level--)
                {
                    fullName = current.parent.Name + ":" + fullName;
                    current = current.parent;
                }
                return fullName;
            }
        }

        /// <summary>
        /// 名称を変更できるかどうかを取得します
        /// </summary>
        [Browsable(false)]
        public virtual bool CanChangeName
        {
            get { return true; }
        }

        /// <summary>
        /// 要素の複製を作成します
        /// </summary>
        /// <returns>複製した要素</returns>
        public virtual object Clone()
        {
            // MemberwiseClone is shallow. The clone shares the parent reference and every
            // reference-typed field, and the copied event fields keep the original's subscribers.
            object clone = MemberwiseClone();
            MarkingDataBase cloned;
            if ((cloned = clone as MarkingDataBase) != null)
            {
                // The error container is replaced with a copy, so error changes on the clone leave
                // the original alone. isCloned makes the collections' forwarding handlers ignore
                // the clone's notifications.
                cloned._errors = _errors?.CreateClone();
                cloned.isCloned = true;
            }
            return clone;
        }

        /// <summary>
        /// 指定した型の親要素を取得します
        /// </summary>
        /// <typeparam name="T">親要素の型</typeparam>
        /// <returns>見つかった要素、見つからない場合は null</returns>
        public virtual T GetParent<T>() where T : MarkingDataBase
        {
            // The search starts at this node, so a node that is already of type T returns itself.
            return FindParent<T>(this);
        }

        /// <summary>
        /// 要素を追加
        /// </summary>
        public void AddDirect(MarkingDataBase obj)
        {
            // Public entry point to the internal abstract Add implemented by derived classes.
            Add(obj);
        }

        /// <summary>
        /// 保存要求が必要か
        /// </summary>
        internal virtual bool IsNeedFileSave(MarkingDataBase updateData)
        {
            // デフォルト実装では常に保存が必要、派生クラスでオーバーライドして不要判定を行う
            return true;
        }

        /// <summary>
        /// 要素を更新する
        /// </summary>
        /// <param name="updateData">更新対象のクラス</param>
        internal void Update(MarkingDataBase updateData)
        {
            // タグ付けされているプロパティで処理優先度が付けられているものは優先度に従って
            // 更新処理を行う

            // 処理を行う対象のプロパティのリスト
            PropertyInfo[] props = GetType().GetProperties(BindingFlags.Public | BindingFlags.Static | BindingFlags.Instance);
            // 処理優先度がタグ付けされているプロパティを処理優先度の昇順に並び変える
            props = props
                .OrderBy(
                    p => p.GetCustomAttributes(typeof(UpdatePriorityAttribute), false)
                          .OfType<UpdatePriorityAttribute>()
                          .FirstOrDefault()?.Priority ?? UpdatePriorityAttribute.DefaultPriority
                )
                .ToArray();

            // 変更のあったアイテムのリスト
            List<Tuple<PropertyInfo, string, object, object>> changedItems = new List<Tuple<PropertyInfo, string, object, object>>();

            // 各プロパティの差異を調べる
            foreach (PropertyInfo prop in props)
            {
                // 値の取得可能 かつ 更新処理の対象プロパティであることのチェック
                bool isTarget = false;
                // CanWrite ensures a setter exists, so GetSetMethod(true) is not null. Because it
                // also returns non-public setters, the IsPublic check is what rejects them.
                if (prop.CanWrite && prop.CanRead && prop.GetSetMethod(true).IsPublic)
                {
                    // Derived classes can exclude a property by name; the default accepts every
                    // property.
                    isTarget = IsUpdateTargetProperty(prop.Name);
                }
                if (isTarget)
                {
                    // 自分の値と更新用データの値
                    var myValue = prop.GetValue(this, null);
                    // The value is read from updateData through this type's PropertyInfo, so
                    // updateData must be an instance of each property's declaring type, or
                    // GetValue throws.
                    var newValue = prop.GetValue(updateData, null);

                    // 値を比較する
                    bool isEqualValue = CompareForUpdate(prop.PropertyType, myValue, newValue);
                    // 値に差があった場合は、更新アイテムのリストに格納する
                    if (!isEqualValue)
                    {
                        // プロパティ情報, プロパティ名, 更新前の値, 更新後の値
                        changedItems.Add(new Tuple<PropertyInfo, string, object, object>(prop, prop.Name, myValue, newValue));
                    }
                }
            }

            // 一括変更の前後処理に渡す変更内容 (プロパティ名, 更新前の値, 更新後の値)
            IEnumerable<Tuple<string, object, object>> updateItems =
                changedItems.Select(t => Tuple.Create(t.Item2, t.Item3, t.Item4));

            // Setting the values is bracketed by two hooks. Both receive the same lazy sequence of
            // name, old value and new value, which is rebuilt from changedItems each time it is
            // enumerated.
            try
            {
                OnBeforeUpdateProperties(updateItems);

                // プロパティの更新処理を行う
                foreach (var changedItem in changedItems)
                {
                    // Properties are set in priority order, and each setter runs its own
                    // notification and validation logic as it goes.
                    changedItem.Item1.SetValue(this, changedItem.Item4, null);
                }
            }
            finally
            {
                // The end hook runs even if a setter or the before hook throws. The exception then
                // propagates and EndPropertiesChanged is not raised.
                OnEndUpdateProperties(updateItems);
            }

            // 更新終了をUI層等に通知を行う
            if (0 < changedItems.Count)
            {
                // EndPropertiesChanged is raised only when at least one property differed, so
                // updating from identical data notifies nothing.
                RaiseEndPropertiesChanged(this);
            }
        }

        /// <summary>
        /// 更新対象のプロパティか
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected virtual bool IsUpdateTargetProperty(string propertyName)
        {
            return true;
        }

        /// <summary>
        /// 値を比較(True:同一 False:差異あり)
        /// </summary>
        protected virtual bool CompareForUpdate(Type type, object oldValue, object newValue)
        {
            // Two nulls count as equal and one null as different. Otherwise Equals is looked up on
            // the declared property type with that type as its parameter and invoked on the old
            // value. If no such method is found, the values count as equal and the property is not
            // updated.
            bool isEqualValue = true;

            if (oldValue == null && newValue == null)
            {
                isEqualValue = true;
            }
            else if (oldValue == null && newValue != null)
            {
                isEqualValue = false;
            }
            else if (oldValue != null && newValue == null)
            {
                isEqualValue = false;
            }
            else
            {
                MethodInfo compareMethod = type.GetMethod("Equals", new Type[] { type });
                if (compareMethod != null)
                {
                    // Example: for an int property, Equals(int) is found, and comparing 3 with 5
                    // gives false, so the property is listed as changed.
                    isEqualValue = (bool)compareMethod.Invoke(oldValue, new object[] { newValue });
                }
            }

            return isEqualValue;
        }

        /// <summary>
        /// 有効な組込み検査機能を取得
        /// </summary>
        internal virtual IList<CombCheckFunctions> GetAllChildrenValidFunctions()
        {
            // Derived classes override this to report functions enabled below them. The base
            // returns a new empty list on each call.
            return new List<CombCheckFunctions>();
        }

        /// <summary>
        /// 組み合わせ検査の対象となる有効な機能をすべて取得
        /// </summary>
        internal virtual IList<CombCheckFunctions> GetAllValidFunctions()
        {
            // By default the functions considered for a combination check are only those reported
            // by the children.
            return GetAllChildrenValidFunctions();
        }

        /// <summary>
        /// 親の有効な組込み検査機能を取得
        /// </summary>
        internal virtual IList<CombCheckFunctions> GetChildValidFunctions()
        {
            // 自身の設定
            IList<CombCheckFunctions> ret = GetValidSettingFunction();

            // 自分のモデルで有効な機能を取得
            IList<CombCheckFunctions> retMyFunc = GetMyValidFunction();
            // The result starts with the functions of this node's own settings, deduplicated among
            // the settings, followed by this node's own functions. Only the settings step removes
            // duplicates, so a function can appear more than once in the final list.
            foreach (var func in retMyFunc)
            {
                ret.Add(func);
            }

            // 親の有効な機能を取得
            if (Parent != null)
            {
                // The parent's call repeats the same steps, so the list grows with each ancestor's
                // functions in turn up to the root.
                IList<CombCheckFunctions> retChildFunc = Parent.GetChildValidFunctions();
                foreach (var func in retChildFunc)
                {
                    ret.Add(func);
                }
            }

            return ret;
        }

        /// <summary>
        /// 自モデルの設定で、調整パラメータ設定機能を有効にしているマーキングデータを取得
        /// </summary>
        internal virtual IList<CombCheckFunctions> GetMyValidFunction()
        {
            // The base node enables nothing of its own.
            return new List<CombCheckFunctions>();
        }

        /// <summary>
        /// データの整合性チェックを実施
        /// </summary>
        /// <param name="changedObject">処理対象の要素</param>
        /// <param name="propertyName">プロパティ名</param>
        protected virtual void DoValidateInstance(object changedObject, string propertyName)
        {
            // nop.
        }
        #region プロパティ値のバリデート

        /// <summary>
        /// プロパティ値が変更されたことを通知します
        /// </summary>
        /// <param name="propertyName">変更されたプロパティ名</param>
        protected void RaisePropertyChanged(string propertyName)
        {
            // These overloads wrap either the name alone or the name with old and new values in
            // PropertyChangedExtendedEventArgs, and both take the same notification path.
            RaisePropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// プロパティ値が変更されたことを通知します
        /// </summary>
        /// <typeparam name="T">プロパティが持つ型</typeparam>
        /// <param name="propertyName">変更されたプロパティ名</param>
        /// <param name="oldValue">変更前の値</param>
        /// <param name="newValue">変更後の値</param>
        protected void RaisePropertyChanged<T>(string propertyName, T oldValue, T newValue)
        {
            RaisePropertyChanged(this, new PropertyChangedExtendedEventArgs<T>(propertyName, oldValue, newValue));
        }

        /// <summary>
        /// プロパティ値が変更されたことをUI層等に通知を行います
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        protected void RaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // The non-virtual Raise method forwards to the virtual Internal one, which derived
            // classes can override. The other Raise methods below follow the same pattern.
            InternalRaisePropertyChanged(sender, e);
        }

        /// <summary>
        /// プロパティ値が変更されたことをUI層等に通知を行います
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">イベント引数</param>
        protected virtual void InternalRaisePropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // Validation runs only when someone subscribes to PropertyChanged. With no subscriber,
            // neither property nor instance validation happens here.
            if (this.PropertyChanged != null)
            {
                // Property validation is limited to this node's own properties. Events forwarded
                // from children carry the child as sender and trigger only instance validation.
                if (sender == this)
                {
                    // 自分自身のプロパティが変更された場合にのみ、プロパティのチェックを行う
                    DoValidateProperty(e.PropertyName);
                }

                DoValidateInstance(sender, e.PropertyName);

                // ignoreRaisePropertyChanged silences the event itself but not the validation
                // above it.
                if (!this.ignoreRaisePropertyChanged)
                {
                    this.PropertyChanged(sender, e);
                }
            }
        }

        /// <summary>
        /// 指定プロパティに関する WPF Bindig のバリデーションエラーが通知されます
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        public void ValidateProperty(string propertyName)
        {
            // Runs both validations directly, whether or not anyone listens to PropertyChanged.
            DoValidateProperty(propertyName);
            DoValidateInstance(this, propertyName);
        }

        /// <summary>
        /// 指定プロパティに関するインスタンスのバリデーションエラーメッセージが通知されます
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        public void ValidateInstance(string propertyName)
        {
            DoValidateInstance(this, propertyName);
        }

        /// <summary>
        /// コレクション要素の変更を通知を行う
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">変更元</param>
        protected void RaiseCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            InternalRaiseCollectionChanged(sender, e);
        }

        /// <summary>
        /// コレクション要素の変更を通知を行う
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="e">変更元</param>
        protected virtual void InternalRaiseCollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // A collection change triggers instance validation with no property name, and again
            // only when there is a subscriber.
            if (this.CollectionChanged != null)
            {
                DoValidateInstance(sender, null);
                this.CollectionChanged(sender, e);
            }
        }

        /// <summary>
        /// 一括変更前の処理を行う
        /// </summary>
        /// <param name="changedItems">プロパティ名, 変更前の値, 変更後の値</param>
        protected virtual void OnBeforeUpdateProperties(IEnumerable<Tuple<string, object, object>> changedItems)
        {
            // 派生クラスで必要あれば処理を実装
        }

        /// <summary>
        /// 一括変更後の処理を行う
        /// </summary>
        /// <param name="changedItems">プロパティ名, 変更前の値, 変更後の値</param>
        protected virtual void OnEndUpdateProperties(IEnumerable<Tuple<string, object, object>> changedItems)
        {
            // 派生クラスで必要あれば処理を実装
        }

        /// <summary>
        /// 一括更新の終了を通知する
        /// </summary>
        /// <param name="sender">送信元</param>
        protected void RaiseEndPropertiesChanged(object sender)
        {
            // Update raises this after a batch of property changes, and the child collections
            // forward it up the tree.
            InternalRaiseEndPropertiesChanged(sender);
        }

        /// <summary>
        /// 一括更新の終了を通知する
        /// </summary>
        /// <param name="sender">送信元</param>
        protected virtual void InternalRaiseEndPropertiesChanged(object sender)
        {
            this.EndPropertiesChanged?.Invoke(sender, EventArgs.Empty);
        }
        #endregion プロパティ値のバリデート

        #region IDataErrorInfo メンバ、エラー取得

        /// <summary>
        /// システム固有のエラーの有無の変更を通知する
        /// </summary>
        /// <param name="sender">送信元</param>
        protected void RaiseHasErrorChanged(object sender)
        {
            // The error-management methods below raise HasErrorChanged and the other error events.
            // The child collections forward them to the owner unless the sender is a clone.
            InternalRaiseHasErrorChanged(sender);
        }

        /// <summary>
        /// システム固有のエラーの有無の更新の終了を通知する
        /// </summary>
        /// <param name="sender">送信元</param>
        protected virtual void InternalRaiseHasErrorChanged(object sender)
        {
            this.HasErrorChanged?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// データの整合性エラーの有無の更新を通知する
        /// </summary>
        /// <param name="sender">送信元</param>
        protected void RaiseInstanceErrorChanged(object sender)
        {
            InternalRaiseInstanceErrorChanged(sender);
        }

        /// <summary>
        /// データの整合性エラーの有無の更新の終了を通知する
        /// </summary>
        /// <param name="sender">送信元</param>
        protected virtual void InternalRaiseInstanceErrorChanged(object sender)
        {
            this.InstanceErrorChanged?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// データの整合性警告の有無の更新を通知する
        /// </summary>
        /// <param name="sender">送信元</param>
        protected void RaiseInstanceWarningChanged(object sender)
        {
            InternalRaiseInstanceWarningChanged(sender);
        }

        /// <summary>
        /// データの整合性警告の有無の更新の終了を通知する
        /// </summary>
        /// <param name="sender">送信元</param>
        protected virtual void InternalRaiseInstanceWarningChanged(object sender)
        {
            this.InstanceWarningChanged?.Invoke(sender, EventArgs.Empty);
        }

        /// <summary>
        /// プロパティエラーの更新を通知する
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="propertyName">プロパティ名</param>
        protected void RaisePropertyErrorsChanged(object sender, string propertyName)
        {
            InternalRaisePropertyErrorsChanged(sender, propertyName);
        }

        /// <summary>
        /// プロパティエラーの更新の終了を通知する
        /// </summary>
        /// <param name="sender">送信元</param>
        /// <param name="propertyName">プロパティ名</param>
        protected virtual void InternalRaisePropertyErrorsChanged(object sender, string propertyName)
        {
            this.PropertyErrorsChanged?.Invoke(sender, new PropertyChangedEventArgs(propertyName));
        }

        /// <summary>
        /// 設定の組み込み検査機能が有効のものを取得
        /// </summary>
        protected IList<CombCheckFunctions> GetValidSettingFunction()
        {
            // Adds each function once even if several settings enable it. Returns an empty list
            // when Settings is null or empty.
            IList<CombCheckFunctions> ret = new List<CombCheckFunctions>();
            if (this.Settings != null)
            {
                foreach (var setting in this.Settings)
                {
                    IList<CombCheckFunctions> retFunc = setting.GetMyValidFunction();
                    foreach (var func in retFunc)
                    {
                        // 機能が存在しない場合のみ機能を追加していく
                        if (!ret.Contains(func))
                        {
                            ret.Add(func);
                        }
                    }
                }
            }
            return ret;
        }
        #endregion エラー取得

        #region IDataErrorInfo メンバ、プロパティバリデーション

        /// <summary>
        /// プロパティエラーチェックを行う
        /// </summary>
        /// <param name="columnName">プロパティ名</param>
        private void DoValidateProperty(string columnName)
        {
            // If no descriptor is found for the name, the stored error for that property is left
            // as it is.
            var descriptor = PropertyNameHelper.GetPropertyDescriptor(this, columnName);
            if (descriptor != null)
            {
                DoValidateProperty(descriptor);
            }
        }

        /// <summary>
        /// プロパティバリデーションを行う
        /// </summary>
        /// <param name="descriptor">プロパティディスクリプター</param>
        private void DoValidateProperty(PropertyDescriptor descriptor)
        {
            // A null value counts as valid and clears any error for the property.
            var value = descriptor.GetValue(this);

            // 値が存在しない場合は、正常
            if (value == null)
            {
                SetPropertyError(descriptor.Name, string.Empty);
                return;
            }

            // バリデーションを行う
            descriptor.ValidateValue(value, this
                                            , () =>
                                            {
                                                // The success callback clears the error with an
                                                // empty message. The failure callback stores the
                                                // attribute's message, formatted with the property's
                                                // display name.
                                                SetPropertyError(descriptor.Name, string.Empty);
                                            }
                                            , (attr) =>
                                            {
                                                // 属性に定義されている属性を取得する
                                                string result = attr.FormatErrorMessage(descriptor.DisplayName);

                                                // エラーメッセージ登録
                                                SetPropertyError(descriptor.Name, result);
                                            });
        }
        #endregion プロパティバリデーション

        #region エラー管理

        /// <summary>
        /// エラーコンテナを取得する（未生成の場合は生成する）
        /// </summary>
        private MarkingDataErrorContainer ResolveErrorContainer()
        {
            // The container is not serialized, and field initializers do not run during binary
            // deserialization, so it can be null afterwards. It is also null on a clone whose
            // original had none. It is therefore created on first use.
            if (_errors == null)
            {
                _errors = new MarkingDataErrorContainer();
            }
            return _errors;
        }

        /// <summary>
        /// エラーを保持しているかどうかを取得します
        /// </summary>
        [Browsable(false)]
        public virtual bool HasError
        {
            get
            {
                // Reflects only this node's own container; errors held by children are not
                // included.
                MarkingDataErrorContainer container = ResolveErrorContainer();
                return container.HasError();
            }
        }

        /// <summary>
        /// 子要素、設定、自身の順で最初に見つかったエラーを取得します
        /// </summary>
        [Browsable(false)]
        public virtual string FirstError
        {
            get
            {
                // Searches depth first: each child item's FirstError, which itself checks that
                // child's children, comes before the settings, and the settings come before this
                // node's own errors. If a child item and this node both have errors, the child's
                // message is returned.
                foreach (ItemBase item in Items)
                {
                    string itemError = item.FirstError;
                    if (!string.IsNullOrEmpty(itemError))
                    {
                        return itemError;
                    }
                }

                foreach (SettingBase setting in Settings)
                {
                    string settingError = setting.FirstError;
                    if (!string.IsNullOrEmpty(settingError))
                    {
                        return settingError;
                    }
                }

                MarkingDataErrorContainer container = ResolveErrorContainer();
                return container.GetFirstError();
            }
        }

        /// <summary>
        /// 指定したプロパティのエラーメッセージを取得します
        /// </summary>
        /// <param name="columnName">プロパティ名</param>
        [Browsable(false)]
        public string this[string columnName]
        {
            get
            {
                string errorMessage;
                // The message is returned regardless of what TryGetPropertyError reports.
                TryGetPropertyError(columnName, out errorMessage);
                return errorMessage;
            }
        }

        /// <summary>
        /// データの整合性エラーのメッセージを改行区切りで取得します
        /// </summary>
        [Browsable(false)]
        public string Error
        {
            get
            {
                MarkingDataErrorContainer container = ResolveErrorContainer();
                // A null list from the container yields an empty string; several messages are
                // joined with Environment.NewLine.
                IEnumerable<string> messages = container.GetInstanceErrorMessages() ?? new string[0];
                return string.Join(Environment.NewLine, messages);
            }
        }

        /// <summary>
        /// エラーをクリアします
        /// </summary>
        /// <param name="withChildren">子要素・設定のエラーもクリアするかどうか</param>
        /// <param name="isCaller">変更の通知を行うかどうか</param>
        public void ClearError(bool withChildren = true, bool isCaller = true)
        {
            // By default clears the whole subtree and raises the notifications from this node.
            ClearErrorCore(withChildren, isCaller);
        }

        /// <summary>
        /// エラーをクリアします
        /// </summary>
        /// <param name="withChildren">子要素・設定のエラーもクリアするかどうか</param>
        /// <param name="isCaller">変更の通知を行うかどうか</param>
        /// <returns>プロパティエラー, 整合性エラー, エラー有無, 整合性警告 のそれぞれが変更されたかどうか</returns>
        private Tuple<bool, bool, bool, bool> ClearErrorCore(bool withChildren, bool isCaller)
        {
            MarkingDataErrorContainer container = ResolveErrorContainer();
            // HasError is sampled before clearing so that a change can be detected afterwards.
            bool hadError = HasError;
            bool propertyErrorsChanged = container.ClearPropertyErrors();
            bool instanceErrorsChanged = container.ClearInstanceErrors();
            bool instanceWarningsChanged = container.ClearInstanceWarnings();
            bool hasErrorChanged = false;

            if (withChildren)
            {
                // Children are cleared recursively with isCaller false, so they raise nothing
                // themselves. Their change flags are ORed into this node's, and this node raises
                // each kind of notification at most once for the whole subtree.
                IEnumerable<MarkingDataBase> children = Items.Cast<MarkingDataBase>().Concat(Settings);
                foreach (MarkingDataBase child in children)
                {
                    Tuple<bool, bool, bool, bool> childResult = child.ClearErrorCore(true, false);
                    propertyErrorsChanged |= childResult.Item1;
                    instanceErrorsChanged |= childResult.Item2;
                    // Tuple order matters here: Item3 is the HasError change and Item4 is the
                    // warning change.
                    hasErrorChanged |= childResult.Item3;
                    instanceWarningsChanged |= childResult.Item4;
                }
            }

            // A change is also reported when this node's own HasError flipped. For example, a
            // child with only an instance error returns true for both instance errors and
            // HasError, so the top node raises InstanceErrorChanged and HasErrorChanged once, with
            // itself as sender.
            if (!hasErrorChanged && hadError != HasError)
            {
                hasErrorChanged = true;
            }

            if (isCaller)
            {
                // Notifications go out in a fixed order: property errors, warnings, instance
                // errors, then HasError.
                if (propertyErrorsChanged)
                {
                    // An empty property name is passed because properties across the whole subtree
                    // may have been cleared.
                    RaisePropertyErrorsChanged(this, string.Empty);
                }
                if (instanceWarningsChanged)
                {
                    RaiseInstanceWarningChanged(this);
                }
                if (instanceErrorsChanged)
                {
                    RaiseInstanceErrorChanged(this);
                }
                if (hasErrorChanged)
                {
                    RaiseHasErrorChanged(this);
                }
            }

            return Tuple.Create(propertyErrorsChanged, instanceErrorsChanged, hasErrorChanged, instanceWarningsChanged);
        }

        /// <summary>
        /// プロパティエラーの取得を試みます
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        /// <returns>エラーが存在する場合は true</returns>
        public bool TryGetPropertyError(string propertyName, out string errorMessage)
        {
            MarkingDataErrorContainer container = ResolveErrorContainer();
            return container.TryGetPropertyError(propertyName, out errorMessage);
        }

        /// <summary>
        /// プロパティエラーのメッセージの一覧を取得します
        /// </summary>
        public IEnumerable<string> GetPropertyErrorMessages()
        {
            MarkingDataErrorContainer container = ResolveErrorContainer();
            // ToArray takes a snapshot, so the caller's sequence does not change with later error
            // updates.
            return container.GetPropertyErrorMessages().ToArray();
        }

        /// <summary>
        /// プロパティエラーを設定します
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        /// <param name="errorMessage">エラーメッセージ（空の場合はエラーなし）</param>
        protected void SetPropertyError(string propertyName, string errorMessage)
        {
            // HasError is sampled before the change and compared after it, so HasErrorChanged
            // fires only when the overall state flips. PropertyErrorsChanged fires only when the
            // container reports that the entry actually changed.
            bool hadError = HasError;
            MarkingDataErrorContainer container = ResolveErrorContainer();
            if (container.SetPropertyError(propertyName, errorMessage))
            {
                RaisePropertyErrorsChanged(this, propertyName);
            }
            if (hadError != HasError)
            {
                RaiseHasErrorChanged(this);
            }
        }

        /// <summary>
        /// 指定プロパティのエラーを無効にします
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected void DisablePropertyError(string propertyName)
        {
            MarkingDataErrorContainer container = ResolveErrorContainer();
            // Returns early if the property is already disabled, so repeated calls raise nothing.
            if (container.HasDisabledProperty(propertyName))
            {
                return;
            }

            // The notifications follow the same before-and-after pattern as SetPropertyError.
            bool hadError = HasError;
            bool changed;
            container.AddDisabledProperty(propertyName, out changed);
            if (changed)
            {
                RaisePropertyErrorsChanged(this, propertyName);
            }
            if (hadError != HasError)
            {
                RaiseHasErrorChanged(this);
            }
        }

        /// <summary>
        /// 指定プロパティのエラーを有効にします
        /// </summary>
        /// <param name="propertyName">プロパティ名</param>
        protected void EnablePropertyError(string propertyName)
        {
            MarkingDataErrorContainer container = ResolveErrorContainer();
            // Mirrors DisablePropertyError: nothing happens unless the property is currently
            // disabled.
            if (!container.HasDisabledProperty(propertyName))
            {
                return;
            }

            bool hadError = HasError;
            bool changed;
            container.RemoveDisabledProperty(propertyName, out changed);
            if (changed)
            {
                RaisePropertyErrorsChanged(this, propertyName);
            }
            if (hadError != HasError)
            {
                RaiseHasErrorChanged(this);
            }
        }

        /// <summary>
        /// 指定したデータの整合性エラーが存在するかどうか
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        internal bool HasInstanceError(string errorCode)
        {
            MarkingDataErrorContainer container = ResolveErrorContainer();
            return container.HasInstanceError(errorCode);
        }

        /// <summary>
        /// データの整合性エラーを設定します
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <param name="errorMessage">エラーメッセージ</param>
        internal void SetInstanceError(string errorCode, string errorMessage)
        {
            bool hadError = HasError;
            MarkingDataErrorContainer container = ResolveErrorContainer();
            // Raises InstanceErrorChanged only when the container reports a change, and
            // HasErrorChanged only when the overall error state flips.
            if (container.SetInstanceError(errorCode, errorMessage))
            {
                RaiseInstanceErrorChanged(this);
            }
            if (hadError != HasError)
            {
                RaiseHasErrorChanged(this);
            }
        }

        /// <summary>
        /// データの整合性警告の取得を試みます
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <param name="errorMessage">警告メッセージ</param>
        /// <returns>警告が存在する場合は true</returns>
        public bool TryGetInstanceWarning(string errorCode, out string errorMessage)
        {
            MarkingDataErrorContainer container = ResolveErrorContainer();
            return container.TryGetInstanceWarning(errorCode, out errorMessage);
        }

        /// <summary>
        /// データの整合性警告を設定します
        /// </summary>
        /// <param name="errorCode">エラーコード</param>
        /// <param name="errorMessage">警告メッセージ</param>
        internal void SetInstanceWarning(string errorCode, string errorMessage)
        {
            MarkingDataErrorContainer container = ResolveErrorContainer();
            // Only InstanceWarningChanged can be raised here; HasError is not sampled.
            if (container.SetInstanceWarning(errorCode, errorMessage))
            {
                RaiseInstanceWarningChanged(this);
            }
        }
        #endregion エラー管理

        /// <summary>
        /// 自身から親方向へたどり、指定した型の要素を取得します
        /// </summary>
        /// <typeparam name="T">取得する要素の型</typeparam>
        /// <param name="item">探索を開始する要素</param>
        /// <returns>見つかった要素、見つからない場合は null</returns>
        internal static T FindParent<T>(MarkingDataBase item) where T : MarkingDataBase
        {
            // Recursion ends above the root, whose Parent is null, and returns null when no node
            // of type T is found on the way up.
            if (item == null)
            {
                return null;
            }

            // The starting node itself is tested first, so FindParent<ItemBase> called with an
            // ItemBase returns that same item.
            T found = item as T;
            if (found != null)
            {
                return found;
            }

            return FindParent<T>(item.Parent);
        }
    }
}
