/*
 * Converts access-authority settings both ways between the legacy AccessAuthorities model and an
 * AuthFile built from AuthUsers and AuthSettings. Convert(AccessAuthorities) splits the legacy
 * object into the admin password, per-property privileges, operation privileges and two kinds of
 * index ranges, sends each part through a matching private Convert overload, then normalizes the
 * parts and wraps them in an AuthFile. Convert(AuthFile) runs the mirror-image overloads and
 * appends their results to the lists of a new AccessAuthorities. Property names that differ
 * between the two models are mapped by ReplacePropertyName on the way in, and by
 * ReplaceRenamedProperties and AddRemovedProperties on the way out. Both directions look up
 * definitions in the AuthEditableSettingDefinitionTable singleton, and the reverse direction
 * caches reflected property descriptors per type in a static dictionary.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Session;
using LmCore.Utility;

namespace LmCore.Utility
{
	// AuthFileイメージのLegacy共通アクセス権限設定への変換を提供します。
	public class AuthFileConverter
	{
		#region Singleton
		// 唯一のインスタンスを取得します。
		public static AuthFileConverter GetInstance()
		{
			// The instance is created on the first call and the same object is returned
			// afterwards; the private constructor keeps other code from creating more.
			return instance ?? (instance = new AuthFileConverter());
		}

		// 唯一のインスタンスです。
		private static AuthFileConverter instance;
		#endregion

		// 型ごとの設定対象プロパティのキャッシュです。
		private static Dictionary<Type, IEnumerable<System.ComponentModel.PropertyDescriptor>> _cachedTargetMarkingDataProperties;

		private AuthFileConverter()
		{
		}

		// 指定するLegacy共通アクセス権限設定に基づいてAuthFileイメージを生成します。
		internal LmCore.MarkingData.AuthFile Convert(AccessAuthorities legacyAuth)
		{
			// A null input returns null rather than throwing; each nullable collection below is
			// swapped for an empty sequence instead, so a legacy object with missing lists still
			// yields a complete AuthFile.
			if (legacyAuth == null)
			{
				// 入力不正
				return null;
			}

			// Only the first privilege whose type is Admin is used and other user types are
			// ignored; if none exists, null is passed on and the default users stay unchanged.
			AccessAuthorities.UserPrivilege adminUserPrivilege = legacyAuth.UserPrivileges?.FirstOrDefault(p => p.Type == AccessAuthorities.LimitedUserType.Admin);

			// This overload always returns a user set, never null, even when no admin privilege
			// was found.
			LmCore.MarkingData.AuthUsers users = Convert(adminUserPrivilege);
			IEnumerable<AccessAuthorities.MarkingDataPropertySet> legacyPropSet = legacyAuth.MarkingDataPropertyPrivileges ?? Enumerable.Empty<AccessAuthorities.MarkingDataPropertySet>();
			IEnumerable<LmCore.MarkingData.EditableSetting> settings = Convert(legacyPropSet);

			IEnumerable<AccessAuthorities.OperationPrivilege> legacyOperations = legacyAuth.OperationPrivileges ?? Enumerable.Empty<AccessAuthorities.OperationPrivilege>();
			IEnumerable<LmCore.MarkingData.ExecutableOperation> operations = Convert(legacyOperations);

			IEnumerable<AccessAuthorities.MarkingDataPrivilegedRange> legacyRanges = legacyAuth.MarkingDataPrivilegedRanges ?? Enumerable.Empty<AccessAuthorities.MarkingDataPrivilegedRange>();
			// OfType keeps only elements of the range type, so null entries in the legacy list are
			// skipped as well.
			IEnumerable<AccessAuthorities.LookupListIndexRange> legacyListRanges = legacyAuth.LookupListIndexRanges?.OfType<AccessAuthorities.LookupListIndexRange>() ?? Enumerable.Empty<AccessAuthorities.LookupListIndexRange>();
			IEnumerable<LmCore.MarkingData.EditableRange> dataRanges = Convert(legacyRanges);
			IEnumerable<LmCore.MarkingData.EditableRange> listRanges = Convert(legacyListRanges);
			// Data ranges come first, followed by lookup-list ranges; both inputs are already
			// built lists, so the lazy Concat reads no changing state.
			IEnumerable<LmCore.MarkingData.EditableRange> ranges = dataRanges.Concat(listRanges);

			AuthSettings authSettings = new AuthSettings(settings, operations, ranges);

			// Both parts are normalized before being handed to the AuthFile; what Normalize
			// changes is defined in those classes.
			users.Normalize();
			authSettings.Normalize();

			// Every AuthFile produced here carries LmFileSpec.FirstAuthSettingsFileNo as its file
			// number.
			LmCore.MarkingData.AuthFile authFile = new AuthFile(users, authSettings, LmFileSpec.FirstAuthSettingsFileNo);
			return authFile;
		}

		// LegacyのUserPrivilegeからAuthUsersを生成します。
		private LmCore.MarkingData.AuthUsers Convert(AccessAuthorities.UserPrivilege legacyUser)
		{
			// Starts from the default users; the only legacy data carried over is the password of
			// a non-default admin privilege.
			LmCore.MarkingData.AuthUsers users = LmCore.MarkingData.AuthUsers.CreateDefaultUsers();
			if (legacyUser != null
				&& false == legacyUser.IsDefault())
			{
				// パスワードの設定がある場合
				users.SetLegacyUserPassword(legacyUser.Password);
			}
			return users;
		}

		// LegacyのMarkingDataPropertySetからEditableSettingを生成します。
		private IEnumerable<LmCore.MarkingData.EditableSetting> Convert(IEnumerable<AccessAuthorities.MarkingDataPropertySet> legacySet)
		{
			// Throws on null; the caller already turns a missing list into an empty sequence
			// before calling.
			ThrowIf.Null(legacySet, nameof(legacySet));

			AuthEditableSettingDefinitionTable table = AuthEditableSettingDefinitionTable.GetInstance();
			List<LmCore.MarkingData.EditableSetting> settings = new List<LmCore.MarkingData.EditableSetting>();
			foreach (AccessAuthorities.MarkingDataPropertySet classSet in legacySet)
			{
				Type classType = classSet.DataType;
				// Definitions are looked up by the legacy data type, and a property with no
				// matching definition is silently dropped.
				IEnumerable<AuthEditableSettingDefinition> allDefinitions = table.GetDefinitions(classType);
				IEnumerable<AccessAuthorities.MarkingDataPropertyPrivilege> privSet = classSet.PropertyPrivileges ?? Enumerable.Empty<AccessAuthorities.MarkingDataPropertyPrivilege>();

				foreach (AccessAuthorities.MarkingDataPropertyPrivilege propSet in privSet)
				{
					if (false == propSet.IsDefault())
					{
						// A null key becomes an empty string so that the ordinal comparisons below
						// never receive null.
						string key = propSet.Key ?? string.Empty;
						bool checkAdded;
						// Maps legacy property names to current ones; checkAdded comes back true
						// only for names that can land on a definition another legacy entry may
						// already have produced.
						string propertyName = ReplacePropertyName(classType, key, out checkAdded);

						AuthEditableSettingDefinition def = allDefinitions.FirstOrDefault(d => StringHelper.CompareOrdinal(d.PropertyName, propertyName));

						if (def != null)
						{
							bool canWatch = propSet.CanWatch;
							// The definition flags limit what is granted: a property without
							// browsability cannot grant watch rights, whatever the legacy entry
							// said.
							if (false == def.HasBrowsability)
							{
								// 参照権限の指定がない場合
								canWatch = false;
							}

							bool canEdit = propSet.CanEdit;
							if (false == def.HasEditability)
							{
								// 編集権限の指定がない場合
								canEdit = false;
							}

							// A property where both rights end up false produces no setting at
							// all.
							if (canWatch || canEdit)
							{
								// 置き換えで重複し得る設定の場合は、既存の設定に権限を追加
								LmCore.MarkingData.EditableSetting setting = null;
								// Example: a TextObject set holding LineInterval with watch only,
								// followed by LineIntervalRadius with edit only. The radius entry
								// maps to LineInterval, finds the setting already added under the
								// same UnifiedId and ORs into it, giving one setting with both
								// watch and edit.
								if (checkAdded)
								{
									setting = settings.FirstOrDefault(s => s.UnifiedId == def.UnifiedId);
									if (setting != null)
									{
										setting.IsBrowsable |= canWatch;
										setting.IsEditable |= canEdit;
									}
								}
								if (setting == null)
								{
									// The constructor takes edit before watch, the reverse of the
									// order in which they are computed above.
									setting = new LmCore.MarkingData.EditableSetting(def.UnifiedId, canEdit, canWatch);
									settings.Add(setting);
								}
							}
						}
					}
				}
			}
			return settings;
		}

		// LegacyのOperationPrivilegeからExecutableOperationを生成します。
		private IEnumerable<LmCore.MarkingData.ExecutableOperation> Convert(IEnumerable<AccessAuthorities.OperationPrivilege> legacyOperations)
		{
			ThrowIf.Null(legacyOperations, nameof(legacyOperations));

			List<LmCore.MarkingData.ExecutableOperation> operations = new List<LmCore.MarkingData.ExecutableOperation>();

			foreach (AccessAuthorities.OperationPrivilege legacyOperation in legacyOperations)
			{
				// Legacy operation types without a mapping come back as Unknown and are left out.
				LmCore.MarkingData.ExecutableOperationId id = Convert(legacyOperation.Type);
				if (id != ExecutableOperationId.Unknown)
				{
					// The operation is added whether CanExecute is true or false.
					ExecutableOperation operation = new ExecutableOperation(id, legacyOperation.CanExecute);
					operations.Add(operation);
				}
			}

			return operations;
		}

		// LegacyのMarkingDataPrivilegedRangeからEditableRangeを生成します。
		private IEnumerable<LmCore.MarkingData.EditableRange> Convert(IEnumerable<AccessAuthorities.MarkingDataPrivilegedRange> legacyRanges)
		{
			ThrowIf.Null(legacyRanges, nameof(legacyRanges));

			List<LmCore.MarkingData.EditableRange> ranges = new List<LmCore.MarkingData.EditableRange>();

			// Fixes the seven range categories and their output order; every category produces
			// output even when the legacy list has no entry for it.
			var table = new[]
			{
				new { Type = AccessAuthorities.RangeLimitedMarkingDataType.MarkingObject, Id = LmCore.MarkingData.EditableRangeCollectionId.MarkingObject },
				new { Type = AccessAuthorities.RangeLimitedMarkingDataType.CommonFunctionCounterSetting, Id = LmCore.MarkingData.EditableRangeCollectionId.CommonCounter },
				new { Type = AccessAuthorities.RangeLimitedMarkingDataType.FunctionCounterSetting, Id = LmCore.MarkingData.EditableRangeCollectionId.Counter },
				new { Type = AccessAuthorities.RangeLimitedMarkingDataType.CommonFunctionLimitDateSetting, Id = LmCore.MarkingData.EditableRangeCollectionId.CommonLimitDate },
				new { Type = AccessAuthorities.RangeLimitedMarkingDataType.FunctionLimitDateSetting, Id = LmCore.MarkingData.EditableRangeCollectionId.LimitDate },
				new { Type = AccessAuthorities.RangeLimitedMarkingDataType.CommonFunctionLotSetting, Id = LmCore.MarkingData.EditableRangeCollectionId.CommonLot },
				new { Type = AccessAuthorities.RangeLimitedMarkingDataType.FunctionLotSetting, Id = LmCore.MarkingData.EditableRangeCollectionId.Lot },
			};

			foreach (var item in table)
			{
				AccessAuthorities.MarkingDataPrivilegedRange privRange =
					legacyRanges.FirstOrDefault(r => r.Type == item.Type);

				// The limits of the collection are the defaults; they are replaced only when a
				// legacy entry exists and is not in its default state.
				int minimum = EditableRange.GetMinimum(item.Id);
				int maximum = EditableRange.GetMaximum(item.Id);
				if (privRange != null
					&& false == privRange.IsDefault())
				{
					// 初期値でない場合
					minimum = privRange.StartPosition;
					maximum = privRange.EndPosition;
				}

				// For example, start 1 and end 50 give the text "1-50".
				string rangeText = string.Format("{0}-{1}", minimum, maximum);

				// The same text is emitted once for editing and once for browsing, so this
				// overload always returns 14 ranges, two for each of the seven categories.
				EditableRangeType[] types = new EditableRangeType[]
				{
					EditableRangeType.ForEdit,
					EditableRangeType.ForBrowse,
				};
				foreach (EditableRangeType type in types)
				{
					EditableRange range = new EditableRange(item.Id, type, rangeText);
					ranges.Add(range);
				}
			}
			return ranges;
		}

		// LegacyのLookupListIndexRangeからEditableRangeを生成します。
		private IEnumerable<LmCore.MarkingData.EditableRange> Convert(IEnumerable<AccessAuthorities.LookupListIndexRange> legacyRanges)
		{
			ThrowIf.Null(legacyRanges, nameof(legacyRanges));

			List<LmCore.MarkingData.EditableRange> ranges = new List<LmCore.MarkingData.EditableRange>();
			foreach (AccessAuthorities.LookupListIndexRange legacyRange in legacyRanges)
			{
				// Unlike the data ranges above, lookup ranges in their default state produce no
				// output at all.
				if (false == legacyRange.IsDefault())
				{
					// 初期値でない場合
					EditableRangeCollectionId id = EditableRangeCollectionId.LookupList;
					// The Common type maps to CommonLookupList; any other type falls back to
					// LookupList.
					if (AccessAuthorities.LookupListIndexRangeType.Common == legacyRange.Type) id = EditableRangeCollectionId.CommonLookupList;

					var pair = new[]{
						new{ Type = EditableRangeType.ForEdit, Text = legacyRange.RangeTextForEdit },
						new{ Type = EditableRangeType.ForBrowse, Text = legacyRange.RangeTextForView },
					};

					foreach (var item in pair)
					{
						// Null or empty texts are skipped, so one legacy lookup range can yield
						// zero, one or two editable ranges, with its text passed through unparsed.
						if (false == string.IsNullOrEmpty(item.Text))
						{
							EditableRange range = new LmCore.MarkingData.EditableRange(id, item.Type, item.Text);
							ranges.Add(range);
						}
					}
				}
			}
			return ranges;
		}

		// LegacyのプロパティからEditableSetting用のプロパティに置き換えます。
		private string ReplacePropertyName(Type classType, string propertyName, out bool checkAddedSetting)
		{
			// Stays false except for the LineInterval mappings, which are the only names that can
			// collide with an existing setting.
			checkAddedSetting = false;

			// ObjectGroup is matched by exact type, so a subclass of it does not take this branch.
			if (typeof(ObjectGroup) == classType)
			{
				if (StringHelper.CompareOrdinal("DisplayIsMarkable", propertyName))
				{
					return nameof(ObjectGroup.IsMarkable);
				}

				if (StringHelper.CompareOrdinal("DisplayEnabled", propertyName))
				{
					return nameof(ObjectGroup.Enabled);
				}

				if (StringHelper.CompareOrdinal("IsUsedForCompat", propertyName))
				{
					return nameof(ObjectGroup.FormerCompatType);
				}
			}
			else if (typeof(MarkingObjectBase).IsAssignableFrom(classType))
			{
				// (BarcodeObject, TextObject, LookupTextObject, TrueTypeObject) より先に判定
				if (StringHelper.CompareOrdinal("DisplayIsMarkable", propertyName))
				{
					return nameof(MarkingObjectBase.IsMarkable);
				}

				// BarcodeObject uses IsAssignableFrom, so its subclasses match too, while the
				// three text types below are compared exactly and their subclasses fall through.
				if (typeof(BarcodeObject).IsAssignableFrom(classType))
				{
					if (StringHelper.CompareOrdinal("DisplayBidirection", propertyName))
					{
						return nameof(BarcodeObject.Bidirection);
					}
				}
				else if (typeof(TextObject) == classType)
				{
					// LineIntervalRadius and LineInterval both map to the same current property,
					// which is why the caller must merge instead of adding a second setting.
					if (StringHelper.CompareOrdinal("LineIntervalRadius", propertyName))
					{
						checkAddedSetting = true;
						return nameof(TextObject.LineInterval);
					}
				}
				else if (typeof(LookupTextObject) == classType)
				{
					if (StringHelper.CompareOrdinal("LineIntervalRadius", propertyName))
					{
						checkAddedSetting = true;
						return nameof(LookupTextObject.LineInterval);
					}
				}
				else if (typeof(TrueTypeObject) == classType)
				{
					if (StringHelper.CompareOrdinal("LineIntervalRadius", propertyName))
					{
						checkAddedSetting = true;
						return nameof(TrueTypeObject.LineInterval);
					}
				}
			}

			// Names not matched above are returned unchanged, so properties named the same in both
			// models need no entry here.
			return propertyName;
		}

		// Legacyの操作列挙型から列挙型に変換します。
		private LmCore.MarkingData.ExecutableOperationId Convert(AccessAuthorities.LimitedOperationType type)
		{
			// Six legacy operation types have a mapping; any other value returns Unknown, which
			// the caller drops.
			switch (type)
			{
				case AccessAuthorities.LimitedOperationType.FileToMark: return LmCore.MarkingData.ExecutableOperationId.SelectFile;
				case AccessAuthorities.LimitedOperationType.SaveFile: return LmCore.MarkingData.ExecutableOperationId.SaveFile;
				case AccessAuthorities.LimitedOperationType.PointIrradiate: return LmCore.MarkingData.ExecutableOperationId.PointIrradiate;
				case AccessAuthorities.LimitedOperationType.TestMarking: return LmCore.MarkingData.ExecutableOperationId.TestMarking;
				case AccessAuthorities.LimitedOperationType.GuideView: return LmCore.MarkingData.ExecutableOperationId.GuideView;
				case AccessAuthorities.LimitedOperationType.GuidePointer: return LmCore.MarkingData.ExecutableOperationId.GuidePointer;
			}
			return LmCore.MarkingData.ExecutableOperationId.Unknown;
		}
		/// <summary>
		/// AuthFileからLegacyのAccessAuthoritiesへ変換する。
		/// </summary>
		internal AccessAuthorities Convert(LmCore.MarkingData.AuthFile authFile)
		{
			// authFile, its Users and its Settings are dereferenced without checks, so none of
			// them may be null; results are appended to the lists of the new object rather than
			// replacing them.
			AccessAuthorities authority = new AccessAuthorities();

			// Legacyで保持するユーザーのアクセス権限設定(管理者用だけ)
			var users = Convert(authFile.Users);
			authority.UserPrivileges.AddRange(users);

			// Legacyで保持するMarkingDataのプロパティアクセス権限設定
			var properties = Convert(authFile.Settings.EditableSettingList);
			authority.MarkingDataPropertyPrivileges.AddRange(properties);

			// Legacyで保持する操作アクセス権限設定
			var operations = Convert(authFile.Settings.ExecutableOperationList);
			authority.OperationPrivileges.AddRange(operations);

			// Legacyで保持するマーキングデータ範囲アクセス権限設定
			var dataRanges = Convert(authFile.Settings.EditableRangeList);
			// Legacyで保持するルックアップリストの範囲アクセス権限設定
			var listRanges = Convert(authFile.Settings.EditableRangeList, null);

			// 一つの配列にまとめて設定する
			authority.MarkingDataPrivilegedRanges.AddRange(dataRanges);
			// The lookup-list ranges come from the overload with an extra object parameter; the
			// null argument only selects that overload.
			authority.LookupListIndexRanges.AddRange(listRanges.ToArray());

			return authority;
		}

		// AuthUsersからLegacyのUserPrivilegeイテレータを生成します。
		private IEnumerable<AccessAuthorities.UserPrivilege> Convert(LmCore.MarkingData.AuthUsers users) // NOTE:AuthFile内の管理者情報から変換
		{
			// Only an admin privilege is produced, so the returned list always holds exactly one
			// element.
			ThrowIf.Null(users, nameof(users));

			// This is the password the forward conversion stored with SetLegacyUserPassword.
			string legacyUserPassword = users.GetLegacyUserPassword(); // NOTE:Legacyユーザー向けにしておいた予備のパスワード

			List<AccessAuthorities.UserPrivilege> privileges = new List<AccessAuthorities.UserPrivilege>()
			{
				new AccessAuthorities.UserPrivilege(AccessAuthorities.LimitedUserType.Admin, legacyUserPassword)
			};
			return privileges;
		}

		// EditableSettingのIEnumerableから、LegacyのMarkingDataPropertySetイテレータを生成します。
		private IEnumerable<AccessAuthorities.MarkingDataPropertySet> Convert(IEnumerable<LmCore.MarkingData.EditableSetting> settings) // NOTE:AuthFileから変換
		{
			ThrowIf.Null(settings, nameof(settings));

			var table = AuthEditableSettingDefinitionTable.GetInstance();
			// Collects privileges grouped by the class type of each definition before building one
			// property set per type.
			Dictionary<Type, List<AccessAuthorities.MarkingDataPropertyPrivilege>> propPrivileges1 = new Dictionary<Type, List<AccessAuthorities.MarkingDataPropertyPrivilege>>();
			foreach (LmCore.MarkingData.EditableSetting setting in settings)
			{
				uint unifiedId = setting.UnifiedId;
				// Settings whose UnifiedId has no definition are skipped.
				AuthEditableSettingDefinition def = table.Find(unifiedId);
				if (def != null)
				{
					bool browse = setting.IsBrowsable;
					if (false == def.HasBrowsability)
					{
						// 参照権限の指定がない場合
						browse = false;
					}
					bool edit = setting.IsEditable;
					if (false == def.HasEditability)
					{
						// 編集権限の指定がない場合
						edit = false;
					}

					Type dataType = def.ClassType;
					string propertyName = def.PropertyName;

					// NOTE:ドライバ次第のプロパティ内容を読み取る
					IEnumerable<System.ComponentModel.PropertyDescriptor> properties = GetTargetMarkingDataProperties(dataType);
					// A definition whose property name matches no such descriptor produces no
					// privilege.
					PropertyDescriptor targetPropDesc = properties?.FirstOrDefault(d => StringHelper.CompareOrdinal(d.Name, propertyName));
					if (targetPropDesc != null)
					{
						var prop = new AccessAuthorities.MarkingDataPropertyPrivilege(targetPropDesc, browse, edit);
						// Privileges that are still in their default state are not stored, so a
						// type whose privileges are all default gets no property set.
						if (false == prop.IsDefault())
						{
							if (false == propPrivileges1.ContainsKey(dataType))
							{
								propPrivileges1.Add(dataType, new List<AccessAuthorities.MarkingDataPropertyPrivilege>());
							}
							propPrivileges1[dataType].Add(prop);
						}
					}
				}
			}

			List<AccessAuthorities.MarkingDataPropertySet> propPrivileges2 = new List<AccessAuthorities.MarkingDataPropertySet>();
			foreach (KeyValuePair<Type, List<AccessAuthorities.MarkingDataPropertyPrivilege>> pair in propPrivileges1)
			{
				Type classType = pair.Key;
				List<AccessAuthorities.MarkingDataPropertyPrivilege> list = pair.Value;
				// A list exists only after its first Add, so this check never fails for lists
				// filled above.
				if (0 < list.Count)
				{
					// Current names are first renamed back to legacy names, then copies are
					// appended for legacy-only names; in the mappings below the two steps touch
					// different keys.
					ReplaceRenamedProperties(classType, list);
					AddRemovedProperties(classType, list);
					propPrivileges2.Add(new AccessAuthorities.MarkingDataPropertySet(classType, list));
				}
			}
			return propPrivileges2;
		}

		// NOTE:Legacyで名前が違っていたプロパティ設定の間を補う処理
		private void ReplaceRenamedProperties(Type classType, List<AccessAuthorities.MarkingDataPropertyPrivilege> list) // オブジェクト固有のプロパティリストを加工する
		{
			// Replaces the entry named srcKey with one named dstKey carrying the same rights, but
			// only if dstKey is not already present; the new entry goes to the end of the list.
			// Example: an ObjectGroup list holding IsMarkable with watch and edit ends up holding
			// DisplayIsMarkable with watch and edit.
			void rename(List<AccessAuthorities.MarkingDataPropertyPrivilege> target, string srcKey, string dstKey)
			{
				var srcItem = target?.Find(i => StringHelper.CompareOrdinal(i.Key, srcKey));
				var dstItem = target?.Find(i => StringHelper.CompareOrdinal(i.Key, dstKey));
				if (srcItem != null && dstItem == null && !string.IsNullOrEmpty(dstKey))
				{
					if (target.Remove(srcItem))
					{
						target.Add(new AccessAuthorities.MarkingDataPropertyPrivilege(dstKey, srcItem.CanWatch, srcItem.CanEdit));
					}
				}
			}

			if (classType == null || list == null)
			{
				return;
			}

			if (typeof(ObjectGroup) == classType)
			{
				rename(list, nameof(ObjectGroup.IsMarkable), "DisplayIsMarkable");
				rename(list, nameof(ObjectGroup.Enabled), "DisplayEnabled");
				rename(list, nameof(ObjectGroup.FormerCompatType), "IsUsedForCompat");
			}
			else if (typeof(MarkingObjectBase).IsAssignableFrom(classType))
			{
				// (BarcodeObject, TextObject, LookupTextObject, TrueTypeObject) より先に判定
				rename(list, nameof(MarkingObjectBase.IsMarkable), "DisplayIsMarkable");

				if (typeof(BarcodeObject).IsAssignableFrom(classType))
				{
					rename(list, nameof(BarcodeObject.Bidirection), "DisplayBidirection");
				}
			}
		}

		// NOTE:Legacyでは存在しなかったものを補う処理
		private void AddRemovedProperties(Type classType, List<AccessAuthorities.MarkingDataPropertyPrivilege> list) // オブジェクト固有のプロパティリストを加工する
		{
			// Unlike rename, the source entry is kept and a copy under the legacy name is
			// appended. Example: a TextObject list with LineInterval set to watch only gains
			// LineIntervalRadius set to watch only, which the forward path merges back into one
			// setting.
			void add(List<AccessAuthorities.MarkingDataPropertyPrivilege> target, string srcKey, string dstKey)
			{
				var srcItem = target?.Find(i => StringHelper.CompareOrdinal(i.Key, srcKey));
				var dstItem = target?.Find(i => StringHelper.CompareOrdinal(i.Key, dstKey));
				if (srcItem != null && dstItem == null && !string.IsNullOrEmpty(dstKey))
				{
					target.Add(new AccessAuthorities.MarkingDataPropertyPrivilege(dstKey, srcItem.CanWatch, srcItem.CanEdit));
				}
			}

			if (classType == null || list == null)
			{
				return;
			}

			if (typeof(TextObject) == classType)
			{
				add(list, nameof(TextObject.LineInterval), "LineIntervalRadius");
			}
			else if (typeof(LookupTextObject) == classType)
			{
				add(list, nameof(LookupTextObject.LineInterval), "LineIntervalRadius");
			}
			else if (typeof(TrueTypeObject) == classType)
			{
				add(list, nameof(TrueTypeObject.LineInterval), "LineIntervalRadius");
			}
		}

		// ExecutableOperationのIEnumerableから、LegacyのOperationPrivilegeイテレータを生成します。
		private IEnumerable<AccessAuthorities.OperationPrivilege> Convert(IEnumerable<ExecutableOperation> operations)
		{
			ThrowIf.Null(operations, nameof(operations));

			List<AccessAuthorities.OperationPrivilege> privileges = new List<AccessAuthorities.OperationPrivilege>();

			var table = new[]
			{
				new { Id = ExecutableOperationId.SelectFile, Type = AccessAuthorities.LimitedOperationType.FileToMark },
				new { Id = ExecutableOperationId.SaveFile, Type = AccessAuthorities.LimitedOperationType.SaveFile },
				new { Id = ExecutableOperationId.PointIrradiate, Type = AccessAuthorities.LimitedOperationType.PointIrradiate },
				new { Id = ExecutableOperationId.TestMarking, Type = AccessAuthorities.LimitedOperationType.TestMarking },
				new { Id = ExecutableOperationId.GuideView, Type = AccessAuthorities.LimitedOperationType.GuideView },
				new { Id = ExecutableOperationId.GuidePointer, Type = AccessAuthorities.LimitedOperationType.GuidePointer },
			};

			foreach (var item in table)
			{
				// An operation missing from the AuthFile counts as not executable.
				bool executable = operations.FirstOrDefault(r => item.Id == r.OperationId)?.CanExecute ?? false;

				var privilege = new AccessAuthorities.OperationPrivilege(item.Type, executable);
				// Operation privileges still in their default state are left out.
				if (false == privilege.IsDefault())
				{
					// 初期値でない場合
					privileges.Add(privilege);
				}
			}

			return privileges;
		}

		private IEnumerable<AccessAuthorities.MarkingDataPrivilegedRange> Convert(IEnumerable<EditableRange> ranges)
		{
			ThrowIf.Null(ranges, nameof(ranges));

			List<AccessAuthorities.MarkingDataPrivilegedRange> list = new List<AccessAuthorities.MarkingDataPrivilegedRange>();

			var table = new[]
			{
				new { Id = EditableRangeCollectionId.MarkingObject, Type = AccessAuthorities.RangeLimitedMarkingDataType.MarkingObject },
				new { Id = EditableRangeCollectionId.CommonCounter, Type = AccessAuthorities.RangeLimitedMarkingDataType.CommonFunctionCounterSetting },
				new { Id = EditableRangeCollectionId.Counter, Type = AccessAuthorities.RangeLimitedMarkingDataType.FunctionCounterSetting },
				new { Id = EditableRangeCollectionId.CommonLimitDate, Type = AccessAuthorities.RangeLimitedMarkingDataType.CommonFunctionLimitDateSetting },
				new { Id = EditableRangeCollectionId.LimitDate, Type = AccessAuthorities.RangeLimitedMarkingDataType.FunctionLimitDateSetting },
				new { Id = EditableRangeCollectionId.CommonLot, Type = AccessAuthorities.RangeLimitedMarkingDataType.CommonFunctionLotSetting },
				new { Id = EditableRangeCollectionId.Lot, Type = AccessAuthorities.RangeLimitedMarkingDataType.FunctionLotSetting },
			};

			foreach (var item in table)
			{
				// The new range takes its Minimum and Maximum from its type; these limits bound
				// the parsing below.
				var privRange = new AccessAuthorities.MarkingDataPrivilegedRange(item.Type);

				string textForBrowse = ranges.FirstOrDefault(r => item.Id == r.CollectionId && EditableRangeType.ForBrowse == r.Type)?.RangeText ?? string.Empty;
				string textForEdit = ranges.FirstOrDefault(r => item.Id == r.CollectionId && EditableRangeType.ForEdit == r.Type)?.RangeText ?? string.Empty;

				int minimum = privRange.Minimum;
				int maximum = privRange.Maximum;

				int? startPos = null;
				int? endPos = null;

				if (false == string.IsNullOrEmpty(textForBrowse))
				{
					// At least two indexes must result, so a text that parses to a single index or
					// none leaves the browse span unset.
					IEnumerable<int> indexes = EditableRangeParser.Parse(textForBrowse, minimum, maximum);
					if (2 <= indexes.Count())
					{
						startPos = indexes.Min();
						endPos = indexes.Max();
					}
				}
				if (false == string.IsNullOrEmpty(textForEdit))
				{
					IEnumerable<int> indexes = EditableRangeParser.Parse(textForEdit, minimum, maximum);
					if (2 <= indexes.Count())
					{
						int startPos2 = indexes.Min();
						int endPos2 = indexes.Max();
						// The legacy format holds one span per category, so the browse and edit
						// spans collapse to the span covering both. Example: browse indexes 1 to
						// 10 and edit indexes 5 to 20 give start 1 and end 20.
						startPos = startPos.HasValue ? Math.Min(startPos.Value, startPos2) : startPos2;
						endPos = endPos.HasValue ? Math.Max(endPos.Value, endPos2) : endPos2;
					}
				}

				// A category for which neither text yields a span produces no legacy range.
				if ((startPos != null) && (endPos != null))
				{
					privRange.StartPosition = startPos.Value;
					privRange.EndPosition = endPos.Value;

					if (false == privRange.IsDefault())
					{
						// 初期値でない場合
						list.Add(privRange);
					}
				}
			}
			return list;
		}

		/// <summary>
		/// overloadTag is never read; it only separates this overload from the one above, which has
		/// the same first parameter.
		/// </summary>
		private IEnumerable<AccessAuthorities.LookupListIndexRange> Convert(IEnumerable<EditableRange> ranges, object overloadTag)
		{
			ThrowIf.Null(ranges, nameof(ranges));

			List<AccessAuthorities.LookupListIndexRange> list = new List<AccessAuthorities.LookupListIndexRange>();

			var table = new[]
			{
				new{ CollectionType = EditableRangeCollectionId.CommonLookupList, Type = AccessAuthorities.LookupListIndexRangeType.Common },
				new{ CollectionType = EditableRangeCollectionId.LookupList, Type = AccessAuthorities.LookupListIndexRangeType.Individual },
			};

			foreach (var item in table)
			{
				// The range texts are copied unchanged without parsing, unlike the data ranges
				// above.
				var legacyRange = new AccessAuthorities.LookupListIndexRange(item.Type);

				string textForBrowse = ranges.FirstOrDefault(r => item.CollectionType == r.CollectionId && EditableRangeType.ForBrowse == r.Type)?.RangeText ?? string.Empty;
				if (false == string.IsNullOrEmpty(textForBrowse))
				{
					legacyRange.RangeTextForView = textForBrowse;
				}

				string textForEdit = ranges.FirstOrDefault(r => item.CollectionType == r.CollectionId && EditableRangeType.ForEdit == r.Type)?.RangeText ?? string.Empty;
				if (false == string.IsNullOrEmpty(textForEdit))
				{
					legacyRange.RangeTextForEdit = textForEdit;
				}

				// Categories still in their default state, for example with no texts copied, are
				// left out.
				if (false == legacyRange.IsDefault())
				{
					// 初期値でない場合
					list.Add(legacyRange);
				}
			}
			return list;
		}

		// 指定する型のドライバの設定対象プロパティを取得します。
		private IEnumerable<System.ComponentModel.PropertyDescriptor> GetTargetMarkingDataProperties(Type type)
		{
			// The static cache is created the first time any type is requested.
			if (_cachedTargetMarkingDataProperties == null)
			{
				_cachedTargetMarkingDataProperties = new Dictionary<Type, IEnumerable<System.ComponentModel.PropertyDescriptor>>();
			}

			if (false == _cachedTargetMarkingDataProperties.ContainsKey(type))
			{
				List<PropertyDescriptor> targetProps = new List<PropertyDescriptor>();
				// Only public properties are returned by this call; each one is kept only if
				// PropertyNameHelper provides a descriptor with the same name that is marked
				// browsable, and the reflection order is preserved.
				System.Reflection.PropertyInfo[] allProps = type.GetProperties();
				IEnumerable<PropertyDescriptor> attrProps = PropertyNameHelper.GetPropertyDescriptors(type);
				foreach (System.Reflection.PropertyInfo propInfo in allProps)
				{
					PropertyDescriptor propDesc = attrProps.FirstOrDefault(d => StringHelper.CompareOrdinal(d.Name, propInfo.Name));
					if (propDesc != null && propDesc.IsBrowsable)
					{
						targetProps.Add(propDesc);
					}
				}
				_cachedTargetMarkingDataProperties.Add(type, targetProps);
			}
			// Later calls for the same type return the same cached list without reflecting again.
			return _cachedTargetMarkingDataProperties[type];
		}
	}
}
