/*
 * Produces observation vectors for one 3D marking object. PrepareMakeVector must run first: it
 * hands the root file's font bytes to TakeAllFontBytes and stores the outline-view flag that later
 * MakeVector calls use. MakeVector returns null for objects it cannot vectorise. Otherwise it
 * builds a parameter set, and then, inside a lock and with rented working memory, it loads fonts
 * and runs a trial 3D conversion to check the shapes and general settings. It then runs the real
 * conversion into a static buffer that every instance shares, and copies the result out before the
 * lock is released.
 */
using System.Collections.Generic;
using LmCore.MarkingData;
using LmCore.Utility;

namespace LmVect
{
    /// <summary>
    /// 
    /// </summary>
    public class VectorMaker3D : VectorEngineUser
    {
        /// <summary>
        /// 
        /// </summary>
        private bool _isOutlineView = true;

        /// <summary>
        /// 
        /// </summary>
        public VectorMaker3D()
            : base(FunctionLimitChecker.Current)
        {
        }

        /// <summary>
        /// マーキングデータを準備する
        /// </summary>
        /// <param name="rootFile"></param>
        /// <param name="isOutlineView"></param>
        public void PrepareMakeVector(RootFile rootFile, bool isOutlineView)
        {
            TakeAllFontBytes(rootFile);
            // This flag is read only by the final Obj2Vec3D call. The trial run in
            // Check3dPamameter always passes false.
            _isOutlineView = isOutlineView;
        }

        /// <summary>
        /// ベクター（観察用）を生成する
        /// </summary>
        /// <param name="markFile"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        public TVVector[] MakeVector(RootFile rootFile, MarkingFile markFile, MarkingObjectBase obj)
        {
            // Missing inputs, unmarkable objects, QR codes and an empty font index all return null
            // rather than throwing. Callers must treat null as meaning no vector.
            if(markFile == null || obj == null)
            {
                return null;
            }

            if (!obj.GetIsMarkableResolved())
            {
                return null;
            }

            if (MarkingObjectType.QR_CODE == obj.ObjectType)
            {
                return null;
            }

            if (!IndexedFontBytes.Current.HasItems)
            {
                return null;
            }

            // The same parameter object drives generation and SetProperties, so both use identical
            // values.
            var param = CreateVecLibParameter(rootFile, markFile, obj);
            TVVector[] vector;
            uint vnum;
            MakeVector(markFile, obj, param, out vector, out vnum);

            // SetProperties also runs when the private MakeVector returned early, in which case
            // vector is null.
            SetProperties(obj, param, IndexedFontBytes.Current);
            return vector;
        }

        /// <summary>
        /// ベクター（観察用）を生成する
        /// </summary>
        /// <returns></returns>
        private void MakeVector(
            MarkingFile markFile, MarkingObjectBase obj, VecLibParameter param,
            out TVVector[] vector, out uint vnum)
        {
            // This overload throws on null, unlike the public one, which screens these values
            // first.
            ThrowIf.Null(markFile, "markFile");
            ThrowIf.Null(obj, "obj");
            ThrowIf.Null(param, "param");

            vnum = 0;
            vector = null;

            // Errors are cleared before any step below that can record one.
            ClearVecErrors(obj);
            if (!PrepareTtdFile(obj))
            {
                return;
            }

            // vmem2d and vmem3d are static and shared, so every use of them stays inside this
            // block.
            using (locker.Lock())
            using (VecLibWorkingMemory.Rent())
            {
                var reply = LoadFonts(IndexedFontBytes.Current);
                if (VecReturnCode.Ok != reply)
                {
                    SetVecError(obj, reply);
                    return;
                }

                var group = obj.GetParent<ObjectGroup>();
                var shapes = markFile?.ThreeDimensionalShapes;
                var general = markFile?.General;
                // Returns without recording an error, which leaves vector null and vnum 0.
                if(group == null || shapes == null || general == null)
                {
                    return;
                }

                VectorEngine.SetParameters(param);
                // A failed trial conversion stops the method before the final Set3dPamameter and
                // the real run.
                if (!Check3dPamameter(shapes, general, param, obj))
                {
                    return;
                }
                // Passes false here, whereas the trial run passes true to the same call.
                VectorEngine.Set3dPamameter(shapes, general, param, false);

                // 便宜上VectorEngineSetRootDirectoryでは一般データのファイル保存パスから算出していないので,
                // ここで2d.logファイルのディレクトリを設定する.
                var vecDir = GetVecFilePath(obj);
                VectorEngine.SetLogoDirectoryPath(vecDir);

                // オブジェクトと一般データを TVObject に変換
                TVObject tvObj = new TVObject();
                // The object is packed with the marking area size and its group with the general
                // settings. The engine receives them as group first, then object.
                StructPacking.Repack(ref tvObj, obj, param.MarkingAreaSize);
                TVObject tvGroup = new TVObject();
                StructPacking.Repack(ref tvGroup, group, general);
                TVObject[] tvArray = new[] { tvGroup, tvObj };

                // パラメータ設定
                int orgX = -param.MarkingAreaSize / 2;
                // The origin is the top-left corner of a square area centred on zero. For example,
                // a MarkingAreaSize of 100 gives orgX -50 and orgY 50.
                int orgY = param.MarkingAreaSize / 2;
                VectorEngine.PrepareObj2Vec3D(vmem2d, orgX, orgY, param.ZMin, param.ZMax);

                // ベクター作成
                uint vecNum;
                var ret = VectorEngine.Obj2Vec3D(vmem3d, tvArray, out vecNum, _isOutlineView);

                bool vecOk = SetMakeVectorError(obj, ret, true);
                if (vecOk)
                {
                    vnum = vecNum;
                    // The first vecNum entries are copied out of the shared buffer, because the
                    // next call reuses that buffer.
                    vector = vmem3d.CreateCopy(vecNum);
                }
            }
        }

        /// <summary>
        /// 
        /// </summary>
        /// <param name="shapes"></param>
        /// <param name="general"></param>
        /// <param name="param"></param>
        /// <param name="obj"></param>
        /// <returns></returns>
        private bool Check3dPamameter(IEnumerable<ThreeDimensionalShape> shapes,
            GeneralSetting general,VecLibParameter param, MarkingObjectBase obj)
        {
            // 押す形状のディレクトリを登録する必要があるようだ
            VectorEngine.Set3dPamameter(shapes, general, param, true);

            // 便宜上VectorEngineSetRootDirectoryでは一般データのファイル保存パスから算出していないので,
            // ここで2d.logファイルのディレクトリを設定する.
            var vecDir = GetVecFilePath(obj);
            VectorEngine.SetLogoDirectoryPath(vecDir);

            // オブジェクトと一般データを TVObject に変換
            TVObject tvObj = new TVObject();
            StructPacking.Repack(ref tvObj, obj, param.MarkingAreaSize);
            TVObject tvGroup = new TVObject();
            var group = obj.GetParent<ObjectGroup>();
            StructPacking.Repack(ref tvGroup, group, general);
            TVObject[] tvArray = new[] { tvGroup, tvObj };

            // パラメータ設定
            int orgX = -param.MarkingAreaSize / 2;
            int orgY = param.MarkingAreaSize / 2;
            VectorEngine.PrepareObj2Vec3D(vmem2d, orgX, orgY, param.ZMin, param.ZMax);

            // ベクター作成
            uint vecNum;
            // This trial always runs with outline view off. Only its error check matters, because
            // the vectors it leaves in vmem3d are overwritten by the real run.
            var ret = VectorEngine.Obj2Vec3D(vmem3d, tvArray, out vecNum, false);

            return SetMakeVectorError(obj, ret, false);
        }

        /// <summary>
        /// Allocated once, when the type is initialised, and shared by every instance. Each buffer
        /// holds about 16 MiB of vectors.
        /// </summary>
        static readonly VectorMemory vmem2d = new VectorMemory();
        static readonly VectorMemory vmem3d = new VectorMemory();
    }
}
