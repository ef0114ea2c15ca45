/*
 * Shows the thumbnail of one selected file row, generating it on a background worker and keeping
 * up to ten results in a cache. RefreshThumbnail clears the display and then either starts the
 * worker with a snapshot of the cache or, when the worker is busy, pushes the row onto a pending
 * stack and cancels the running job. DoGenerate runs on the worker, reuses a cached entry found
 * through the row's ThumbnailKey or builds a new image. GenerateCompleted either restarts with the
 * newest pending row or publishes the result, adding new images to the live cache and writing the
 * cache key back onto the row. The lock guards only the pending stack, which both the request side
 * and the completion handler touch.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Media;
using LmCore;
using LmCore.MarkingData;
using LmCore.MarkingEdit;
using LmCore.Session;
using LmCore.Utility;

namespace Navi.ViewModels
{
    /// <summary>
    /// 引き付け画像表示コントロールのビューモデル
    /// </summary>
    public class ThumbnailViewerViewModel : ViewModelBase
    {
        #region Private Members

        private ImageSource _thumbnailImage;
        private string _errorMessage = string.Empty;
        private bool _isError = false;
        private bool _isWarning = false;
        private bool _isBusy;
        /// <summary>
        /// The live cache, changed only in GenerateCompleted; the worker only reads a copy made
        /// when a job starts.
        /// </summary>
        private readonly CachedThumbnails _cachedThumbnails;
        /// <summary>
        /// Only the top entry is ever used: GenerateCompleted pops the newest request and discards
        /// the rest.
        /// </summary>
        private readonly Stack<FileRowInfoBase> _pendingFiles;
        private readonly object _thisLock = new object();

        /// <summary>
        /// Carries the row and a cache snapshot into DoGenerate so the worker never reads the live
        /// list while the completion handler changes it.
        /// </summary>
        private class ThumbnailGenArgument : BwArgumentBase
        {
            public ThumbnailGenArgument(FileRowInfoBase target, CachedThumbnails cachedThumbnails)
            {
                Target = target;
                CachedThumbnails = cachedThumbnails;
            }

            public FileRowInfoBase Target { get; private set; }

            public CachedThumbnails CachedThumbnails { get; private set; }
        }

        /// <summary>
        /// IsNew is false when the image came from the cache, which keeps GenerateCompleted from
        /// adding the same image a second time.
        /// </summary>
        private class ThumbnailGenResult
        {
            public ThumbnailGenResult(FileRowInfoBase target, ImageSource thumbnail, bool isNew, string errorMessage, bool isWarning)
            {
                Target = target;
                Thumbnail = thumbnail;
                IsNew = isNew;
                ErrorMessage = errorMessage;
                IsWarning = isWarning;
            }

            public FileRowInfoBase Target { get; private set; }

            public ImageSource Thumbnail { get; private set; }

            public bool IsNew { get; private set; }

            public string ErrorMessage { get; private set; }

            public bool IsWarning { get; private set; }
        }

        /// <summary>
        /// Entries are (key, image, error message, warning flag) in insertion order, so index 0 is
        /// always the oldest.
        /// </summary>
        private class CachedThumbnails
        {
            private const int CACHE_MAX_ENTRY = 10;
            private readonly List<Tuple<Guid, ImageSource, string, bool>> _cachedList;

            public CachedThumbnails()
            {
                _cachedList = new List<Tuple<Guid, ImageSource, string, bool>>();
            }

            /// <summary>
            /// Copies the list, not the tuples, so the snapshot holds the same image objects as the
            /// original.
            /// </summary>
            public CachedThumbnails(CachedThumbnails orig)
            {
                _cachedList = new List<Tuple<Guid, ImageSource, string, bool>>(orig._cachedList);
            }

            public Tuple<ImageSource, string, bool> Find(Guid key)
            {
                // Guid.Empty is how a row marks that it has no cache entry, so it never matches.
                if (Guid.Empty == key)
                    return null;

                var find = _cachedList.FirstOrDefault(item => item.Item1 == key);
                if (null == find)
                    return null;

                return Tuple.Create(find.Item2, find.Item3, find.Item4);
            }

            /// <summary>
            /// キャッシュ登録
            /// </summary>
            /// <param name="thumbnail"></param>
            /// <param name="errorMessage"></param>
            /// <param name="isWarning"></param>
            /// <returns>キャッシュキー</returns>
            public Guid Add(ImageSource thumbnail, string errorMessage, bool isWarning)
            {
                // Evicts from the front until fewer than ten remain, then adds one: with 10
                // entries, index 0 is removed and Cleanup is called on its image, leaving 9, and
                // the new entry brings it back to 10. A row whose entry was evicted just misses in
                // Find and is generated again.
                while (CACHE_MAX_ENTRY <= _cachedList.Count)
                {
                    var last = _cachedList[0];
                    _cachedList.Remove(last);
                    last.Item2.Cleanup();
                }

                // Each Add gets a fresh key, so adding the same file twice creates two separate
                // entries.
                var key = Guid.NewGuid();
                _cachedList.Add(new Tuple<Guid, ImageSource, string, bool>(key, thumbnail, errorMessage, isWarning));
                return key;
            }

            public void Remove(Guid key)
            {
                // Empty or unknown keys are ignored; Cleanup is called only on an image that was
                // actually removed.
                if (Guid.Empty == key)
                    return;

                var find = _cachedList.FirstOrDefault(item => item.Item1 == key);
                if (find != null)
                {
                    _cachedList.Remove(find);
                    find.Item2.Cleanup();
                }
            }
        }

        #endregion

        #region Constructors

        /// <summary>
        /// デフォルトコンストラクタ
        /// </summary>
        public ThumbnailViewerViewModel()
        {
            _cachedThumbnails = new CachedThumbnails();
            _pendingFiles = new Stack<FileRowInfoBase>();
        }

        #endregion Constructors

        #region Public Properties

        /// <summary>
        /// サムネイル画像
        /// </summary>
        public ImageSource ThumbnailImage
        {
            get => _thumbnailImage;
            private set => SetPropertyValue(value, ref _thumbnailImage, () =>
            {
                var old = _thumbnailImage;
                _thumbnailImage = null; //古い情報からのPropertyChangedのため、現物はクリアしておく。
            }, true);
        }

        /// <summary>
        /// エラーメッセージ
        /// </summary>
        public string ErrorMessage
        {
            get => _errorMessage;
            private set => SetPropertyValue(value, ref _errorMessage);
        }

        public bool IsError { get => _isError; private set => SetPropertyValue(value, ref _isError); }

        public bool IsWarning { get => _isWarning; private set => SetPropertyValue(value, ref _isWarning); }
        
        /// <summary>
        /// サムネイル生成中か
        /// </summary>
        public bool IsBusy { get => _isBusy; private set => SetPropertyValue(value, ref _isBusy); }

        #endregion Public Properties

        #region Public metods

        public void RefreshThumbnail(FileRowInfoBase target)
        {
            // ClearThumbnail also resets IsBusy, so a null target leaves the view empty and not
            // busy; for a real target IsBusy is raised again below.
            ClearThumbnail();
            if (null == target)
            {
                return;
            }

            IsBusy = true;

            var worker = GetBackgroundWorker();
            // While a job runs, the row is queued and the job cancelled; the cancelled job's
            // completion then picks up the newest queued row, so in a burst of clicks only the
            // last row is generated.
            if (worker.IsBusy)
            {
                lock (_thisLock)
                {
                    _pendingFiles.Push(target);
                }

                worker.Cancel();
                return;
            }

            // 準備処理(呼出しスレッド上で実行)
            var arg = new ThumbnailGenArgument(target, new CachedThumbnails(_cachedThumbnails));
            worker.RunAsync(arg, DoGenerate, null, GenerateCompleted, true);
        }

        private void ClearThumbnail()
        {
            ThumbnailImage = null;
            ErrorMessage = string.Empty;
            IsError = false;
            IsWarning = false;
            IsBusy = false;
        }


        private void DoGenerate(BwDoWorkEventContext bwContext)
        {
            // A null context is replaced by the Empty one; an argument of any other type ends the
            // work with no Result set.
            bwContext = bwContext ?? BwDoWorkEventContext.Empty;
            if (!(bwContext.Argument is ThumbnailGenArgument arg))
                return;

            if (bwContext.IsCancel())
                return;

            var target = arg.Target;

            // Skipped rows leave no Result, so GenerateCompleted finds no ThumbnailGenResult and
            // simply clears the view.
            if (target is null || target is AltpFileRowInfo || target.IsEmpty
                || FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_THUMBNAIL))
            {
                return;
            }

            ThumbnailGenResult result = null;
            var completed = false;
            try
            {
                // A hit uses the row's stored key against the snapshot and yields IsNew false with
                // the cached message and warning flag.
                var cache = arg.CachedThumbnails.Find(target.ThumbnailKey);
                if (cache != null)
                {
                    var cacheImageSource = cache.Item1;
                    var cacheErrorMessage = cache.Item2;
                    var cacheIsWarning = cache.Item3;
                    result = new ThumbnailGenResult(target, cacheImageSource, false, cacheErrorMessage, cacheIsWarning);
                }
                else
                {
                    ImageSource thumbnail = null;
                    // Resource files go through the generator, which can report a message; other
                    // files take the marking-file path, which never reports one.
                    if (target.File is ResourceFile resourceFile)
                    {
                        var errMsg = string.Empty;
                        var isWarning = false;
                        thumbnail = GetThumbnail(resourceFile, out errMsg, out isWarning);
                        result = new ThumbnailGenResult(target, thumbnail, true, errMsg, isWarning);
                    }
                    else
                    {
                        thumbnail = GetThumbnail(target.FileInfo, target.File as MarkingFile);
                        result = new ThumbnailGenResult(target, thumbnail, true, string.Empty, false);
                    }
                }

                bwContext.Result = result;
                completed = true;
            }
            finally
            {
                // If an exception escapes after a result was built but before completed was set,
                // Result is reset to null; the exception itself still leaves DoGenerate.
                if (!completed && result != null)
                {
                    bwContext.Result = null;
                }
            }
        }

        private void GenerateCompleted(System.ComponentModel.RunWorkerCompletedEventArgs e)
        {
            // A worker error clears the view and is rethrown wrapped, with the same message, on
            // the completion side.
            if (e.Error != null)
            {
                ClearThumbnail();
                throw new Exception(e.Error.Message, e.Error);
            }

            FileRowInfoBase pendingFile = null;
            lock (_thisLock)
            {
                if (0 < _pendingFiles.Count)
                {
                    // Takes the newest request and drops the older ones in the same locked step.
                    pendingFile = _pendingFiles.Pop();
                    _pendingFiles.Clear();
                }
            }

            // A cancelled job with nothing queued calls RefreshThumbnail(null), which only clears
            // the view; a queued row restarts generation even if this job finished normally, and
            // this job's result is discarded.
            if (e.Cancelled || pendingFile != null)
            {
                RefreshThumbnail(pendingFile);
                return;
            }

            // 結果のUI画面への反映(呼出しスレッド上で実行)
            if (e.Result is ThumbnailGenResult result)
            {
                if (result.Thumbnail != null)
                {
                    //キャッシュ登録
                    if (result.IsNew)
                    {
                        var key = _cachedThumbnails.Add(result.Thumbnail, result.ErrorMessage, result.IsWarning);
                        result.Target.ThumbnailKey = key;
                    }

                    ThumbnailImage = result.Thumbnail;
                }
                else
                {
                    //古いキャッシュがあるとき破棄
                    if (result.Target != null && result.Target.ThumbnailKey != Guid.Empty)
                    {
                        _cachedThumbnails.Remove(result.Target.ThumbnailKey);
                        result.Target.ThumbnailKey = Guid.Empty;
                    }
                    ThumbnailImage = null;
                }
                ErrorMessage = result.ErrorMessage;
                // A message with IsWarning false sets IsError, a message with IsWarning true sets
                // IsWarning, and an empty message sets neither.
                IsError = !string.IsNullOrEmpty(ErrorMessage) && !result.IsWarning;
                IsWarning = !string.IsNullOrEmpty(ErrorMessage) && result.IsWarning;
                IsBusy = false;
                return;
            }
            // Reached when DoGenerate left no ThumbnailGenResult, such as for skipped rows.
            ClearThumbnail();
        }

        #endregion

        #region Private methods

        private WrappedBackgroundWorker GetBackgroundWorker()
        {
            // The worker is created on first use and stored under this tag, so later calls reuse
            // the same worker and its IsBusy reflects the running job.
            const string WORKER_KEY = "BackgroundWorker_GenThumbnail";
            var wrappedWorker = GetTaggedDisposable<WrappedBackgroundWorker>(WORKER_KEY);
            if (wrappedWorker == null)
            {
                wrappedWorker = new WrappedBackgroundWorker();
                AddTaggedDisposable(WORKER_KEY, wrappedWorker);
            }

            return wrappedWorker;
        }

        private ImageSource GetThumbnail(ResourceFile resourceFile, out string errorMessage, out bool isWarning)
        {
            ImageSource thumbnail = null;
            errorMessage = string.Empty;
            isWarning = false;

            if (resourceFile != null)
            {
                var root = CommonFeatures.MarkingDataManager.MyRoot;
                var thumbnailGenResult = ThumbnailGenerator.GetInstance().GenerateThumbnail(resourceFile, root);
                // Succeeded and Warning both give an image; any other status leaves it null, but
                // its message is still passed on.
                if (ThumbnailGenStatus.Succeeded == thumbnailGenResult.Status ||
                    ThumbnailGenStatus.Warning == thumbnailGenResult.Status)
                {
                    thumbnail = thumbnailGenResult.Thumbnail;
                }
                if (!string.IsNullOrEmpty(thumbnailGenResult.ErrorMessage))
                {
                    errorMessage = thumbnailGenResult.ErrorMessage;
                    // isWarning is true only for Warning status, so a message from any other
                    // status counts as an error in GenerateCompleted.
                    isWarning = (ThumbnailGenStatus.Warning == thumbnailGenResult.Status);
                }
            }
            // Freezing lets the WPF image built on the worker thread be used from the UI thread.
            thumbnail?.Freeze();

            return thumbnail;
        }

        private ImageSource GetThumbnail(LmFileInfo fileInfo, MarkingFile markingFile)
        {
            ImageSource thumbnail = null;
            // Only marking-file entries get a thumbnail here; anything else returns null.
            if (fileInfo != null && LmFileType.MarkingFile == fileInfo.FileType)
            {
                // A row that has no loaded marking file is loaded from its file info, its counters
                // are synced and vectors are built inside a MakeVectorContext before the thumbnail
                // is drawn.
                if (null == markingFile)
                {
                    var mdm = CommonFeatures.MarkingDataManager;
                    markingFile = mdm.ConvertToMarkingFile(fileInfo, true);
                    if (markingFile != null)
                    {
                        mdm.SyncCounterCurrentValues(CounterCurrentValueSyncMode.MarkFileOnly, null, markingFile, false);

                        //機能制限のフィルタリング。ベクタデータ作成のエラーにならないように。
                        var filter = new LmCore.DataInvalidation.MarkingDataFilter(FunctionLimitChecker.Current);
                        filter.FilterMarkingFile(markingFile);

                        using (new MakeVectorContext())
                        {
                            VectorHelper.MakeVector(markingFile);
                        }
                    }
                }

                // When a font failed to load, no thumbnail is made; GenerateCompleted then treats
                // the row as having no image and drops its old cache entry.
                if (!VectorHelper.IsFontLoadFailed(markingFile))
                {
                    thumbnail = VectorHelper.GetThumbnail(markingFile);
                }
            }

            return thumbnail;
        }

        #endregion
    }
}
