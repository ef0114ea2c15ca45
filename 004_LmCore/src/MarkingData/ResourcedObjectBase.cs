using System;
using System.ComponentModel;
using System.IO;
using LmCore.Utility;

namespace LmCore.MarkingData
{
	/// <summary>リソースを使用する編集対象オブジェクト基底クラスを表すクラスです。</summary>
	/// <remarks>
	/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
	/// </remarks>
	[Serializable]
	public class ResourcedObjectBase : MarkingObjectBase
	{
		/// <summary>フォントリソースキー</summary>
		private string fontResourceKey;

		/// <summary>
		/// テンポラリで使用するため。
		/// </summary>
		[NonSerialized]
		[Obsolete("使うな", true)]
		private readonly ResourceFile tmpDataResource;

		/// <summary>
		/// テンポラリで使用するため。
		/// </summary>
		[NonSerialized]
		[Obsolete("使うな", true)]
		private readonly ResourceFile tmpFontResource;

		/// <summary>
		/// ResourcedObjectBaseクラスを指定して初期化します。
		/// </summary>
		/// <param name="type">オブジェクトタイプ</param>
		/// <param name="key">データのリソースキー</param>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		protected ResourcedObjectBase(MarkingObjectType type, string key)
			: base(Path.GetFileNameWithoutExtension(key), type)
		{
			// DataFileInfo must exist before SetDataResourceKey writes its Filename. The base name
			// is the key's file name without extension, so "logo.dat" gives "logo".
			this.DataFileInfo = new LocalFileInfo(key);

			// Relation handling is skipped here and done once by the SetRootFileData call below.
			// That call returns at once while there is no RootFile parent.
			this.SetDataResourceKey(key, false);
			this.SetRootFileData();
		}

		#region リソースタイプ列挙型
		/// <summary>リソースの種類を現す列挙型です。</summary>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		public enum ResourceType
		{
			/// <summary>データリソースです。</summary>
			Data,

			/// <summary>フォントリソースです。</summary>
			Font
		}
		#endregion

		#region プロパティ
		/// <summary>
		/// データのリソースキーを取得または設定します。
		/// </summary>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[Browsable(false)]
		public virtual string DataResourceKey
		{
			get
			{
				// Reads the file info. After a resource is resolved, this returns the resource's
				// file name rather than the last key assigned.
				return this.DataFileInfo.Filename;
			}

			set
			{
				// A public assignment always resolves the resources again.
				this.SetDataResourceKey(value, true);
			}
		}

		/// <summary>
		/// データのリソースキーを設定します。
		/// </summary>
		/// <param name="key">データのリソースキー</param>
		/// <param name="doRelation">対象ファイルとの関係を処理するかどうか</param>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		public void SetDataResourceKey(string key, bool doRelation = true)
		{
			this.DataFileInfo.Filename = key;
			if (doRelation)
			{
				this.SetRootFileData();
			}

			this.RaisePropertyChanged("DataResourceKey");
		}

		/// <summary>
		/// フォントのリソースキーを取得または設定します。
		/// </summary>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[Browsable(false)]
		public virtual string FontResourceKey
		{
			get
			{
				return this.fontResourceKey;
			}

			private set
			{
				this.fontResourceKey = value;
				// Setting the font key resolves both the data and the font resources again, not
				// just the font.
				this.SetRootFileData();
			}
		}

		/// <summary>
		/// フォント種類を取得・設定します
		/// </summary>
		/// <value>フォント種類</value>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		[
		TypeConverter(typeof(FontNameConverter)),
		PropertyOrder((int)DisplayOrder.Font),
		]
		public virtual int Font
		{
			get
			{
				// FontResourceKey holds the key form, and FontSlot converts between key and slot
				// number in both directions.
				return FontSlot.ConvertToSlotNumber(this.FontResourceKey);
			}

			set
			{
				this.FontResourceKey = FontSlot.ConvertToSlotKey(value);
				this.RaisePropertyChanged("Font");
			}
		}

		/// <summary>
		/// データファイル情報を取得します。
		/// </summary>
		/// <value> データファイル情報。 </value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[Browsable(false)]
		public LocalFileInfo DataFileInfo
		{
			get;
			protected set;
		}

		/// <summary>
		/// フォントファイル情報を取得します。
		/// </summary>
		/// <value> フォントファイル情報。 </value>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		[Browsable(false)]
		public LocalFileInfo FontFileInfo
		{
			get;
			protected set;
		}
		#endregion

		#region メソッド
		/// <summary>
		/// インスタンスのクローンを作成します。
		/// </summary>
		/// <returns>作成されたインスタンス</returns>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		public override object Clone()
		{
			// Replaces the file info references taken from base.Clone with new LocalFileInfo
			// objects built from this instance's. The clone and the original therefore never hold
			// the same instance.
			ResourcedObjectBase newObj = (ResourcedObjectBase)base.Clone();

			if (newObj.DataFileInfo != null)
			{
				newObj.DataFileInfo = new LocalFileInfo(this.DataFileInfo);
			}

			if (newObj.FontFileInfo != null)
			{
				newObj.FontFileInfo = new LocalFileInfo(this.FontFileInfo);
			}

			return newObj;
		}

		/// <summary>
		/// 設定時に対象ファイルとの関係を処理します。
		/// </summary>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		internal override void SetRootFileData()
		{
			if (this.GetParent<RootFile>() == null)
			{
				// 親が無い場合(スコープ作成時)はリソースからデータ取得しない。
				return;
			}

			// Data is resolved before font.
			this.UpdateResource(ResourceType.Data);
			this.UpdateResource(ResourceType.Font);
		}

		/// <summary>
		/// リソースを更新します。
		/// </summary>
		/// <param name="type">リソースタイプ</param>
		/// <param name="resource">リソースファイル</param>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		protected virtual void UpdateResource(ResourceType type, ResourceFile resource)
		{
			// A null resource leaves everything unchanged.
			if (resource != null)
			{
				if (resource.Parent != null)
				{
					// An object not yet under a RootFile reaches the resource's parent through
					// TempRoot.
					if (this.GetParent<RootFile>() == null)
					{
						this.TempRoot = resource.Parent;
					}
				}

				// 対象ファイルが設定されているなら、それを更新する
				LocalFileInfo resourceInfo = type == ResourceType.Data ? this.DataFileInfo : this.FontFileInfo;
				// When the matching file info is null, nothing is copied.
				if (resourceInfo != null)
				{
					resourceInfo.Filename = resource.Filename;
					resourceInfo.FileSize = resource.FileSize;
					resourceInfo.FileType = resource.FileType;
					// The file number comes from resource.FileInfo; the other fields come from the
					// resource itself.
					resourceInfo.Fileno = resource.FileInfo.Fileno;
					resourceInfo.DateModified = resource.DateModified;
				}
			}
		}

		/// <summary>
		/// リソースを更新します。
		/// </summary>
		/// <param name="type">リソースの種類</param>
		/// <remarks>
		/// <para review="yyyy/MM/dd &lt;name&gt;"> レビュー対象。</para>
		/// </remarks>
		private void UpdateResource(ResourceType type)
		{
			string key = type == ResourceType.Font ? this.FontResourceKey : this.DataResourceKey;
			// A null or empty key skips the lookup. A key the root cannot resolve leaves the file
			// info unchanged.
			if (!string.IsNullOrEmpty(key))
			{
				// Requires a RootFile parent, which SetRootFileData checks before calling here.
				RootFile root = this.GetParent<RootFile>();
				ResourceFile resource = root.GetResource(key);
				if (resource != null)
				{
					this.UpdateResource(type, resource);
				}
			}
		}
		#endregion

		#region DisplayOrder列挙体
		/// <summary>
		/// 表示順を表す列挙体
		/// </summary>
		/// <remarks>
		/// <para review="yyyy/MM/dd 作成者名">レビュー対象。</para>
		/// </remarks>
		private enum DisplayOrder
		{
			/// <summary>
			/// Font = 1 sets its position in the grid.
			/// </summary>
			Font = 1
		}
		#endregion
	}
}
