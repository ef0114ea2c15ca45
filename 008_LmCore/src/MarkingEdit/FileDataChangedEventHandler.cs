namespace LmCore.MarkingEdit {

    /// <summary>
    /// <see cref="MarkingDataBase"/>の データが変化したときに発生するイベントのハンドラ
    /// </summary>
    public delegate void FileDataChangedEventHandler(object sender, FileDataChangedEventArgs e);
}
