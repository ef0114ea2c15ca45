/*
 * Abstract base for settings that sit under a marking object or another setting. Each setting has
 * its own nested collection of child settings and no items. Add, InsertMarkingData and Remove
 * accept only SettingBase, reject duplicates and reject missing entries. Clone and
 * CleanupCollections recurse through the nested settings.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Linq;
using LmCore.Utility;

namespace LmCore.MarkingData
{
	[Serializable]
	public abstract class SettingBase : MarkingDataBase
	{
		/// <summary>
		/// The scope becomes the parent right away, and the setting creates its own child
		/// collection owned by itself.
		/// </summary>
		protected SettingBase(MarkingDataBase scope, SettingType type)
		{
			this.SetParent(scope);
			this.Type = type;
			this.settings = new MarkingDataBase.SettingCollection(this);
		}

		[Browsable(false)]
		public SettingType Type { get; private set; }

		public override ReadOnlyCollection<ItemBase> Items
		{
			get
			{
				// Items is always an empty read-only view, because emptyItems is private and never
				// filled.
				return this.emptyItems.AsReadOnly();
			}
		}

		public override ReadOnlyCollection<SettingBase> Settings
		{
			get
			{
				// Settings returns a read-only copy, not a live view, so later changes to the
				// collection do not show in it. A null collection gives an empty list.
				MarkingDataBase.SettingCollection settingCollection = this.settings;
				List<SettingBase> list;
				if (settingCollection == null)
				{
					list = null;
				}
				else
				{
					list = settingCollection.ToList<SettingBase>();
				}
				if (list == null)
				{
					list = new List<SettingBase>();
				}
				return list.AsReadOnly();
			}
		}

		[Browsable(false)]
		public override bool CanChangeName
		{
			get
			{
				return false;
			}
		}

		[Browsable(false)]
		protected MarkingDataBase.SettingCollection InnerSettings
		{
			get
			{
				return this.settings;
			}
			set
			{
				this.settings = value;
			}
		}

		public override object Clone()
		{
			SettingBase settingBase = (SettingBase)base.Clone();
			// The clone gets a new collection with registration skipped, so it does not share
			// children with the source.
			settingBase.settings = new MarkingDataBase.SettingCollection(settingBase)
			{
				IsSkipIdRegistration = true,
				IsSkipEventRegistration = true
			};
			MarkingDataBase.SettingCollection settingCollection = this.settings;
			if (settingCollection != null)
			{
				// Each child is cloned in turn and added through Add, which keeps order and the
				// duplicate check.
				settingCollection.SilentCopyItemsTo(settingBase.settings, delegate(SettingBase i)
				{
					settingBase.Add(i.CreateClone<SettingBase>());
				});
			}
			return settingBase;
		}

		internal override void Add(MarkingDataBase obj)
		{
			SettingBase settingBase = obj as SettingBase;
			if (settingBase == null)
			{
				throw new InvalidOperationException("指定された印字データは追加できません。");
			}
			if (this.settings.Contains(settingBase))
			{
				throw new InvalidOperationException("指定された設定が既に存在します。");
			}
			this.settings.Add(settingBase);
		}

		internal override void InsertMarkingData(int index, MarkingDataBase data)
		{
			SettingBase settingBase = data as SettingBase;
			if (settingBase == null)
			{
				throw new InvalidOperationException("指定された印字データは挿入できません。");
			}
			// A duplicate throws after the check, and a new setting is inserted at the given
			// index.
			if (!this.settings.Contains(settingBase))
			{
				this.settings.Insert(index, settingBase);
				return;
			}
			throw new InvalidOperationException("指定された設定が既に存在します。");
		}

		internal override void Remove(MarkingDataBase obj)
		{
			SettingBase settingBase = obj as SettingBase;
			if (settingBase == null)
			{
				throw new InvalidOperationException("指定された印字データは削除できません。");
			}
			if (!this.settings.Contains(settingBase))
			{
				throw new InvalidOperationException("指定された設定が存在しません。");
			}
			this.settings.Remove(settingBase);
		}

		public void CleanupCollections()
		{
			MarkingDataBase.SettingCollection settingCollection = this.settings;
			if (settingCollection == null)
			{
				return;
			}
			// The recursion cleans the grandchildren first, then detaches each child from this
			// setting.
			settingCollection.Cleanup(delegate(SettingBase i)
			{
				i.CleanupCollections();
				i.SetParent(null);
			});
		}

		/// <summary>
		/// This changes only the collection's owner, and it does nothing while the collection is
		/// null.
		/// </summary>
		protected void SetInnerSettingsOwner(MarkingDataBase owner)
		{
			if (this.settings != null)
			{
				this.settings.Owner = owner;
			}
		}

		private MarkingDataBase.SettingCollection settings;

		private List<ItemBase> emptyItems = new List<ItemBase>();
	}
}
