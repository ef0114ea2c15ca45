/*
 * Read-only snapshot of one recently accessed file. The constructor copies its name, full name and
 * last access time once from a LastAccessFile, so later changes to that source object do not show
 * here.
 */
using LmCore.Utility;
using System;

namespace Navi.ViewModels
{
    public class RecentFileItem : ObservableObject
    {
        #region フィールド
        private readonly string _name;
        private readonly string _fullName;
        private readonly DateTime _lastAccessTime;
        #endregion

        #region プロパティ

        public RecentFileItem(LastAccessFile src)
        {
            _name = src.Name;
            _fullName = src.FullName;
            _lastAccessTime = src.LastAccessTime;
        }

        public string Name { get { return _name; } }
        public string FullName { get { return _fullName; } }
        public DateTime LastAccessTime { get { return _lastAccessTime; } }
        #endregion
    }
}
