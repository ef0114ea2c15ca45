/*
 * Builds the step-and-repeat tile vectors for one marking object. At construction it gathers
 * counters and lots into 32-slot arrays indexed by ID, with root settings overriding file
 * settings, and computes a bitmask of linked counters for each counter. MakeRepeatVectors
 * snapshots the counters and advances them through the groups that precede the object's group. It
 * then walks the grid in row-major or column-major order, building each tile's vector with its
 * fine adjustments and counting up after each tile. Finally it restores the counters and resets
 * LaserPowerAdjust. Before every generation, current counter values and lot strings are written
 * into the shared _param.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmVect
{
    /// <summary>
    /// 
    /// </summary>
    internal class VectorStepper
    {
        #region Nested Types

        /// <summary>
        /// 
        /// </summary>
        private struct TStepAdjustParam
        {
            /// <summary>
            /// Set by a MarkOff fine adjustment. The + operator never changes it.
            /// </summary>
            public bool MarkOff { get; set; }
            public int X { get; set; }
            public int Y { get; set; }
            public int Z { get; set; }
            public int Angle { get; set; }
            public int Power { get; set; }

            /// <summary>
            /// The struct is passed by value, so the offsets and power are added to a copy. For
            /// example, X 10 plus a setting with X 5 returns X 15.
            /// </summary>
            public static TStepAdjustParam operator +(TStepAdjustParam param, StepAdjustSetting setting)
            {
                param.X += setting.X;
                param.Y += setting.Y;
                param.Z += setting.Z;
                param.Angle += setting.Angle;
                param.Power += setting.Power;

                return param;
            }
        }

        #endregion

        #region Constants

        /// <summary>
        /// カウンタの最大登録数
        /// </summary>
        const int CounterMaxCount = 32;

        /// <summary>
        /// ロット条件の最大登録数
        /// </summary>
        const int LotSettingsMaxCount = 32;

        #endregion

        #region Fields

        /// <summary>
        /// Builds the first vector and every regenerated tile vector.
        /// </summary>
        readonly VectorMaker2D _vmaker;
        /// <summary>
        /// Shared with _vmaker. Counter values, lot strings, laser power and scan speed in it are
        /// overwritten before each generation.
        /// </summary>
        readonly VecLibParameter _param;
        readonly RootFile _root;
        readonly MarkingFile _file;
        /// <summary>
        /// Drives the grid. Its LaserPowerAdjust is set per tile and reset to 1.0 after each run.
        /// </summary>
        readonly StepRepeatSetting _repeat;
        readonly WeekSetting _week;

        /// <summary>
        /// Indexed by ID. After construction every counter slot is filled, but lot slots with no
        /// setting stay null.
        /// </summary>
        FunctionCounterSetting[] _counters;
        FunctionLotSetting[] _lotSettings;

        /// <summary>
        /// The snapshot written by PushCounterValues and read back by PopCounterValues.
        /// </summary>
        int[] _counterBackupValues;

        // 各カウンタを使用しているカウンタIDのフラグ
        uint[] _counterRelations;

        // グループが使用しているカウンタのフラグ
        uint _relatedCounters;

        /// <summary>
        /// Signed pitches from SetStepValue, multiplied by the row and column index when tiles are
        /// moved.
        /// </summary>
        int _rowStep;
        int _colStep;

        /// <summary>
        /// True when marked-off tiles still advance counters in AddStepVector.
        /// </summary>
        bool _countMarkOff;

        #endregion

        /// <summary>
        /// 
        /// </summary>
        /// <param name="vmaker"></param>
        /// <param name="param"></param>
        /// <param name="root"></param>
        /// <param name="file"></param>
        /// <param name="repeat"></param>
        public VectorStepper(
            VectorMaker2D vmaker,
            VecLibParameter param,
            RootFile root,
            MarkingFile file,
            StepRepeatSetting repeat)
        {
            _vmaker = vmaker;
            _param = param;
            _root = root;
            _file = file;
            _repeat = repeat;

            // _param must already be assigned, because default counters take their start values
            // from it.
            SetupSettingsArray(root, file);
            // Reads the filled _counters array, so this call must follow SetupSettingsArray.
            SetupCounterRelations();

            // Lot strings always get a week setting, even when the root has none or the root is
            // null.
            _week = root?.Week != null ? root.Week : new WeekSetting(null);
        }

        /// <summary>
        /// カウンタとロットのデータを整理します
        /// </summary>
        /// <param name="root"></param>
        /// <param name="file"></param>
        void SetupSettingsArray(RootFile root, MarkingFile file)
        {
            // 両方のデータを対象に、カウンタとロットを設定配列に設定していく。
            _counters = new FunctionCounterSetting[CounterMaxCount];
            _lotSettings = new FunctionLotSetting[LotSettingsMaxCount];

            if (file != null)
            {
                // File settings are read first and root settings second, so a root entry replaces
                // a file entry with the same ID. IDs are used directly as indexes, so an ID
                // outside 0 to 31 throws IndexOutOfRangeException.
                foreach (var cs in file.Settings.OfType<FunctionCounterSetting>())
                {
                    // Counters are cloned so that counting here never alters the stored settings.
                    // Lots are kept by reference because they are only read.
                    _counters[cs.ID] = cs.CreateClone<FunctionCounterSetting>();
                }

                foreach (var ls in file.Settings.OfType<FunctionLotSetting>())
                {
                    _lotSettings[ls.ID] = ls;
                }
            }

            if (root != null)
            {
                foreach (var cs in root.Settings.OfType<FunctionCounterSetting>())
                {
                    _counters[cs.ID] = cs.CreateClone<FunctionCounterSetting>();
                }

                foreach (var ls in root.Settings.OfType<FunctionLotSetting>())
                {
                    _lotSettings[ls.ID] = ls;
                }
            }

            // 未設定領域に既定値を設定しておく
            for (int i = 0; i < CounterMaxCount; ++i)
            {
                // Filling every empty slot means later loops and chain walks never meet a null
                // counter.
                if (_counters[i] == null)
                {
                    _counters[i] = new FunctionCounterSetting(null)
                    {
                        ID = i,
                        CurrentValue = (int)_param.CounterValues[i]
                    };
                }
            }
        }

        /// <summary>
        /// 各カウンタ間の参照関係を算出します
        /// </summary>
        void SetupCounterRelations()
        {
            // Bit j of _counterRelations[i] ends up set when counters i and j are linked through
            // source chains. Counting one of them then counts the whole linked set.
            _counterRelations = new uint[CounterMaxCount];
            for (int i = 0; i < _counters.Length; ++i)
            {
                // First pass: each counter sets its own bit and adds that bit to every counter up
                // its source chain. For example, with 1 triggered, 2 sourced from 1 and 3 sourced
                // from 2, this gives 1 = {1,2,3}, 2 = {2,3} and 3 = {3}.
                _counterRelations[i] |= (uint)(1 << i);

                var checkedIds = new List<int>();
                if (_counters[i] != null)
                {
                    // The walk ends at a trigger-sourced or self-sourced counter (where
                    // GetSourceCounter returns null), or when the chain returns to counter i.
                    for (var src = GetSourceCounter(_counters[i]); null != src && src != _counters[i]; src = GetSourceCounter(src))
                    {
                        if (checkedIds.Contains(src.ID))
                        {
                            // すでにチェック済みのIDが繰り返されるということは、輪状に参照している状態
                            // ので、以降の処理は切り上げ最初のカウンタだけを使う
                            break;
                        }

                        // すでに参照されているカウンタを使用しているカウンタはすべて参照しているため、
                        // そのカウンタが経由して参照している全カウンタ情報を自身に加え、加えられたカウンタ側にも書き込む
                        _counterRelations[src.ID] |= (uint)(1 << i);
                        checkedIds.Add(src.ID);
                    }
                }
            }

            // Second pass: each counter merges the masks of all its sources. In the example, 2 and
            // 3 both become {1,2,3}, and siblings sharing a source also reach each other.
            for (int i = 0; i < _counters.Length; ++i)
            {
                if (_counters[i] != null)
                {
                    var src = GetSourceCounter(_counters[i]);
                    var checkedIds = new List<int>();
                    while (null != src && src != _counters[i])
                    {
                        if (checkedIds.Contains(src.ID))
                        {
                            // すでにチェック済みのIDが繰り返されるということは、輪状に参照している状態
                            // ので、以降の処理は切り上げ最初のカウンタだけを使う
                            break;
                        }

                        // All sources' masks are merged, so the ascending loop order does not
                        // change the result.
                        _counterRelations[i] |= _counterRelations[src.ID];
                        checkedIds.Add(src.ID);
                        src = GetSourceCounter(src);
                    }
                }
            }
        }

        /// <summary>
        /// オブジェクトのタイルベクター配列を作成します
        /// </summary>
        /// <param name="obj"></param>
        internal void MakeRepeatVectors(MarkingObjectBase obj)
        {
            // The snapshot is taken before any counting. PopCounterValues therefore undoes both
            // the advance for earlier groups and the per-tile counts.
            PushCounterValues();

            CountUpToThisGroup(obj);
            var group = obj.GetParent<ObjectGroup>();
            // Must be set before the grid walk, because AddStepVector counts with this mask.
            _relatedCounters = GetAllRelatedCounters(group);

            // ベースベクター作成位置を算出
            int index = CalcBaseVectorIndex(_repeat);

            TVVector[] baseVector;
            bool isMarkOffBaseVector;
            // Also fills obj.RepeatVectors. The out values describe only the tile at the base
            // position.
            MakeRepeatVectorsMatrixStyle(obj, index, out baseVector, out isMarkOffBaseVector);

            // Restoring the counters makes repeated calls start from the same counter state.
            PopCounterValues();

            // ベースベクターの作成に使用されたレーザーパワー値を戻す
            _repeat.LaserPowerAdjust = 1.0;

            obj.IsMarkOffBaseVector = isMarkOffBaseVector;
            obj.Vector = baseVector;
        }

        /// <summary>
        /// タイルベクターを作る前に、カウンタを、このグループを実行するまでに進めておく
        /// </summary>
        /// <param name="obj"></param>
        internal void CountUpToThisGroup(MarkingObjectBase obj)
        {
            // Groups are walked in file order up to the object's group. If that group is not in
            // the list, every qualifying group is counted.
            var baseGroup = obj.GetParent<ObjectGroup>();
            var file = obj.GetParent<MarkingFile>();
            if (null != file)
            {
                foreach (var group in file.ObjectGroups)
                {
                    if (group == baseGroup)
                    {
                        // 対象を追い越したら終わり
                        break;
                    }

                    // 対象の前にあるグループで、カウントアップが設定されているグループがあれば、それを実行する
                    // マーキング不可はマーキングしていないのでカウントアップしない姿勢とする
                    if (group.IsMarkable && group.Enabled && (group.CountUpEachStep))
                    {
                        // Uses the mask of the earlier group itself, not that of the object's
                        // group.
                        uint relatedCounters = GetAllRelatedCounters(group);
                        if (group.MarkingOffCountAction == false)
                        {
                            // マーキング無しはカウントしない設定がある場合

                            StepRepeatSetting stepRepeat = group.FindRepeatSetting();
                            for (int row = 0; row < (group.Row); row++)
                            {
                                for (int col = 0; col < (group.Col); col++)
                                {
                                    // 位置補正の値でマーキング無しかどうかを調べ、カウントしなければならないかどうか調べる
                                    TStepAdjustParam fineAdjParam = CalcFineAdjParam(stepRepeat, row, col);
                                    // For example, a 2×3 group with one MarkOff tile advances its
                                    // counters 5 times here, and 6 times under the else branch.
                                    if (false == fineAdjParam.MarkOff)
                                    {
                                        CountUp(relatedCounters);
                                    }
                                }
                            }
                        }
                        else
                        {
                            // マーキング無しもカウントする設定がある場合
                            int repeat = group.Row * group.Col;
                            for (int i = 0; i < repeat; i++)
                            {
                                CountUp(relatedCounters);
                            }
                        }
                    }
                }
            }

            // 結果は_paramに記述
            foreach (var counter in _counters)
            {
                if (counter != null)
                {
                    // Counters are written before lots because lot strings are computed from
                    // _param.CounterValues.
                    _param.CounterValues[counter.ID] = (uint)counter.CurrentValue;
                }
            }
            foreach (var lot in _lotSettings)
            {
                if (lot != null)
                {
                    _param.LotStrings[lot.ID] = LotFunction.GetLotString(
                        InnerClock.MarkingDate, _root, _file, lot, _week, _param.CounterValues);
                }
            }
        }

        /// <summary>
        /// Top anchors give a negative row pitch and right anchors a negative column pitch, so
        /// tiles move away from the anchor corner. For example, LeftTop with RowStep 500 and
        /// ColStep 300 moves row 2, column 1 to X 300, Y -1000.
        /// </summary>
        static void SetStepValue(StepRepeatSetting setting, out int rowStep, out int colStep)
        {
            switch (setting.BasePosition)
            {
                case StepRepeatAnchor.LeftTop:
                    rowStep = -setting.RowStep;
                    colStep = setting.ColStep;
                    break;

                case StepRepeatAnchor.RightTop:
                    rowStep = -setting.RowStep;
                    colStep = -setting.ColStep;
                    break;

                case StepRepeatAnchor.LeftBottom:
                    rowStep = setting.RowStep;
                    colStep = setting.ColStep;
                    break;

                case StepRepeatAnchor.RightBottom:
                    rowStep = setting.RowStep;
                    colStep = -setting.ColStep;
                    break;

                default:
                    // Any anchor value outside the four corners is rejected.
                    throw new ArgumentException();
            }
        }

        /// <summary>
        /// 繰り返し縦横位置補正の補正値を算出
        /// </summary>
        /// <param name="repeatSetting"></param>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <returns></returns>
        static TStepAdjustParam CalcFineAdjParam(StepRepeatSetting repeatSetting, int row, int col)
        {
            var param = new TStepAdjustParam();

            // これに渡される row( y,0or1～)・col( x,0or1～)は 0～(Row-1)・0～(Col-1)値です
            // 1～に変換して適用
            ++row;
            ++col;

            // Every matching setting applies in list order: Adjust entries add up and any MarkOff
            // entry flags the tile. For example, a Rows entry for rows 1 to 2 with X 10 plus a
            // Single entry at row 2, column 3 with X 5 give X 15 for zero-based row 1, column 2.
            foreach (var fineAdjSetting in repeatSetting.FineAdjustment)
            {
                bool apply = false;
                switch (fineAdjSetting.TargetKind)
                {
                    case StepAdjustTargetKind.Single:
                        apply = (row == fineAdjSetting.TargetRow && col == fineAdjSetting.TargetCol);
                        break;
                    case StepAdjustTargetKind.Rows:
                        // Row and column ranges are inclusive at both ends.
                        apply = (fineAdjSetting.StartRow <= row && row <= fineAdjSetting.EndRow);
                        break;
                    case StepAdjustTargetKind.Cols:
                        apply = (fineAdjSetting.StartCol <= col && col <= fineAdjSetting.EndCol);
                        break;
                    case StepAdjustTargetKind.Rect:
                        apply = (fineAdjSetting.StartRow <= row && row <= fineAdjSetting.EndRow
                            && fineAdjSetting.StartCol <= col && col <= fineAdjSetting.EndCol);
                        break;
                }
                if (apply)
                {
                    switch (fineAdjSetting.AdjustKind)
                    {
                        case StepAdjustKind.Adjust:
                            param += fineAdjSetting;
                            break;
                        case StepAdjustKind.MarkOff:
                            param.MarkOff = true;
                            break;
                        // Any other adjust kind leaves the tile unchanged.
                        default:
                            break;
                    }
                }
            }
            return param;
        }

        /// <summary>
        /// カウンタの値を別途保存しておきます
        /// </summary>
        internal void PushCounterValues()
        {
            // A new array is created on each call, so only the latest snapshot survives.
            // PopCounterValues must follow a Push, or it indexes a null array.
            _counterBackupValues = new int[_counters.Length];

            for (int i = 0; i < _counters.Length; ++i)
            {
                if (_counters[i] != null)
                {
                    _counterBackupValues[i] = _counters[i].CurrentValue;
                }
            }
        }

        /// <summary>
        /// 保存したカウンタの値を戻します
        /// </summary>
        internal void PopCounterValues()
        {
            for (int i = 0; i < _counters.Length; ++i)
            {
                if (_counters[i] != null)
                {
                    _counters[i].CurrentValue = _counterBackupValues[i];
                }
            }
        }

        /// <summary>
        /// タイルベクター配列を作成する
        /// </summary>
        /// <param name="obj">処理中のマーキング対象</param>
        /// <param name="baseVectorIndex"></param>
        void MakeRepeatVectorsMatrixStyle(
            MarkingObjectBase obj, int baseVectorIndex, out TVVector[] baseVector, out bool isMarkOffBaseVector)
        {
            baseVector = null;
            isMarkOffBaseVector = false;

            // The pitch and the mark-off counting rule are recomputed from _repeat on every call.
            SetStepValue(_repeat, out _rowStep, out _colStep);

            _countMarkOff = (_repeat.MarkingOffCountAction == StepRepeatCountOption.CountMarkOffStep);

            // 1つ目のベクターを作る
            TVVector[] vector;
            int length;
            uint vnum;
            // Built with the counter values that CountUpToThisGroup left in _param. Tiles reuse
            // clones of it unless AddStepVector regenerates.
            _vmaker.MakeVector(obj, _param, out vector, out vnum);
            length = _repeat.Row * _repeat.Col;
            // Slots are filled in visit order and only for marked tiles, so each marked-off tile
            // leaves a null slot at the end.
            obj.RepeatVectors = new TVVector[length][];
            if (0 < length)
            {
                // 要素数が１以上の場合だけ、リピート処理が必要なので、inner で設定
                int step = 0;
                // step counts stored vectors and num counts visited tiles. The base vector comes
                // from the tile whose visit number equals baseVectorIndex.
                int num = 0;

                // 縦列が逆方向にカウントされるかどうか設定
                bool isReverseRow = IsReverseRow(_repeat.BasePosition, _repeat.CountStartPosition);
                // 横列が逆方向にカウントされるかどうか設定
                bool isReverseCol = IsReverseCol(_repeat.BasePosition, _repeat.CountStartPosition);

                int row = _repeat.Row;
                int col = _repeat.Col;

                if (StepRepeatMarkDirection.Horizontal == _repeat.MarkingDirection)
                {
                    // 行優先（縦位置が最初に決まり、そこから横位置が変わっていく）
                    for (int y = 0; y < row; ++y)
                    {
                        // CalcIndex turns the visit order into a grid position, so a reversed axis
                        // starts from its far end.
                        int ypos = CalcIndex(y, row, isReverseRow);
                        for (int x = 0; x < col; ++x)
                        {
                            int xpos = CalcIndex(x, col, isReverseCol);

                            bool isMakeBaseVector = (num == baseVectorIndex);

                            TVVector[] addedVector;
                            bool vecIsMarkOff;
                            // ypos is passed as the row i and xpos as the column j.
                            AddStepVector(obj, vector, ref step, ypos, xpos, isMakeBaseVector,
                                out addedVector, out vecIsMarkOff);

                            if (isMakeBaseVector)
                            {
                                // ベースのベクターを返すようにする
                                baseVector = addedVector;
                                isMarkOffBaseVector = vecIsMarkOff;
                            }

                            ++num;
                        }
                    }
                }
                else
                {
                    // 列優先（横位置が最初に決まり、そこから縦位置が変わっていく）
                    for (int x = 0; x < col; ++x)
                    {
                        int xpos = CalcIndex(x, col, isReverseCol);
                        for (int y = 0; y < row; ++y)
                        {
                            int ypos = CalcIndex(y, row, isReverseRow);

                            bool isMakeBaseVector = (num == baseVectorIndex);

                            TVVector[] addedVector;
                            bool vecIsMarkOff;
                            AddStepVector(obj, vector, ref step, ypos, xpos, isMakeBaseVector,
                                out addedVector, out vecIsMarkOff);

                            if (isMakeBaseVector)
                            {
                                // ベースのベクターを返すようにする
                                baseVector = addedVector;
                                isMarkOffBaseVector = vecIsMarkOff;
                            }

                            ++num;
                        }
                    }
                }
            }
        }

        /// <summary>
        /// 上下左右の配置位置から、Indexの指定値を求めます
        /// </summary>
        /// <param name="index"></param>
        /// <param name="length"></param>
        /// <param name="isReverse"></param>
        /// <returns></returns>
        static int CalcIndex(int index, int length, bool isReverse)
        {
            if (!isReverse)
            {
                return index;
            }
            // For example, with length 4 and reversal on, index 0 maps to 3 and index 3 maps to 0.
            return (length - 1 - index);
        }

        /// <summary>
        /// 繰り返し開始位置が上にあるかどうか調べる
        /// </summary>
        /// <param name="basePosition"></param>
        /// <returns></returns>
        static bool IsTop(StepRepeatAnchor basePosition)
        {
            return ((StepRepeatAnchor.LeftTop == basePosition) || (StepRepeatAnchor.RightTop == basePosition));
        }

        /// <summary>
        /// 繰り返し開始位置が上にあるかどうか調べる
        /// </summary>
        /// <param name="startPosition"></param>
        /// <returns></returns>
        static bool IsTop(StepRepeatCountAnchorOption startPosition)
        {
            // Both callers handle StepRepeatCountAnchorOption.BasePosition before calling this;
            // for that value it would return false.
            return ((StepRepeatCountAnchorOption.RightTop == startPosition) || (StepRepeatCountAnchorOption.LeftTop == startPosition));
        }

        /// <summary>
        /// 繰り返し開始位置が左にあるかどうか調べる
        /// </summary>
        /// <param name="basePosition"></param>
        /// <returns></returns>
        static bool IsLeft(StepRepeatAnchor basePosition)
        {
            return ((StepRepeatAnchor.LeftTop == basePosition) || (StepRepeatAnchor.LeftBottom == basePosition));
        }

        /// <summary>
        /// 繰り返し開始位置が左にあるかどうか調べる
        /// </summary>
        /// <param name="startPosition"></param>
        /// <returns></returns>
        static bool IsLeft(StepRepeatCountAnchorOption startPosition)
        {
            return ((StepRepeatCountAnchorOption.LeftBottom == startPosition) || (StepRepeatCountAnchorOption.LeftTop == startPosition));
        }

        /// <summary>
        /// 繰り返し基準位置とベースベクター作成位置から、縦方向にカウントするかどうかを調べる
        /// </summary>
        /// <param name="basePosition"></param>
        /// <param name="startPosition"></param>
        /// <returns></returns>
        static bool IsReverseRow(StepRepeatAnchor basePosition, StepRepeatCountAnchorOption startPosition)
        {
            if (StepRepeatCountAnchorOption.BasePosition == startPosition)
            {
                return false;
            }

            // Rows are reversed when the start corner lies on the other vertical side from the
            // anchor. For example, base LeftTop with start LeftBottom reverses rows but not
            // columns.
            return (IsTop(basePosition) != IsTop(startPosition));
        }

        /// <summary>
        /// 繰り返し基準位置とベースベクター作成位置から、横方向にカウントするかどうかを調べる
        /// </summary>
        /// <param name="basePosition"></param>
        /// <param name="startPosition"></param>
        /// <returns>横方向に反転する場合は true を返す</returns>
        static bool IsReverseCol(StepRepeatAnchor basePosition, StepRepeatCountAnchorOption startPosition)
        {
            if (StepRepeatCountAnchorOption.BasePosition == startPosition)
            {
                return false;
            }

            // Columns are reversed when the start corner lies on the other horizontal side from
            // the anchor.
            return (IsLeft(basePosition) != IsLeft(startPosition));
        }

        /// <summary>
        /// 縦横配置に合った、ベースベクターの作成位置を算出する
        /// </summary>
        /// <param name="setting"></param>
        /// <returns></returns>
        static int CalcBaseVectorIndex(StepRepeatSetting setting)
        {
            return CalcBaseVectorIndex(setting.Row, setting.Col, setting.BasePosition,
                setting.CountStartPosition, setting.MarkingDirection);
        }

        /// <summary>
        /// 縦横配置に合った、ベースベクターの作成位置を算出する
        /// </summary>
        /// <param name="row"></param>
        /// <param name="col"></param>
        /// <param name="basePosition"></param>
        /// <param name="startPosition"></param>
        /// <param name="direction"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        static int CalcBaseVectorIndex(
            int row,
            int col,
            StepRepeatAnchor basePosition,
            StepRepeatCountAnchorOption startPosition,
            StepRepeatMarkDirection direction)
        {
            var num = row * col;
            if (0 >= num)
            {
                // An empty or negative-sized grid has no base tile, so it is rejected.
                throw new ArgumentException("(row * col) must be above zero.");
            }

            int pos;
            // pos encodes which axes are reversed: 0 none, 1 rows only, 2 columns only, 3 both.
            // This matches IsReverseRow and IsReverseCol.
            if (StepRepeatCountAnchorOption.BasePosition == startPosition)
            {
                pos = 0;
            }
            else
            {
                bool isBaseLeft = IsLeft(basePosition);
                bool isStartLeft = IsLeft(startPosition);
                bool isBaseTop = IsTop(basePosition);
                bool isStartTop = IsTop(startPosition);
                if (isBaseLeft && isBaseTop)
                {
                    pos = isStartLeft && isStartTop ? 0 : (isStartLeft ? 1 : (isStartTop ? 2 : 3));
                }
                else if (isBaseLeft && !isBaseTop)
                {
                    pos = isStartLeft && isStartTop ? 1 : (isStartLeft ? 0 : (isStartTop ? 3 : 2));
                }
                else if (!isBaseLeft && isBaseTop)
                {
                    pos = isStartLeft && isStartTop ? 2 : (isStartLeft ? 3 : (isStartTop ? 0 : 1));
                }
                else
                {
                    pos = isStartLeft && isStartTop ? 3 : (isStartLeft ? 2 : (isStartTop ? 1 : 0));
                }
            }

            // The result is the visit number at which grid row 0, column 0 is produced, the tile
            // with no step offset. For example, with 3 rows, 4 columns, base LeftTop, start
            // LeftBottom and horizontal order, pos is 1 and the index is 12 - 4 = 8. Visit 8 is y
            // 2, x 0, which CalcIndex maps to row 0, column 0.
            switch (pos)
            {
                case 1: // 縦方向のみ反転
                    {
                        if (StepRepeatMarkDirection.Horizontal != direction)
                        {
                            // 列優先
                            return (row - 1);
                        }

                        // 行優先
                        return (num - col);
                    }
                case 2: // 横方向のみ反転
                    {
                        if (StepRepeatMarkDirection.Horizontal != direction)
                        {
                            // 列優先
                            return (num - row);
                        }

                        // 行優先
                        return (col - 1);
                    }
                case 3: // 縦横とも反転
                    {
                        return (num - 1);
                    }
                default: // 反転なし
                    {
                        return 0;
                    }
            }
        }

        /// <summary>
        /// 指定位置にベクターを配置するアフィン変換を行う場合のステップを追加するプログラムを共通化しました
        /// </summary>
        /// <param name="obj"></param>
        /// <param name="vector"></param>
        /// <param name="step"></param>
        /// <param name="i"></param>
        /// <param name="j"></param>
        /// <param name="isMakeBaseVector"></param>
        void AddStepVector(
            MarkingObjectBase obj, TVVector[] vector, ref int step, int i, int j, bool isMakeBaseVector,
            out TVVector[] addedVector, out bool isMarkOffVector)
        {
            addedVector = null;
            isMarkOffVector = false;

            // Counter values and lot strings are refreshed before generation. Counting happens
            // only after the vector is built, so each tile shows the values from before its own
            // increment.
            foreach (var counter in _counters)
            {
                if (counter != null)
                {
                    _param.CounterValues[counter.ID] = (uint)counter.CurrentValue;
                }
            }
            foreach (var lot in _lotSettings)
            {
                if (lot != null)
                {
                    _param.LotStrings[lot.ID] = LotFunction.GetLotString(
                        InnerClock.MarkingDate, _root, _file, lot, _week, _param.CounterValues);
                }
            }

            var fineAdjParam = CalcFineAdjParam(_repeat, i, j);
            // Power is a per-mille offset from 1.0. For example, Power 50 gives 1.05 and Power
            // -200 gives 0.8.
            _repeat.LaserPowerAdjust = ((double)fineAdjParam.Power + 1000) * 0.001;

            // A marked-off tile is still built when it sits at the base position. Each built
            // vector is rotated by the fine Angle (millidegrees converted to radians), then moved
            // by the pitch times the column j and row i plus the fine X, Y and Z.
            if (!fineAdjParam.MarkOff || isMakeBaseVector)
            {
                var revectors = default(TVVector[]);

                // Regenerates when counters change per tile or when the power differs; otherwise
                // the first vector is cloned.
                if (_repeat.CountUpEachStep || (0 != fineAdjParam.Power))
                {
                    // 各パターンごとにセットされたパワー・スキャンスピードで作る設定
                    // マーキング無しの場合、本来は下記処理は不要（ベクターはヌルのままで返すため）
                    _param.LaserPower = (int)(10 * obj.GetLaserPowerResolved());
                    _param.ScanSpeed = obj.GetScanSpeedResolved();
                    uint num;
                    _vmaker.MakeVector(obj, _param, out revectors, out num);
                }
                else if (vector != null)
                {
                    // 最初に作成したベクターを流用する設定で、作ったベクターがある場合はそれを使う
                    revectors = vector.CreateClone<TVVector[]>();
                }

                // ベクター回転
                revectors.Rotate(GeometryHelper.MdegToRad(fineAdjParam.Angle));
                // ベクター平行移動
                revectors.Move(_colStep * j + fineAdjParam.X, _rowStep * i + fineAdjParam.Y, fineAdjParam.Z);

                // Only marked tiles go into RepeatVectors and advance step. A marked-off base tile
                // is returned through addedVector with its flag set instead.
                if (!fineAdjParam.MarkOff)
                {
                    obj.RepeatVectors[step++] = revectors;
                    addedVector = revectors;
                }
                else
                {
                    // 各部が単一の処理の場合は、ベースベクター取得のときにここが通るが、その場合はマーキング無しにしない
                    // マーキング無しフラグを付けておく
                    addedVector = revectors;
                    isMarkOffVector = true;
                }
            }

            // 指定位置（カウントアップしてプリントは毎回）でカウントする
            // マーキング無しの場合、大きな条件内でカウントアップするかどうかの条件が設定されていて、（そこでカウントアップの処理を行うのが基本）仕様で、
            // それで指定カウントアップ条件か単純カウントアップの場合マーキング無しでもカウントアップしない方が良いと判断する
            if (_repeat.CountUpEachStep && (!fineAdjParam.MarkOff || _countMarkOff))
            {
                // マーキング無しでカウントの指示で、マーキング無しの場合か通常の場合カウントアップ
                CountUp(_relatedCounters);
            }
        }

        /// <summary>
        /// Two passes: every related counter's carry-in is decided from current values first, then
        /// all counters are advanced. In a single pass, a source advanced earlier would already
        /// have wrapped, and its dependants would miss the carry.
        /// </summary>
        void CountUp(uint relatedCountersFlags)
        {
            // このカウンタを参照しているカウンタのキャリーインをチェックしておく
            var relatedCounters = _counters.Where(c => null != c && 1 == ((relatedCountersFlags >> c.ID) & 1));
            foreach (var counter in relatedCounters)
            {
                CheckCarryIn(counter);
            }
            // 最後のカウンタカウントアップは全てのキャリーインをチェックしてから行う
            foreach (var counter in relatedCounters)
            {
                CountUp(counter);
            }
        }

        /// <summary>
        /// 値取得と同時に、カウンタが参照するべきカウンタがあればそのカウンタ
        /// </summary>
        /// <param name="counter"></param>
        /// <returns></returns>
        FunctionCounterSetting GetSourceCounter(FunctionCounterSetting counter)
        {
            // Returns null for a trigger-sourced or self-sourced counter, which ends every chain
            // walk. Otherwise the source is looked up by ID in _counters.
            if ((counter.CountSourceID == FunctionCounterSetting.SOURCE_ID_TRIGGER) || (counter.ID == counter.CountSourceID))
            {
                return null;
            }
            else
            {
                return _counters[counter.CountSourceID];
            }
        }

        /// <summary>
        /// グループで使われるカウンタのフラグ
        /// </summary>
        /// <param name="group"></param>
        /// <returns></returns>
        uint GetAllRelatedCounters(ObjectGroup group)
        {
            uint countersFlag = 0;
            uint extractedLotsFlag = 0;

            // このグループで使われているカウンタを収集
            foreach (var obj in group.MarkingObjects)
            {
                // Text objects report bitmasks of the counters and lots they reference. Composite
                // objects add the masks from their composite data.
                var tileObj = obj as IFunctionTextHandler;
                if (null != tileObj)
                {
                    uint counters, lots;
                    VectorEngine.GetReferenceFunctions(tileObj.Data, out counters, out lots);
                    countersFlag |= counters;
                    extractedLotsFlag |= lots;

                    var compositeObj = obj as IFunctionTextHandlerComposite2D;
                    if (null != compositeObj && compositeObj.IsComposite)
                    {
                        VectorEngine.GetReferenceFunctions(compositeObj.CompositeData, out counters, out lots);
                        countersFlag |= counters;
                        extractedLotsFlag |= lots;
                    }
                }
                else
                {
                    var lookupObj = obj as LookupTextObject;
                    if (null != lookupObj)
                    {
                        var startRowIndex = lookupObj.StartRowIndex;
                        var endRowIndex = lookupObj.EndRowIndex;
                        for (int rowIndex = startRowIndex; rowIndex <= endRowIndex; ++rowIndex)
                        {
                            // Each row in the inclusive range is read from the root list when
                            // ContainsRowIndex reports it as a root row, and from the file list
                            // otherwise, after the row ID is converted to a list index.
                            bool isRoot = LookupListSetting.ContainsRowIndex(rowIndex, true);
                            var list = isRoot ? _root.LookupListSetting.ListItems : _file.LookupListSetting.ListItems;
                            var index = LookupListSetting.ConvertIdToIndex(rowIndex);
                            uint counters, lots;
                            VectorEngine.GetReferenceFunctions(list[index].Data, out counters, out lots);
                            countersFlag |= counters;
                            extractedLotsFlag |= lots;
                        }
                    }
                }
            }

            // 使用ロットの参照元カウンタが記述されているものがあるなら、区別しやすいようフラグを調整しておく
            for (int i = 0; i < LotSettingsMaxCount; ++i)
            {
                bool used = (0 != ((extractedLotsFlag >> i) & 1));
                var lot = _lotSettings[i];
                // A used lot that targets a counter adds that counter. For example, a lot 0
                // targeting counter 5 sets bit 5.
                if (used && (lot != null) && (lot.LotTargetType == LotTarget.COUNTER))
                {
                    countersFlag |= (uint)(1 << lot.TargetID);
                }
            }

            // このグループで使われているカウンタとカウンタ同士の参照でなにか数が足りなくなった事情を、
            // すでに記録した、カウンタ同士の参照情報を使って、このグループが使っているカウンタに足してやる
            uint relatedCounters = 0;
            for (int i = 0; i < CounterMaxCount; ++i)
            {
                bool used = (0 != ((countersFlag >> i) & 1));
                if (used)
                {
                    // Each used counter brings in its whole linked set from SetupCounterRelations.
                    relatedCounters |= _counterRelations[i];
                }
            }

            return relatedCounters;
        }

        /// <summary>
        /// カウンタの値からキャリーインの情報をセットする
        /// </summary>
        /// <param name="counter"></param>
        void CheckCarryIn(FunctionCounterSetting counter)
        {
            bool isCarried = false;
            // A trigger-sourced counter always carries in, so it advances on every count.
            if (counter.CountSourceID == FunctionCounterSetting.SOURCE_ID_TRIGGER)
            {
                // ソースIDが未使用
                isCarried = true;
            }
            else
            {
                // キャリーイン状態かSourceを辿りながらチェック
                var src = GetSourceCounter(counter);
                var checkedIds = new List<int>();
                // Climbs the chain only while each source is about to wrap. For example, if B is
                // sourced from trigger-driven A and A runs 0 to 9 by 1 with current value 9, then
                // 9 + 1 > 9 and A is trigger-sourced, so B carries in, like an odometer digit.
                while ((src != null) && (src != counter) && CheckCarryInNextTime(src))
                {
                    if (checkedIds.Contains(src.ID))
                    {
                        // 輪状に参照している状態なので、トリガーまで辿れずキャリーインしない
                        break;
                    }
                    checkedIds.Add(src.ID);

                    if (src.CountSourceID == FunctionCounterSetting.SOURCE_ID_TRIGGER)
                    {
                        // トリガーをソースとするカウンタまでキャリーインが続いている場合はキャリーインする
                        isCarried = true;
                        break;
                    }

                    src = GetSourceCounter(src);
                }
            }

            counter.CarryIn = isCarried;
        }

        /// <summary>
        /// 基準カウンタが次に呼ばれたときにキャリーインが発動しているかどうか調べているようだ
        /// </summary>
        /// <param name="src"></param>
        /// <returns></returns>
        bool CheckCarryInNextTime(FunctionCounterSetting src)
        {
            // Ascending counters wrap when current plus step exceeds End, and descending ones when
            // current minus step falls below End. When Initial equals End it never reports a wrap.
            if (src.InitialValue < src.EndValue)
            {
                if ((src.CurrentValue + src.StepValue) > src.EndValue)
                {
                    return true;
                }
            }
            else if (src.EndValue < src.InitialValue)
            {
                if ((src.CurrentValue - src.StepValue) < src.EndValue)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// カウンタを進める
        /// </summary>
        /// <param name="counter"></param>
        void CountUp(FunctionCounterSetting counter)
        {
            var isTriggerCounter = (counter.CountSourceID == FunctionCounterSetting.SOURCE_ID_TRIGGER);
            if (isTriggerCounter || counter.CarryIn)
            {
                // トリガーソースが設定されているか、キャリーインがあるのでカウントアップ
                if (counter.InitialValue < counter.EndValue)
                {
                    int nextVal = counter.CurrentValue + counter.StepValue;
                    // For example, with Initial 1, End 5, Step 2 and current 5, the next value 7
                    // is past End, so the counter returns to 1.
                    counter.CurrentValue = nextVal <= counter.EndValue ? nextVal : counter.InitialValue;
                }
                else if (counter.EndValue < counter.InitialValue)
                {
                    int nextVal = counter.CurrentValue - counter.StepValue;
                    // For example, with Initial 9, End 0, Step 3 and current 2, the next value -1
                    // is below End, so the counter returns to 9. When Initial equals End the value
                    // never changes.
                    counter.CurrentValue = counter.EndValue <= nextVal ? nextVal : counter.InitialValue;
                }
            }
        }
    }
}
