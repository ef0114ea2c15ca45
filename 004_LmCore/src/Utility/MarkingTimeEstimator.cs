/*
 * Estimates, in seconds, how long a marking file takes to mark. The constructor snapshots machine
 * speed limits from the shared editing context and laser settings from the file, and Create
 * returns an instance only if the constructor got far enough to store the file.
 * CalcEstimatedMarkingTime walks each group, array repetition and overwrite pass through
 * CalcMarkingTimeForContinuousMarking down to GetObjectMarkingTime and GetVectorMarkingTime, which
 * add jump, drawing, dwell and segment-start times. _lastPoint carries the head position through
 * that walk so every jump starts where the previous vector ended. Cancellation is polled
 * throughout and reported as NaN.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using LmCore.MarkingData;
using LmCore.Utility;
using System.Windows;
using System.Windows.Media;
using System.Windows.Threading;

namespace LmCore.Utility
{
    /// <summary>
    /// 加工データの加工時間予測を行うクラス
    /// </summary>
    public class MarkingTimeEstimator
    {
        #region メンバ変数

        // 対象データ
        private readonly MarkingFile _file;

        // 暫定最終座標
        private Point _lastPoint;

        /// <summary>
        /// Scan, jump, maximum and minimum speeds are all stored ×1000 from their sources, so they
        /// share one scale when clamped and divided.
        /// </summary>
        private double _scanSpeed;     // [mm/sec]
        private readonly double _jumpSpeed;    // [mm/sec]
        private readonly double _startPointWait;   // [sec]
        private readonly double _maxSpeed;
        private readonly double _minSpeed;
        /// <summary>
        /// When set, replaces each group's own overwrite count.
        /// </summary>
        private int? _overwriteCount;

        // ドットアライメント関連
        private readonly bool _dotAlignment;
        /// <summary>
        /// Used only when _dotAlignment is set, to add half a clamped pulse period at each segment
        /// start.
        /// </summary>
        private readonly double _pulseOffset;   // [nsec]
        private readonly double _minPulse;      // [nsec]
        private readonly double _maxPulse;      // [nsec]

        #endregion


        #region 生成    

        /// <summary>
        /// インスタンスを生成します。
        /// </summary>
        /// <param name="file">対象データ</param>
        /// <returns>生成したインスタンス</returns>
        public static MarkingTimeEstimator Create(MarkingFile file)
        {
            var ret = new MarkingTimeEstimator(file);
            // The constructor stores _file only as its last step, so a null file or an empty model
            // name makes Create return null.
            return ret._file == null ? null : ret;
        }

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="file">対象データ</param>
        private MarkingTimeEstimator(MarkingFile file)
        {
            if (file == null)
            {
                // Returning here leaves every readonly field at its default and _file null.
                return;
            }

            // コンテキスト情報の取得
            var context = ServiceLocator.Instance.GetService<ISharedEditingContextProvider>();
            string modelName = context.GetCurrentMachineModelName();
            if (String.IsNullOrEmpty(modelName))
            {
                return;
            }

            // 機種パラメータの取得
            int VDATASTART_TIME = 200;  // LmControlのdefine.h
            int VDATAEND_TIME = 50;     // LmControlのdefine.h
            // (200 × 2 + 50) × 1e-6 = 0.00045 s, added at every segment start.
            _startPointWait = (VDATASTART_TIME * 2 + VDATAEND_TIME) * 1e-06;
            MachineParameters machineParams = context.GetCurrentMachineParameters();
            _jumpSpeed = machineParams.JumpScanSpeed * 1000;
            _maxSpeed = machineParams.ScanSpeedMax * 1000;
            _minSpeed = machineParams.ScanSpeedMin * 1000;

            // レーザ基本条件の取得
            var laserSetting = file.LaserBaseSetting;
            // Without laser settings _scanSpeed stays 0 and dot alignment off; per-vector speeds
            // are then raised to _minSpeed by the clamp.
            if (laserSetting != null)
            {
                _scanSpeed = laserSetting.ScanSpeed * 1000;
                _dotAlignment = laserSetting.IsAdjustDotAlignment;
                _pulseOffset = laserSetting.PulseCycle3;
                int minPulse, maxPulse;
                // The allowed pulse period range depends on the pulse width; it later clamps the
                // dot-alignment delay.
                machineParams.GetTargetPulseCycleRange(laserSetting.PulseWidth, out minPulse, out maxPulse);
                _minPulse = minPulse;
                _maxPulse = maxPulse;
            }

            _file = file;
        }

        #endregion

        #region プロパティ

        /// <summary>
        /// スキャンスピードの取得または設定
        /// スキャンスピードが未定でも、
        /// 有効な加工時間が得られるようにする
        /// [mm/秒]
        /// </summary>
        public double ScanSpeed
        {
            // The getter undoes the ×1000 scale; setting a value overrides the file's scan speed
            // for later estimates.
            private get { return _scanSpeed * 0.001; }
            set { _scanSpeed = value * 1000.0; }
        }

        /// <summary>
        /// オーバーライト回数
        /// </summary>
        public int? OverwriteCount
        {
            // Null means each group's OverWritingNumOfTimes is used.
            private get { return _overwriteCount; }
            set { _overwriteCount = value; }
        }

        /// <summary>
        /// キャンセル要求のデリゲート
        /// </summary>
        internal Func<bool> IsCancelledDelegate { private get; set; }

        /// <summary>
        /// キャンセルする場合 true.
        /// </summary>
        private bool IsCancelled
        {
            // Without a delegate the estimate is never cancelled; when set, the delegate is called
            // at every check in the loops below.
            get { return IsCancelledDelegate?.Invoke() ?? false; }
        }

        #endregion


        #region プロジェクトに対する全体をスキャニングする時間の計算

        /// <summary>
        /// プロジェクトに対する全体をスキャニングする時間の計算
        /// </summary>
        /// <returns>スキャニング時間 [sec].
        ///          算出中断は double.NaN.</returns>
        internal double CalcEstimatedMarkingTime()
        {
            // Not reachable through Create, which never returns an instance without a file.
            if (_file == null)
            {   // オブジェクトが無い場合
                return 0.0;
            }

            GeneralSetting genSetting = _file.FindGeneralSetting();

            bool is3DMode = genSetting?.Is3DMode ?? false;
            // 3D data returns NaN, the same value as a cancelled run.
            if (is3DMode)
            {  // 対象が3D加工データ
                return double.NaN;
            }

            // 暫定最終座標の初期化
            _lastPoint = new Point(0.0, 0.0);

            double estTime = 0.0;
            ObjectGroup[] grps = _file.FindGroups().ToArray();
            // In continuous trigger mode the whole group list counts as one scan, repeated
            // MinScanningTimes times with ScanningInterval (scaled by 0.001 to seconds) between
            // scans; other modes scan once.
            if (TriggerModeOptions.Continuous == _file.GetTriggerMode())
            {   // 連続印字：トリガモードが連続の場合
                int count = 0;
                double interval = 0.0;
                if (genSetting != null)
                {
                    count = genSetting.MinScanningTimes;                           // 最小スキャン回数
                    interval = genSetting.ScanningInterval * 0.001;     // 最小スキャン間隔 [sec]
                }

                // _lastPoint is not reset between repeated scans, so later scans include the jump
                // from where the previous scan ended.
                estTime += this.CalcMarkingTimeForContinuousMarking(count, interval, GetMarkingTimeFromData, grps, _file);
            }
            else
            {   // ハンド印字：トリガモードが連続以外の場合
                estTime += GetMarkingTimeFromData(grps, _file);
            }

            // 移動時間
            double dist = GeometryHelper.Distance(_lastPoint, new Point(0, 0));
            // Adds the final jump from the last position back to the origin; a zero jump speed
            // drops jump time instead of dividing by zero.
            estTime += (!_jumpSpeed.AreVirtuallyEqual(0.0) ? dist / _jumpSpeed : 0.0);

            // An inner NaN already makes estTime NaN because NaN propagates through addition; this
            // check also catches cancellation signalled after the last inner check.
            if (IsCancelled)
            {   // 加工時間計算が中断された場合
                return double.NaN;
            }
            // Rounds up to the next tenth of a second: 1.23 becomes 12.3, ceiling 13, result 1.3.
            return Math.Ceiling(estTime * 10.0) / 10.0;
        }

        /// <summary>
        /// オブジェクトグループ（オーバーライティングタスク）の加工時間を取得する関数を
        /// （オーバーライドするか）繰り返し呼び出して加工時間を取得する。
        /// </summary>
        /// <typeparam name="TType">オブジェクトグループまたはマーキングオブジェクトの型</typeparam>
        /// <param name="count">印字回数</param>
        /// <param name="interval">間隔 [sec]</param>
        /// <param name="calculator">加工時間を算出する関数</param>
        /// <param name="calculatorTargets">加工時間を算出する対象（オブジェクトグループまたはマーキングオブジェクトの配列）</param>
        /// <param name="parentFile">親の MarkingFile オブジェクト</param>
        /// <returns>算出した加工時間</returns>
        private double CalcMarkingTimeForContinuousMarking<TType>(int count, double interval,
            Func<IEnumerable<TType>, MarkingFile, double> calculator, IEnumerable<TType> calculatorTargets, MarkingFile parentFile)
        {
            ThrowIf.Null(calculator, nameof(calculator));
            ThrowIf.Null(calculatorTargets, nameof(calculatorTargets));

            double estTime = 0.0;
            // At most two passes are computed; the second starts where the first ended, as later
            // passes do, so its time stands in for every later pass.
            double prevEstTime = 0.0;

            // 2スキャン目のスキャン時間を取得する
            for (int i = 1, max = Math.Min(count, 2); i <= max; i++)
            {
                if (IsCancelled)
                {   // 加工時間計算が中断された
                    return double.NaN;
                }

                // Each call moves _lastPoint, so pass order matters.
                double time = calculator(calculatorTargets, parentFile);
                estTime += time;
                if (2 == i)
                {
                    prevEstTime = time;
                }
            }

            // Example: count 5 with pass times t1 and t2 gives t1 + t2 + 3 × t2, plus four
            // intervals; count 1 gives t1 and no interval.
            if (2 < count)
            {   // 最小スキャン回数が３回以上の場合は２回目のスキャン時間を掛ける
                estTime += (prevEstTime * (count - 2));
            }

            // スキャン間隔を足す
            estTime += (interval * (count - 1));

            return estTime;
        }

        /// <summary>
        /// 指定の文字列テキストボックスの範囲内でスキャンする時間の計算
        /// 文字列テキストボックスを繰り返しスキャンする場合、印字オーバーライド数が増えればより長い時間が返される
        /// </summary>
        /// <param name="objectGroups">目的のオブジェクトグループ</param>
        /// <param name="parentFile">親の MarkingFile オブジェクト</param>
        /// <returns>スキャニング時間 [sec]
        ///          算出中断は double.NaN.</returns>
        private double GetMarkingTimeFromData(IEnumerable<ObjectGroup> objectGroups, MarkingFile parentFile)
        {
            double estTime = 0.0;

            foreach (ObjectGroup grp in objectGroups)
            {
                if (IsCancelled)
                {   // 加工時間計算が中断された場合
                    return double.NaN;
                }
                // Groups that are not markable add nothing and leave _lastPoint unchanged.
                if (grp.IsMarkable)
                {  // 対象が印字される場合
                    Matrix grpMatrix;
                    int overwriteCount =   (null != OverwriteCount) ? OverwriteCount.Value : grp.OverWritingNumOfTimes;
                    // Scaled by 0.001 into seconds.
                    double intervalTime = grp.OverWritingIntervalTime * 0.001;    // [sec]
                    // The group matrix is built once and reused for every vector of every object
                    // in the group.
                    Transform transform = grp.BuildVectorTransform(parentFile, false);
                    grpMatrix = transform.Value;
                    MarkingObjectBase[] objects = grp.FindObjects().ToArray();

                    // With array drawing on, the group is estimated Row × Col times, repetition i
                    // using each object's i-th RepeatVectors entry; an object with fewer entries
                    // adds nothing for that repetition.
                    if (grp.Enabled)
                    {   // 配列描画有効時
                        int row = grp.Row;
                        int col = grp.Col;
                        int rep = row * col;
                        for (int i = 0; i < rep; i++)
                        {
                            if (IsCancelled)
                            {   // 加工時間計算が中断された場合
                                return double.NaN;
                            }
                            // The lambda reads the loop variable i while running synchronously
                            // inside this iteration, so it sees the current repetition; deferring
                            // the call would break that.
                            Func<IEnumerable<MarkingObjectBase>, MarkingFile, double> calculator =
                                (calculatorTargets, _) =>
                                {
                                    if (null == calculatorTargets)
                                    {
                                        return 0.0;
                                    }
                                    double time = 0.0;
                                    foreach (var obj in calculatorTargets)
                                    {
                                        // Objects that resolve as not markable add no jump or
                                        // drawing time.
                                        if (obj.GetIsMarkableResolved())
                                        {     // オブジェクトが描画対象
                                            if (IsCancelled)
                                            {   // 加工時間計算が中断された場合
                                                return double.NaN;
                                            }

                                            IList<TVVector[]> repVectors = obj.RepeatVectors;
                                            if (repVectors != null && i < repVectors.Count)
                                            {
                                                time += GetObjectMarkingTime(repVectors[i], ref grpMatrix);
                                            }
                                        }
                                    }
                                    return time;
                                };
                            // Each repetition applies the group's overwrite count and interval
                            // separately.
                            estTime += CalcMarkingTimeForContinuousMarking(overwriteCount, intervalTime, calculator, objects, parentFile);
                        }
                    }
                    else
                    {   // 配列描画無効時
                        Func<IEnumerable<MarkingObjectBase>, MarkingFile, double> calculator = (calculatorTargets, _) =>
                        {
                            if (null == calculatorTargets)
                            {
                                return 0.0;
                            }

                            double time = 0.0;
                            foreach (var obj in calculatorTargets)
                            {
                                if (obj.GetIsMarkableResolved())
                                {     // オブジェクトが描画対象
                                    if (IsCancelled)
                                    {   // 加工時間計算が中断された場合
                                        return double.NaN;
                                    }

                                    // Without array drawing each object's single Vector is used.
                                    time += GetObjectMarkingTime(obj.Vector, ref grpMatrix);
                                }
                            }
                            return time;
                        };
                        estTime += CalcMarkingTimeForContinuousMarking(overwriteCount, intervalTime, calculator, objects, parentFile);
                    }
                }
            }

            return estTime;
        }

        /// <summary> 
        /// ベクターデータから描画時間を取得
        /// </summary>
        /// <param name="vector">ベクターデータ</param>
        /// <param name="matrix">変換行列</param>
        /// <returns>スキャニング時間 [sec]
        ///          算出中断は double.NaN.</returns>
        private double GetObjectMarkingTime(TVVector[] vector, ref Matrix matrix)
        {
            if (null == vector)
            {
                return 0.0;
            }

            double totalTime = 0.0; // 加工時間
            uint prevSegmentNo = 0;
            for (int i = 0; i < vector.Length; i++)
            {   // 格納されているベクトル毎に処理

                if (IsCancelled)
                {   // 加工時間計算が中断された場合
                    return double.NaN;
                }

                // A segment starts at the first vector and wherever segmentNo changes, so
                // consecutive vectors sharing a number pay the start wait once.
                if (i == 0 || vector[i].segmentNo != prevSegmentNo)
                {   // スタートポイントの処理
                    totalTime += _startPointWait;
                    if (_dotAlignment)
                    {
                        // Example: mod.pulse 2000 with _pulseOffset 50 gives 2 × 50 = 100, clamped
                        // into _minPulse.._maxPulse, divided by 1e9 into seconds, and half of it
                        // is added.
                        double dotAlignTime = Convert.ToDouble(vector[i].mod.pulse) * 0.001;
                        dotAlignTime *= _pulseOffset;
                        dotAlignTime = Math.Min(_maxPulse, Math.Max(_minPulse, dotAlignTime));
                        dotAlignTime /= Math.Pow(10, 9);
                        totalTime += dotAlignTime / 2.0;
                    }
                    prevSegmentNo = vector[i].segmentNo;
                }

                // A mod.speed of 1000 means the full scan speed and 500 half of it; the result is
                // then clamped between the machine minimum and maximum.
                double vSpeed = vector[i].mod.speed * 0.001;    // パーセント
                double markSpeed = _scanSpeed * vSpeed;     // 速度[mm/sec]
                markSpeed = Math.Min(_maxSpeed, Math.Max(_minSpeed, markSpeed));    // 速度のリミッターを掛ける

                // ベクター毎の処理
                totalTime += GetVectorMarkingTime(markSpeed, ref vector[i], ref matrix);
            }

            return totalTime;
        }

        /// <summary>
        /// 線分/ｽﾌﾟﾗｲﾝ線/指定文字列1文字のマーキング時間を取得します。
        /// </summary>
        /// <param name="markSpeed">スキャンスピード。</param>
        /// <param name="vec">線分/ｽﾌﾟﾗｲﾝ線/指定文字列</param>
        /// <param name="matrix">変換行列。</param>
        /// <returns>スキャン時間 [sec]</returns>
        private double GetVectorMarkingTime(double markSpeed, ref TVVector vec, ref Matrix matrix)
        {
            double time = 0; // 加工時間
            double jumpLength = 0;      // ジャンプ（座標移動）
            double movingLength = 0; // 線長

            Point startPoint;
            Point endPoint;
            Point startControlPoint;
            Point endControlPoint;
            // Each point is mapped through the group matrix and rounded away from zero before
            // lengths are measured; unlisted types add nothing.
            switch (vec.type)
            {
                // A line jumps from _lastPoint to its start, draws to its end and leaves the head
                // there.
                case VVectorType.Line:   // 線分
                    startPoint = matrix.Transform(vec.data.line.p0.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    endPoint = matrix.Transform(vec.data.line.p1.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    jumpLength = GeometryHelper.Distance(_lastPoint, startPoint);
                    movingLength = GeometryHelper.Distance(startPoint, endPoint);
                    _lastPoint = endPoint;     // 暫定最終座標の更新
                    break;
                // The first spline piece pays the jump and measures its curve over the parameter
                // range -1..0, but does not move _lastPoint.
                case VVectorType.SplineStart:    // スプライン開始
                    startPoint = matrix.Transform(vec.data.spline.p0.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    endPoint = matrix.Transform(vec.data.spline.p1.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    startControlPoint = matrix.Transform(vec.data.spline.p2.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    endControlPoint = matrix.Transform(vec.data.spline.p3.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    jumpLength = GeometryHelper.Distance(_lastPoint, startPoint);
                    movingLength = SplineLength.CalcSplineLength(startPoint, endPoint, startControlPoint, endControlPoint, -1.0, 0.0);
                    break;
                // Middle pieces add drawn length over 0..1 and no jump.
                case VVectorType.SplineMiddle:   // スプライン中分割点
                    startPoint = matrix.Transform(vec.data.spline.p0.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    endPoint = matrix.Transform(vec.data.spline.p1.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    startControlPoint = matrix.Transform(vec.data.spline.p2.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    endControlPoint = matrix.Transform(vec.data.spline.p3.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    movingLength = SplineLength.CalcSplineLength(startPoint, endPoint, startControlPoint, endControlPoint, 0.0, 1.0);
                    break;
                // The last piece measures 1..2 and moves _lastPoint to its end, so the next jump
                // starts from the end of the whole spline.
                case VVectorType.SplineEnd:      // スプライン終了
                    startPoint = matrix.Transform(vec.data.spline.p0.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    endPoint = matrix.Transform(vec.data.spline.p1.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    startControlPoint = matrix.Transform(vec.data.spline.p2.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    endControlPoint = matrix.Transform(vec.data.spline.p3.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    movingLength = SplineLength.CalcSplineLength(startPoint, endPoint, startControlPoint, endControlPoint, 1.0, 2.0);
                    _lastPoint = endPoint;     // 暫定最終座標の更新
                    break;
                // Unlike the spline fields, bezier keeps its end point in p3, with p1 and p2 as
                // control points.
                case VVectorType.Bezier:   // ベジエ
                    startPoint = matrix.Transform(vec.data.bezier.p0.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    startControlPoint = matrix.Transform(vec.data.bezier.p1.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    endControlPoint = matrix.Transform(vec.data.bezier.p2.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    endPoint = matrix.Transform(vec.data.bezier.p3.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    jumpLength = GeometryHelper.Distance(_lastPoint, startPoint);
                    movingLength = SplineLength.CalcBezierLength(startPoint, startControlPoint, endControlPoint, endPoint);
                    _lastPoint = endPoint;     // 暫定最終座標の更新
                    break;
                // A spot has no drawn length; it adds a jump plus its dwell time, converted from
                // microseconds.
                case VVectorType.Spot:   // 停止
                    startPoint = matrix.Transform(vec.data.spot.p.ToWindowsPoint()).Round(MidpointRounding.AwayFromZero);
                    jumpLength = GeometryHelper.Distance(_lastPoint, startPoint);
                    _lastPoint = startPoint;     // 暫定最終座標の更新
                    time += vec.data.spot.time * 1e-6;  // [ｕsec] → [sec]
                    break;
            }

            // Zero speeds skip the division, so that part adds no time.
            time += (!_jumpSpeed.AreVirtuallyEqual(0.0) ? jumpLength / _jumpSpeed : 0.0);           // 移動時間
            time += (!markSpeed.AreVirtuallyEqual(0.0) ? movingLength / markSpeed : 0.0);   // 線描画

            return time;
        }

        /// <summary>
        /// マーキング時間概算に対応しているかどうかを取得します
        /// </summary>
        /// <param name="rootFile"></param>
        /// <param name="markFile"></param>
        /// <returns></returns>
        public static bool IsSupported(RootFile rootFile, MarkingFile markFile)
        {
            // Supported only for a non-null 2D file that the function limits allow and whose
            // flying mode is STILL.
            if (null == markFile)
            {   // オブジェクトが無い場合
                return false;
            }

            // 機能制限で対応しない場合
            if (FunctionLimitChecker.Current.IsNotSupported(FunctionLimitKeys.FLK_MARKINGTIMEESTIMATION))
            {
                return false;
            }

            GeneralSetting genSetting = markFile.FindGeneralSetting();

            bool is3DMode = genSetting?.Is3DMode ?? false;
            if (is3DMode)
            {  // 対象が3D加工データ
                return false;
            }

            // rootFile is passed on to resolve the file's flying mode.
            byte flyingMode = (byte)markFile.GetFlyingMode(rootFile);
            if (flyingMode != (byte)FlyingModeOptions.STILL)
            {   // オブジェクト位置補正有効の場合
                return false;
            }

            return true;
        }

        /// <summary>
        /// マーキング時間概算が実行できるかどうかを取得します
        /// </summary>
        /// <param name="markFile"></param>
        /// <returns></returns>
        public static bool CanCompute(MarkingFile markFile)
        {
            if (null == markFile)
            {
                return false;
            }

            // The first object reporting instance error "E2610" makes the result false, and the
            // loop stops there.
            bool result = true;
            foreach (MarkingObjectBase markingObjectBase 
                in markFile.FindObjects((MarkingObjectBase o) => { return o.HasInstanceError("E2610"); }))
            {
                result = false;
                break;
            }

            return result;
        }

        #endregion
    }
}
