/*
 * Stands in for ISettingsService with fixed answers: most setters discard their value, getters
 * return false, null or an empty string, and AddUsingModel, Save and Upgrade do nothing.
 */
using System;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Configuration.Provider;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using System.Security.Permissions;
using System.Xml.Serialization;

namespace LmData.Properties {
	/// <summary>
	/// ダミー設定情報
	/// iOS 版の LmApp ではアプリケーション設定情報（聖部）は未実装。
	/// 本クラスが登場している LmData.Xml.InitializeDatabaseProcess クラスでは、
	/// 設定情報は使われていないので何もしないクラスにしています。
	/// [VI-685] LmApp設定情報実装
	/// </summary>
	public sealed class DummySettings : ISettingsService, INotifyPropertyChanged {
		public event PropertyChangedEventHandler PropertyChanged;

		public Boolean IsUpgraded {
			get { return false; }
			set { }
		}

		/// <summary>
		/// Unlike the other properties, this auto-property keeps whatever is assigned to it.
		/// </summary>
		public LmCore.Utility.VisualEffectsSettings VisualEffectsSettings { get; set; }


		// 使用モデルコレクション名称はここでは使用しない
		public StringCollection UsingModels {
			// Yields null, not an empty collection, so enumerating it directly would throw.
			get { return null; }
			set { }
		}

		public void AddUsingModel(String modelName) {
		}

		public Boolean HasUsingModel(String modelName) {
			// Answers true for any name, null or empty included.
			return true;
		}

		public void Save() {
		}

		public void Upgrade() {
		}

		public String LastSelectedFormerBackupDirPath {
			get { return String.Empty; }
			set { }
		}
		public String LastSelectedDirectoryPath {
			get { return String.Empty; }
			set { }
		}
		public CultureInfo CurrentCultureInfo {
			// Null here, so code reading this must fall back to its own culture.
			get { return null; }
			set { }
		}
	}
}
