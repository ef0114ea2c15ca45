/*
 * Abstract base for marking items that keeps its settings in a collection owned by the item,
 * exposes them as a read-only list, and offers empty overridable Register/Release hooks.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;

namespace LmCore.MarkingData
{
    [Serializable]
    public abstract class ItemBase: MarkingDataBase
    {
        protected MarkingDataBase.SettingCollection settings;

        protected ItemBase() {
            settings = new SettingCollection(this);
        }

        public override ReadOnlyCollection<SettingBase> Settings
        {
            get
            {
                // Each read copies into a new list, so callers get a snapshot, and a null
                // collection yields an empty list instead of null.
                List<SettingBase> settingsList = settings?.ToList() ?? new List<SettingBase>();
                return settingsList.AsReadOnly();
            }
        }

        internal virtual void Register(MarkingDataBase data) {}
        internal virtual void Release(MarkingDataBase data) {}

        protected void SetInnerSettingsOwner(MarkingDataBase owner) {
            if (settings!=null) settings.Owner = owner;
        }


    }
}
