namespace DeleteUserData.Controllers.Datas
{
    /// <summary>
    /// グループ情報を保持する
    /// </summary>
    internal class GroupInfo
    {
        /// <summary>
        /// 指定した情報を元にグループ情報を初期化したインスタンスを生成する
        /// </summary>
        /// <param name="id">グループID</param>
        /// <param name="fileNo">設定データを格納するファイル番号</param>
        /// <param name="name">グループ名</param>
        internal GroupInfo(ushort id, uint fileNo, string name)
        {
            // GroupId and FileNo are fixed after construction, and Normalize filters on both.
            GroupId = id;
            FileNo = fileNo;
            // Name is never null after construction; a null argument becomes an empty string.
            Name = name ?? string.Empty;
        }

        /// <summary>
        /// グループID
        /// </summary>
        internal ushort GroupId
        {
            get;
            private set;
        }

        /// <summary>
        /// 設定データを格納するファイル番号
        /// </summary>
        internal uint FileNo
        {
            get;
            private set;
        }

        /// <summary>
        /// グループ名
        /// </summary>
        public string Name
        {
            get;
            internal set;
        }
    }
}
