/*
 * Makes a BackgroundWorker thread use a given culture, and wraps what the DoWork handler needs
 * behind a null-tolerant object. BwArgumentBase holds a CurrentCulture/CurrentUICulture pair.
 * These values are fixed at construction, so an argument built on the UI thread carries that
 * thread's cultures to the worker. BwDoWorkEventContext holds the DoWorkEventArgs and the
 * BackgroundWorker. It passes through Argument and Result. It forwards cancellation checks and
 * progress reports only when its allow flags are set. Every member checks for null first, so the
 * shared Empty instance can stand in wherever a real context is not available.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Threading;

namespace LmCore.Utility
{
    /// <summary>
    /// BackgroundWorker.RunWorkerAsyncメソッドの引数を扱う基本クラス。
    /// </summary>
    /// <remarks>
    /// アプリケーションのUIスレッドが利用しているカルチャー情報を<br/>
    /// BackgroundWorkerスレッドで使わせる。
    /// </remarks>
    public abstract class BwArgumentBase
    {
        /// <summary>既定値を指定して、初期化する。</summary>
        protected BwArgumentBase()
            : this(null, null)
        {
        }

        /// <summary>引数のUIスレッドが使っているカルチャー情報を指定して、初期化する。</summary>
        /// <param name="currentCulture">CurrentThread.CurrentCulture</param>
        /// <param name="currentUICulture">CurrentThread.CurrentUICulture</param>
        /// <remarks>
        /// 引数がnullの場合は現在のスレッドが使っているカルチャー情報を設定する。<br/>
        /// そのためBackgroundWorkerを使うプログラムによっては<br/>
        /// BackgroundWorkerスレッド上で使用するのに適さないカルチャー情報が<br/>
        /// 設定される場合がある。アプリケーションのUIスレッドで利用している<br/>
        /// オリジナルのカルチャー情報を利用しないといけない場合は、<br/>
        /// BackgroundWorkerスレッドを使う処理のプログラムのメソッドで<br/>
        /// UIスレッドのカルチャー情報を渡すなどして、<br/>
        /// 明示的に同一のカルチャー情報を設定するようにしたほうが謙虚。
        /// </remarks>
        protected BwArgumentBase(CultureInfo currentCulture, CultureInfo currentUICulture)
        {
            // A null argument falls back to the culture of the thread running the constructor. If
            // the object is built on the worker thread, that thread's own culture is captured
            // instead of the UI thread's.
            this.CurrentCulture = (currentCulture != null) ? currentCulture
                : Thread.CurrentThread.CurrentCulture;
            this.CurrentUICulture = (currentUICulture != null) ? currentUICulture
                : Thread.CurrentThread.CurrentUICulture;
        }

        /// <summary>
        /// The setter is private, so the culture captured at construction cannot be replaced from
        /// outside the class.
        /// </summary>
        public CultureInfo CurrentCulture
        {
            get;
            private set;
        }

        public CultureInfo CurrentUICulture
        {
            get;
            private set;
        }
    }

    /// <summary>
    /// DoWorkEventHandlerデリゲート内で
    /// 戻り値を設定したり、キャンセルの要求を確認したりするとき<br/>
    /// 呼び出し側の参照できる情報を含んだクラス。
    /// </summary>
    /// <remarks>
    /// BackgroundWorkerスレッド上で安全に使用できるかどうかは<br/>
    /// 注意して下さい。
    /// </remarks>
    public class BwDoWorkEventContext
    {
        /// <summary>BackgroundWorker.RunWorkerAsyncメソッドを呼んだときの動作を<br/>
        /// 受等するDoWorkEventArgsクラス。</summary>
        private readonly DoWorkEventArgs _e;
        /// <summary>BackgroundWorkerクラス</summary>
        private readonly BackgroundWorker _bw;
        /// <summary>キャンセルを許可かどうか。</summary>
        private readonly bool _allowCancel;
        /// <summary>進捗報告を許可かどうか。</summary>
        private readonly bool _allowReport;

        /// <summary>
        /// プロパティにnullを返す、オブジェクト。
        /// </summary>
        /// <remarks>
        /// 呼び出しが確定しないメソッド・プロパティに対して<br/>
        /// nullを指定できないとき使う空のオブジェクト。
        /// </remarks>
        public static readonly BwDoWorkEventContext Empty = new BwDoWorkEventContext(null, null, false, false);

        /// <summary>指定された情報を設定して、初期化する。</summary>
        /// <param name="e">
        /// BackgroundWorker.RunWorkerAsyncメソッドを呼んだときの動作を<br/>
        /// 受等するDoWorkEventArgsクラス。
        /// </param>
        /// <param name="bw">BackgroundWorkerクラス</param>
        /// <param name="allowCancel">キャンセルを許可かどうか。</param>
        /// <param name="allowReport">進捗報告を許可かどうか。</param>
        public BwDoWorkEventContext(DoWorkEventArgs e, BackgroundWorker bw,
                                    bool allowCancel, bool allowReport)
        {
            // Any argument may be null. Every member below tests _e or _bw before use, so a
            // context built with nulls (such as Empty) answers with null, false or no action
            // instead of throwing.
            this._e = e;
            this._bw = bw;
            this._allowCancel = allowCancel;
            this._allowReport = allowReport;
        }

        /// <summary>
        /// DoWorkEventArgs.Argumentプロパティ
        /// </summary>
        public Object Argument
        {
            get
            {
                // Returns null when no DoWorkEventArgs was supplied.
                return (_e != null) ? _e.Argument : null;
            }
        }

        /// <summary>
        /// DoWorkEventArgs.Resultプロパティ
        /// </summary>
        public Object Result
        {
            get
            {
                return (_e != null) ? _e.Result : null;
            }
            set
            {
                // With no event args the assignment is silently dropped, so a Result set through
                // Empty is lost.
                if (_e != null)
                {
                    _e.Result = value;
                }
            }
        }

        /// <summary>
        /// キャンセルを要求受付時はtrue、そうでないときはfalseを返す。
        /// (BackgroundWorker.CancellationPendingプロパティ)
        /// </summary>
        /// <returns>参考プロパティ。内容を参照されたし。</returns>
        public bool IsCancel()
        {
            // All three conditions must hold. If _allowCancel is false, this returns false even
            // while the worker has a pending cancellation request.
            return ((_allowCancel) && (_bw != null) && (_bw.CancellationPending));
        }

        /// <summary>
        /// 進捗状況の通報。BackgroundWorker.ReportProgressメソッド
        /// </summary>
        /// <param name="e">参照したしメソッド</param>
        public void ReportProgress(ProgressChangedEventArgs e)
        {
            if ((_allowReport) && (_bw != null) && (e != null))
            {
                // Only the percentage and UserState are forwarded, not the args object itself.
                // _allowReport is independent of BackgroundWorker.WorkerReportsProgress: if that
                // property is false, ReportProgress throws InvalidOperationException.
                _bw.ReportProgress(e.ProgressPercentage, e.UserState);
            }
        }
    }
}
