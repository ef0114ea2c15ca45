/*
 * Rebuilds the stored vectors of marking objects through the shared vector engine. The entry point
 * takes a marking file, object group or single object and walks every marking object under it,
 * pairing each one with its group's step-and-repeat setting. Each object is then either stepped
 * into repeat vectors by VectorStepper or given a single vector while the counters are advanced
 * and restored around the build. Custom shape and point radiation objects also get one vector per
 * enabled element, built from a clone in which only that element is enabled. Every engine call
 * uses the font set captured at construction and the static vmem2d buffer under
 * VectorEngineUser.locker.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using LmCore.MarkingData;
using LmData;
using LmData.Properties;
using LmCore.Utility;

namespace LmVect
{
    /// <summary>
    /// ベクターエンジンに対して、ベクター作成のためのラッパーを提供します。
    /// </summary>
    internal class VectorMaker2D : VectorEngineUser
    {
        /// <summary>
        /// 文字ベクトルを作成するためのフォントを保持します。
        /// </summary>
        private readonly IndexedFontBytes _targetFontBytes;
        // ベクトル作成用の作業メモリ
        private static readonly VectorMemory vmem2d = new VectorMemory();

        #region - Constructors -

        /// <summary>
        /// <see cref="VectorMaker2D"/> のインスタンスを初期化します。
        /// </summary>
        internal VectorMaker2D()
            : base(FunctionLimitChecker.Current)
        {
            // The default constructor keeps the font set that is current when the instance is
            // created, not when vectors are built.
            _targetFontBytes = IndexedFontBytes.Current;
        }

        /// <summary>
        /// 指定したフォント データを使ってベクターの更新を行います。
        /// </summary>
        /// <param name="fontBytes"></param>
        internal VectorMaker2D(IndexedFontBytes fontBytes)
            : base(FunctionLimitChecker.Current)
        {
            _targetFontBytes = fontBytes;
        }

        #endregion

        #region - Public Methods -

        /// <summary>
        /// 指定されたデータオブジェクトに対応するベクトルを再作成します。
        /// </summary>
        /// <param name="data"><see cref="RootFile"/> 以外のオブジェクト。</param>
        /// <param name="rootFile">ベクトルの再作成対象である <see cref="RootFile"/> オブジェクト。</param>
        internal void ResetVector(MarkingDataBase data, RootFile rootFile)
        {
            // A null argument is ignored, and a RootFile argument is rejected, so only a marking
            // file, an object group or a single object can start a rebuild.
            if (data == null) {
                return;
            }
            if (data is RootFile) {
                throw new InvalidOperationException($"{nameof(RootFile)}は{nameof(this.ResetVector)}の対象にできません。");
            }
            // Fonts are taken from rootFile first, before any object's vector is rebuilt.
            this.TakeAllFontBytes(rootFile);
            var ownerGrp = data.GetParent<MarkingFile>();
            // FindObjects is a lazy iterator, so each object is rebuilt as soon as it is produced.
            foreach (var item in this.FindObjects(data)) {
                MarkingObjectBase obj = item.Item1;
                StepRepeatSetting repeatSetting = item.Item2;
                this.ResetVector(rootFile, ownerGrp, obj, repeatSetting);
            }
        }

        #endregion

        #region - Private Methods -

        /// <summary>
        /// ベクトルオブジェクトを解放して、再作成します。
        /// </summary>
        /// <param name="obj">再作成を行う <see cref="MarkingObjectBase"/> オブジェクトを指定します。</param>
        private void ResetVector(RootFile rootFile, MarkingFile markFile, MarkingObjectBase obj, StepRepeatSetting repeatSetting)
        {
            if (obj == null) {
                return;
            }
            // Composite objects are skipped and keep whatever vectors they already have.
            if (MarkingObjectType.COMPOSITE == obj.ObjectType) {
                return;
            }
            // Without any font data, nothing is rebuilt, properties are not refreshed, and the old
            // vector stays.
            if (_targetFontBytes == null || !_targetFontBytes.HasItems) {
                return;
            }

            VecLibParameter param = this.CreateVecLibParameter(rootFile, markFile, obj);

            // ベクトル要素作成
            if (repeatSetting != null && repeatSetting.Enabled && repeatSetting.Row * repeatSetting.Col <= repeatSetting.MaxStepCount) {
                VectorStepper stepper = new VectorStepper(this, param, rootFile, markFile, repeatSetting);
                stepper.MakeRepeatVectors(obj);
            }
            else {
                if (rootFile != null && markFile != null) {
                    VectorStepper stepper = new VectorStepper(this, param, rootFile, markFile, repeatSetting);
                    // The counters are pushed and advanced to this group before MakeVector, so the
                    // vector uses this group's counter values. They are popped afterwards so the
                    // shared counters return to their earlier state.
                    stepper.PushCounterValues();
                    stepper.CountUpToThisGroup(obj);
                    this.MakeVector(obj, param, out TVVector[] vector, out uint vnum);
                    stepper.PopCounterValues();
                    // Clearing RepeatVectors and the mark-off flag makes the single vector the
                    // object's only vector.
                    obj.RepeatVectors = null; // stepping の解除
                    obj.IsMarkOffBaseVector = false;
                    obj.Vector = vector;
                }
                else {
                    // Without a root or marking file, no counters are advanced and the vector is
                    // built from param alone.
                    this.MakeVector(obj, param, out TVVector[] vector, out uint vnum);
                    obj.RepeatVectors = null; // stepping の解除
                    obj.IsMarkOffBaseVector = false;
                    obj.Vector = vector;
                }
            }

            // プロパティ情報の再設定
            this.SetProperties(obj, param, _targetFontBytes);
            if (obj is CustomShapeObject customShape) {
                this.UpdateCustomShapeElementVectors(customShape, param);
            }
            else if (obj is PointRadiationObject pointRad) {
                this.UpdatePointRadiationElementVectors(pointRad, param);
            }
        }

        /// <summary>
        /// 単数表示にするカスタムシェイプオブジェクトの各要素ベクトルを生成し、各要素にベクトルを突っ込みます。
        /// </summary>
        /// <param name="shapeObj">編集する <see cref="CustomShapeObject"/> オブジェクト</param>
        /// <param name="param"></param>
        /// <remarks>
        /// カスタムシェイプオブジェクトの ベクトル作成を要素単位で行う為の方法です。
        /// 指定した <see cref="CustomShapeObject"/> オブジェクトから作成した新しい <see cref="CustomShapeObject"/> オブジェクトに対して、
        /// その中に存在する <see cref="CustomShapeElement"/> 1つだけを有効にして行き、個々の <see cref="CustomShapeElement"/> オブジェクトに
        /// ベクトルを突っ込む作業を全 <see cref="CustomShapeElement"/> オブジェクトに対して行っていきます。
        /// </remarks>
        private void UpdateCustomShapeElementVectors(CustomShapeObject shapeObj, VecLibParameter param)
        {
            // Enabled flags are changed only on the clone, so the original elements keep their own
            // settings.
            CustomShapeObject vobj = shapeObj.CreateClone<CustomShapeObject>();
            int elemMax = Constants.Default.CustomShapeElementIndexMax;
            // IDs are walked from 0 up to and including the maximum index, and IDs with no element
            // are skipped.
            for (int i = 0; i <= elemMax; ++i) {
                var currentElem = shapeObj.Elements.FirstOrDefault(e => e.ID == i);
                if (currentElem != null) {
                    if (currentElem.IsEnabled) {
                        foreach (var elem in vobj.Elements) {
                            // Only the element with ID i is enabled on the clone, so the vector
                            // built next contains only that element.
                            elem.IsEnabled = (elem.ID == i);
                        }

                        this.MakeVector(vobj, param, out TVVector[] vector, out uint vnum);
                        // If MakeVector fails, the element receives null rather than an empty
                        // array.
                        currentElem.Vector = vector;
                    }
                    else {
                        // Disabled elements get an empty array, so they never keep a stale vector.
                        currentElem.Vector = new TVVector[0];
                    }
                }
            }
        }

        /// <summary>
        /// ポイント放射オブジェクトの各要素ベクトルを生成し、各要素にベクトルを突っ込みます。
        /// </summary>
        /// <param name="pointRadObj">編集する <see cref="PointRadiationObject"/> オブジェクト</param>
        /// <param name="param"></param>
        /// <remarks>
        /// 指定した <see cref="PointRadiationObject"/> オブジェクトから作成した新しい <see cref="PointRadiationObject"/> オブジェクトに対して、
        /// その中に存在する <see cref="PointRadiationElement"/> 1つだけを有効にして行き、個々の <see cref="PointRadiationElement"/> オブジェクトに
        /// ベクトルを突っ込む作業を全 <see cref="PointRadiationElement"/> オブジェクトに対して行っていきます。
        /// </remarks>
        private void UpdatePointRadiationElementVectors(PointRadiationObject pointRadObj, VecLibParameter param)
        {
            // Same per-element pass as for custom shapes, using the point radiation element index
            // limit.
            PointRadiationObject vobj = pointRadObj.CreateClone<PointRadiationObject>();
            int elemMax = Constants.Default.PointRadElementIndexMax;
            for (int i = 0; i <= elemMax; ++i) {
                var currentElem = pointRadObj.Elements.FirstOrDefault(e => e.ID == i);
                if (currentElem != null) {
                    if (currentElem.IsEnabled) {
                        foreach (var elem in vobj.Elements) {
                            // Only the element with ID i stays enabled on the clone while its
                            // vector is built.
                            elem.IsEnabled = (elem.ID == i);
                        }

                        this.MakeVector(vobj, param, out TVVector[] vector, out uint vnum);
                        currentElem.Vector = vector;
                    }
                    else {
                        // Disabled elements get an empty vector array.
                        currentElem.Vector = new TVVector[0];
                    }
                }
            }
        }

        /// <summary>
        /// 指定されたオブジェクトに対応する打刻オブジェクトとステップ&リピート設定情報の一覧を返します。
        /// </summary>
        /// <param name="data">指定されたオブジェクトに対応する打刻オブジェクトとステップ&リピート設定情報の一覧を返します。</param>
        /// <returns>打刻オブジェクトとステップ&リピート設定情報のペアを返します。</returns>
        private IEnumerable<Tuple<MarkingObjectBase, StepRepeatSetting>> FindObjects(MarkingDataBase data)
        {
            // For a marking file, every group's objects are listed, each paired with that group's
            // own repeat setting. Groups whose object list is null are skipped.
            if (data is MarkingFile markingFile) {
                var objectGrpList = markingFile.ObjectGroups;
                if (objectGrpList == null) {
                    yield break;
                }

                foreach (var objGrp in objectGrpList) {
                    var objList = objGrp.MarkingObjects;
                    if (objList == null) {
                        continue;
                    }

                    var repeatSetting = objGrp.FindRepeatSetting();
                    foreach (var item in objList) {
                        yield return Tuple.Create(item, repeatSetting);
                    }
                }
            }
            else if (data is ObjectGroup objectGrp) {
                var objList = objectGrp.MarkingObjects;
                if (objList == null) {
                    yield break;
                }

                // A single group yields all of its objects with one shared repeat setting.
                var repeatSetting = objectGrp.FindRepeatSetting();
                foreach (var item in objList) {
                    yield return Tuple.Create(item, repeatSetting);
                }
            }
            else if (data is MarkingObjectBase markingObj) {
                var ownerGrp = markingObj.GetParent<ObjectGroup>();
                // A lone object uses its parent group's repeat setting, or null when it has no
                // ObjectGroup parent. Any other data type yields nothing.
                var repeatSetting = ownerGrp?.FindRepeatSetting();

                yield return Tuple.Create(markingObj, repeatSetting);
            }
        }

        internal void MakeVector(MarkingObjectBase obj, VecLibParameter param, out TVVector[] vector, out uint vnum)
        {
            // On a failed TTD preparation, a font error or a vector error, the caller receives a
            // null vector and a count of 0.
            vnum = 0;
            vector = null;
            this.ClearVecErrors(obj);
            // PrepareTtdFile runs before the lock is taken. When it fails, vector creation stops
            // without touching the engine.
            if (!this.PrepareTtdFile(obj)) {
                return;
            }
            // 排他的処理
            using (VectorEngineUser.locker.Lock())
            using (var workingMemory = VecLibWorkingMemory.Rent()) {
                // The font set held by this instance is loaded, not IndexedFontBytes.Current, and
                // a failure is recorded on obj.
                VecReturnCode formRet = base.LoadFonts(_targetFontBytes);
                if (formRet != VecReturnCode.VEC_ERR_NONE) {
                    base.SetVecError(obj, formRet);
                    return;
                }
                VectorEngine.SetParameters(param);

                // ロゴファイルのディレクトリパスを取得し、設定
                string path = this.GetVecFilePath(obj);
                // The logo directory is set per object after the parameters, before Obj2Vec2D
                // runs.
                VectorEngine.SetLogoDirectoryPath(path);

                // ベクトル要素作成
                var x = default(TVObject);
                StructPacking.Repack(ref x, obj, param.MarkingAreaSize);
                VecReturnCode retCode = VectorEngine.Obj2Vec2D(vmem2d, x, out uint count);
                // Vectors are copied out of the static vmem2d only on success, and while the lock
                // is still held, because every instance reuses that buffer.
                if (base.SetMakeVectorError(obj, retCode, true)) {
                    vnum = count;
                    vector = vmem2d.CreateCopy(count);
                }
            }
        }
        #endregion
    }
}
