/*
 * Sits between marking data and the vector engine. It renders thumbnails and delegates
 * vectorization, function-character decoding, text and barcode measurement, and font checks. The
 * thumbnail methods work in micrometre units: they build a bounding box or fit size, derive a
 * display scale, and render through MarkingDataGeometry into a frozen RenderTargetBitmap at 96
 * DPI. Most other members are thin wrappers that create a fresh VectorEngineUtility or
 * VectorMaker2D for each call, so those engine objects keep no state between calls. The shared
 * state is IndexedFontBytes.Current, which TakeFontBytes, TakeAllFontBytes and ClearFontBytes fill
 * or release. Once loaded, font bytes stay there until they are cleared explicitly.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using LmCore.DrawingMedia;
using System.IO;
using System.Windows.Media.Imaging;
using LmCore.MarkingData;
using LmVect;
using LmData.Properties;
using LmConv;
using OpenCvSharp.Dnn;

namespace LmCore.Utility
{
    /// <summary>
    /// <see cref="VectorEngineUtility"/>クラスや<see cref="LmVect"/>名前空間に含まれるユウティリティクラスの
    /// 拡張メソッドクラス。
    /// </summary>
    public static class VectorHelper
    {
        /// <summary>外字ＯＰの変換実験から算出した補正値</summary>
        public const double FontScale = 1.248780487804878;


        /// <summary>マーキングファイルのサムネイル画像を取得する。</summary>
        /// <param name="file">マーキングファイル</param>
        /// <returns>サムネイル画像</returns>
        public static ImageSource GetThumbnail(MarkingFile file)
        {
            // サムネイル出力に必要な設定を集める

            if (file == null)
            {
                return null;
            }
            // Each missing prerequisite ends with null rather than an exception. The file needs a
            // RootFile parent with MarkerActionSetting, plus General and ExternalOffset.
            // ExternalOffset is read later to decide how block origins are drawn.
            RootFile root = file.GetParent<RootFile>();
            if (root == null)
            {
                return null;
            }
            if (root.MarkerActionSetting == null)
            {
                return null;
            }
            if (file.General == null)
            {
                return null;
            }
            if (file.ExternalOffset == null)
            {
                return null;
            }
            int markingArea;
            // The pattern matches only when the whole null-conditional chain yields an int. A
            // missing checker or missing machine parameters fall through to 0.
            if (FunctionLimitChecker.Current?.MachineParams?.MarkingAreaSize is int i)
            {
                markingArea = i;
            }
            // テスト用コードなどでヌルの場合は 0 を採用する。
            else
            {
                markingArea = 0;
            }
            // The area value is used only as this gate. The fallback 0 therefore means no
            // thumbnail is produced without machine parameters.
            if (markingArea <= 0)
            {
                return null;
            }

            // Set for every object found, even one without vectors. A file whose objects all lack
            // vectors passes this flag but still returns null, because putRect stays empty.
            bool existsObject = false;
            // マーキングファイル内に存在するオブジェクトから、描画範囲の矩形を求める
            Rect putRect = Rect.Empty;
            // マーキンググループループ
            foreach (var group in file.FindGroups())
            {
                // Each object's bounds, including step-repeat copies, are mapped through its
                // group's transform before the union. This keeps putRect in the same space for
                // every group.
                Transform groupTransform = group.BuildVectorTransform(file, true);
                // オブジェクトループ
                foreach (var obj in group.FindObjects())
                {
                    existsObject = true;
                    // Skips objects whose Vector is null or has zero length.
                    if (obj.Vector is not { Length: > 0 })
                    {
                        continue;
                    }

                    // グループの変換を適用してから外接矩形取得
                    if (putRect.IsEmpty)
                    {
                        // The first non-empty bounds seed the rectangle. Later objects are merged
                        // into it with Union.
                        putRect = groupTransform.TransformBounds(GetVectorBoundsIncludingStepRepeat(obj));
                    }
                    else
                    {
                        putRect.Union(groupTransform.TransformBounds(GetVectorBoundsIncludingStepRepeat(obj)));                        
                    }
                }
            }
            // No objects, or objects without vectors, give no thumbnail.
            if (!existsObject || putRect.IsEmpty)
            {
                return null;
            }

            // イメージサイズ
            const int imageSize = 300;
            // The thumbnail is always 300 by 300 pixels, and its centre point is (150, 150).
            Size imageRect = new Size(imageSize, imageSize);

            // 整数に変換しないと、端数がうまれる
            Point ImageBounds
                = new Point((int)(imageRect.Width / 2), (int)(imageRect.Height / 2));

            // マーキングファイルのスケール、起点が中心になるように以下のように求める。
            // 起点から、図形の中心点までの距離(um)を求める。
            // (動作中は起点、中心ともにシステム座標の値である)
            // 得られた距離(um)に今回作成するサムネイル画像の拡大率(個別拡大率)
            // を掛けて、ディスプレイ座標に変換する。（この値を平行移動量とする）
            // 画像の中心に平行移動量分だけ平行移動させれば、マーキングファイルのスケール、起点を
            // 意識したアフィン変換行列が取得できる。
            bool IsBlockOriginIsStandardPos = file.ExternalOffset.CurrentPower == 0;
            
            //用紙サイズ(イメージサイズ)(サムネイル画像Width)
            double objectWidth = Math.Max(putRect.Width, putRect.Height);
            // The larger side of the bounds sets the scale so the whole drawing fits the square.
            // For example, objectWidth 100000 gives 300 / 377.95, about 0.794. Near-zero extents
            // use 1.0, which avoids dividing by zero.
            double scale = (objectWidth >= double.Epsilon
                            ? (imageSize / (objectWidth * 0.003779527559055118)) : 1.0);

            // 拡大率
            double maxScale = LmData.Properties.Constants.Default.ImageScaleMax;
            // Only an upper cap is applied. Small figures cannot be enlarged beyond ImageScaleMax,
            // and there is no lower limit.
            scale = (scale > maxScale ? maxScale : scale);

            // 図形の中心を求める
            // それぞれ（値は）int型に変換してから計算すること。
            int imageCenterX = (int)((putRect.Left + putRect.Right) * 0.5);
            // Both centre coordinates are truncated toward zero as ints. For example, Left -3 and
            // Right 4 give 0.5, which becomes 0.
            int imageCenterY = (int)((putRect.Bottom + putRect.Top) * 0.5);

            // 平行移動量を求める
            var translation = new TranslateTransform(
                (CoordinateConverter.ConvertUmToDispPx(-imageCenterX, scale)),
                (CoordinateConverter.ConvertUmToDispPx(-imageCenterY, scale)));
            // Frozen so it cannot change while the same instance is passed to PrepareTransform for
            // every group.
            translation.Freeze();

            // 図形変換行列を求める
            var parameter = new CoordinateTransformParameter();
            // The transform parameter is built from the file at the computed scale, with null as
            // the second argument.
            parameter.Update(file, null, scale);

            // 図形を画像に描画する
            // 描画先となる画像
            var renderTarget = new RenderTargetBitmap((int)imageRect.Width, (int)imageRect.Height,
                                                      96, 96, PixelFormats.Default);

            // 描画用
            var dv = new DrawingVisual();

            // The geometry is disposed only after every group has been drawn. All groups render
            // into the same renderTarget and DrawingVisual.
            using (var geometry = new MarkingDataGeometry(scale, ImageBounds, parameter))
            {
                // マーキングファイル内全オブジェクトに図形を作成
                foreach (var group in file.FindGroups())
                {
                    // Each group is prepared with the file, the group and the shared translation
                    // before its objects are rendered.
                    geometry.PrepareTransform(file, group, translation);
                    // オブジェクトループ
                    foreach (var obj in group.FindObjects())
                    {
                        // The block-origin flag is true when ExternalOffset.CurrentPower is 0.
                        geometry.RenderObject(renderTarget, dv, obj, IsBlockOriginIsStandardPos, false, false);
                    }
                }
            }

            // A frozen bitmap is read-only and, as a WPF Freezable, can be used from threads other
            // than the one that made it.
            renderTarget.Freeze();

            return renderTarget;
        }

        public static ImageSource GetThumbnail(MarkingObjectBase obj, Size canvasSize)
        {
            // A null object or a canvas that fails ImageHelper.BoundsAreValid gives null.
            if (obj == null || !ImageHelper.BoundsAreValid(canvasSize))
                return null;

            double scale;
            Point objectBounds;
            Transform transform = null;
            // Text objects are drawn at scale 1 with origin (0,0) and no translation. Every other
            // object is fitted to the canvas with a 10% margin and centred: the origin is at the
            // canvas centre and the translation uses -VectorCenter.X and +VectorCenter.Y.
            if (obj is TextObject || obj is LookupTextObject)
            {
                scale = 1.0;
                objectBounds = new Point(0, 0);
            }
            else
            {
                scale = GetFillScale(new Size(obj.VectorWidth, obj.VectorHeight), canvasSize);
                objectBounds = new Point(canvasSize.Width / 2, canvasSize.Height / 2);
                transform = new TranslateTransform(
                    CoordinateConverter.ConvertUmToDispPx(-obj.VectorCenter.X, scale),
                    CoordinateConverter.ConvertUmToDispPx(obj.VectorCenter.Y, scale));
                transform.Freeze();
            }

            // The canvas size is truncated to whole pixels for the bitmap.
            var renderTarget = new RenderTargetBitmap((int)canvasSize.Width, (int)canvasSize.Height, 96, 96, PixelFormats.Default);
            var dv = new DrawingVisual();
            using (var geometry = new MarkingDataGeometry(scale, objectBounds, null))
            {
                // No file or group is passed. The transform is null for text objects.
                geometry.PrepareTransform(null, null, transform);
                geometry.RenderObject(renderTarget, dv, obj, false, false, false);
            }

            renderTarget.Freeze();

            return renderTarget;
        }

        /// <summary>文字コードに対するフォントのサムネイル画像を作成する。</summary>
        /// <param name="code">文字コード</param>
        /// <param name="fontSlot">フォント</param>
        /// <param name="canvasSize">キャンバスサイズ</param>
        /// <returns>フォントのサムネイル</returns>
        public static ImageSource GetCharCodeThumbnail(char code, int fontSlot, Size canvasSize)
        {
            // LmVectが基準に使うサイズでベクトルを作成する。

            TextObject textObj = new TextObject();
            // The glyph is laid out in a 2000 by 2000 cell. margin / 2 uses integer division and
            // gives 248, so PositionX is 248 and PositionY is -2248.
            int margin = 497;
            textObj.Data = code.ToString();
            textObj.CharHeight = 2000;
            textObj.CharWidth = 2000;
            textObj.PositionX = margin / 2;
            textObj.PositionY = -2000 - margin / 2;
            textObj.Font = fontSlot;
            textObj.CharInterval = 2000;

            // A null result means the engine flagged an error on textObj, and no thumbnail is
            // produced.
            TVVector[] vec = MakeCharCodeVector(textObj);
            if (vec != null)
            {
                textObj.Vector = vec;
                return GetThumbnailForCharCode(textObj, canvasSize);
            }
            return null;
        }

        private static ImageSource GetThumbnailForCharCode(TextObject obj, Size canvasSize)
        {
            if (obj == null || !ImageHelper.BoundsAreValid(canvasSize))
                return null;

            // 外字ＯＰの変換実験から得た補正値を考慮する。
            double scale = GetFillScale(new Size(obj.CharWidth * FontScale, obj.CharHeight * FontScale), canvasSize, 0);
            
            var renderTarget = new RenderTargetBitmap((int)canvasSize.Width, (int)canvasSize.Height, 96, 96, PixelFormats.Default);
            var dv = new DrawingVisual();
            // Unlike the other overloads, PrepareTransform is never called here, and the origin
            // stays at (0,0).
            using (var geometry = new MarkingDataGeometry(scale, new Point(0, 0), null))
            {
                geometry.RenderObject(renderTarget, dv, obj, false, false, false);
            }

            renderTarget.Freeze();

            return renderTarget;
        }

        /// <summary>オブジェクトサイズとキャンバスサイズから、領域いっぱいにオブジェクトを表示するスケールを計算する。</summary>
        /// <param name="objSize">オブジェクトサイズ。画素単位の値であること。</param>
        /// <param name="canvasSize">キャンバスサイズ。画素単位の値であること。</param>
        /// <param name="margin">
        /// 余白サイズ。0～1.0 の範囲で指定する。<br/>
        /// 規定値は 0.1 (10%)。
        /// </param>
        /// <returns>スケール</returns>
        private static double GetFillScale(Size objSize, Size canvasSize, double margin = 0.1)
        {
            // If either size fails validation, the method returns 1 and does not divide.
            if (!ImageHelper.BoundsAreValid(objSize) || !ImageHelper.BoundsAreValid(canvasSize))
                return 1;

            double ws = canvasSize.Width / objSize.Width;
            double hs = canvasSize.Height / objSize.Height;
            // The smaller ratio is chosen so both dimensions fit, then reduced by the margin. For
            // example, canvas 200x100 and object 400x100 give ws 0.5 and hs 1.0, so 0.5 * 0.9 =
            // 0.45.
            double v = (ws < hs) ? ws * (1 - margin) : hs * (1 - margin);
            // The ratio is passed to DisplayScaleConverter.ToScale, and that result is returned.
            return DrawingMedia.DisplayScaleConverter.ToScale(v);
        }

        private static Rect GetVectorBoundsIncludingStepRepeat(MarkingObjectBase obj)
        {
            ThrowIf.Null(obj, nameof(obj));

            // Rect is a struct, so rect is a local copy and Union never alters obj.VectorBounds.
            var rect = obj.VectorBounds;
            var rvs = obj.RepeatVectors;
            if (rvs != null)
            {
                foreach(var vs in rvs)
                {
                    // Null step-repeat vector arrays are skipped, and the other arrays still
                    // extend the bounds.
                    if (vs != null)
                    {
                        rect.Union(VectorArrayExtensionMethods.GetBounds(vs));
                    }
                }
            }

            return rect;
        }

        /// <summary>指定されたフォントをロードし、結果を通知する。</summary>
        /// <param name="resourceFile">フォントファイル</param>
        /// <param name="errorCode">フォントのロード失敗時に発生したエラーコード</param>
        /// <returns>フォントがロードできたら true、できなかったら false</returns>
        internal static bool TryLoadFonts(ResourceFile resourceFile, out string errorCode)
        {
            var vec = new VectorEngineUtility();
            // errorCode receives the engine's error code when loading fails.
            return vec.TryLoadFonts(resourceFile, out errorCode);
        }

        /// <summary>
        /// 指定リソースの全フォントファイルをバイト列に事前に読み込み、指定リソースで<br/>
        /// ベクトル化に使われる IndexedFontBytes クラスのバイト列を一括更新する。
        /// </summary>
        /// <param name="resourceFiles">リソースファイル一覧</param>
        internal static void TakeAllFontBytes(IEnumerable<ResourceFile> resourceFiles)
        {
            // The whole set is built from resourceFiles first and then handed to the shared
            // instance in one SetItems call.
            IndexedFontBytes.Current.SetItems(IndexedFontBytes.Create(resourceFiles));
        }

        /// <summary>
        /// 指定リソースのフォントファイルをバイト列に事前に読み込み、指定リソースで<br/>
        /// ベクトル化に使われる IndexedFontBytes クラスにバイト列を保持する。
        /// </summary>
        /// <param name="resourceFile">リソースファイル</param>
        /// <remarks>
        /// この処理によって保持されるバイト列は、明示的に解除し CLR に返却すること。
        /// </remarks>
        internal static void TakeFontBytes(ResourceFile resourceFile)
        {
            // Bytes held here stay in the shared IndexedFontBytes.Current until ClearFontBytes is
            // called for the same resource.
            IndexedFontBytes.Current.SetItem(resourceFile);
        }

        /// <summary>対象リソースのために保持されているフォントファイルの読み込みバイト列を解除する。</summary>
        internal static void ClearFontBytes(ResourceFile resourceFile)
        {
            IndexedFontBytes.Current.ClearItem(resourceFile);
        }

        /// <summary>対象オブジェクトにベクトルを設定する。</summary>
        /// <param name="target">
        /// ベクトルを設定する対象オブジェクト。ベクトル設定メソッドに対応しているのは<br/>
        /// 以下のクラス。<br/>
        /// ・<see cref="LmCore.MarkingData.TextObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.LookupTextObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.BarcodeObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.LogoObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.CounterObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.LimitObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.RootFile"/><br/>
        /// ・<see cref="LmCore.MarkingData.MarkingFile"/>
        /// </param>
        /// <remarks>
        /// リソースファイル、マーキングファイルに対してベクトル化処理を実行すると<br/>
        /// 両ファイルが保有するすべての文字列オブジェクトを対象にベクトル化する。
        /// </remarks>
        public static void MakeVector(MarkingDataBase target)
        {
            // Null is ignored silently. root is whatever GetParent returns for the target.
            if (target != null)
            {
                var maker = new VectorMaker2D();

                RootFile root = target.GetParent<RootFile> ();
                maker.ResetVector (target, root);
            }
        }

        /// <summary>
        /// 対象オブジェクトにベクトルを設定する。<br/>
        /// リソースオブジェクトのベクトル作成時に使われること。マーキングファイルを<br/>
        /// 指定してしまうと、リソース内に存在するフォント名に対して、マーキング<br/>
        /// ファイルで設定したフォントファイルを採用しベクトル化するようになる。
        /// </summary>
        /// <param name="target">
        /// ベクトルを設定する対象オブジェクト。ベクトル設定メソッドに対応しているのは<br/>
        /// 以下のクラス。<br/>
        /// ・<see cref="LmCore.MarkingData.TextObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.LookupTextObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.BarcodeObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.LogoObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.CounterObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.LimitObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.RootFile"/>
        /// </param>
        /// <param name="root">
        /// ベクトルを設定する対象オブジェクトがCreatorやBarcodeObjectNcodeFieldの配下にある場合、<br/>
        /// 目標オブジェクトを直接参照できるルートオブジェクト。
        /// </param>
        public static void MakeVector(MarkingDataBase target, RootFile root)
        {
            // Unlike the one-argument overload, a null target is rejected here, while the caller
            // supplies root directly.
            ThrowIf.Null(target, nameof(target));

            var maker = new VectorMaker2D ();

            maker.ResetVector (target, root);
        }

        /// <summary>
        /// フォントバイト列を指定して、外字特殊フォントの拡張用に対象オブジェクトにベクトルを設定する。<br/>
        /// 外字テーブル作成時に外字ＯＰ用のベクトル作成処理専用に使われる。
        /// </summary>
        /// <param name="target">
        /// ベクトルを設定する対象オブジェクト。ベクトル設定メソッドに対応しているのは<br/>
        /// 以下のクラス。<br/>
        /// ・<see cref="LmCore.MarkingData.TextObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.LookupTextObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.BarcodeObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.LogoObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.CounterObject"/><br/>
        /// ・<see cref="LmCore.MarkingData.LimitObject"/><br/>
        /// ただし、このベクトル化処理が使われるのは<see cref="LmCore.MarkingData.TextObject"/>のみ。
        /// </param>
        /// <param name="fontBytes">フォントファイルを読み込んだバイト列を保有するクラス。</param>
        internal static void MakeVector(MarkingDataBase target, IndexedFontBytes fontBytes)
        {
            ThrowIf.Null(target, nameof(target));
            ThrowIf.Null(fontBytes, nameof(fontBytes));

            // The maker vectorizes with the supplied font bytes rather than its default source.
            var maker = new VectorMaker2D (fontBytes);
            RootFile root = target.GetParent<RootFile>();

            maker.ResetVector(target, root);
        }

        public static void MakeVector(LogoObject thumbObj, String trueDataResourceKey)
        {
            if (thumbObj == null)
            {
                return;
            }
            var maker = new VectorMaker2D();
            RootFile root = thumbObj.GetParent<RootFile>();

            try
            {
                // The thumbnail object and the key of the real data resource are paired on the
                // maker only for the duration of ResetVector.
                maker.ThumbnailObjectKey = (thumbObj, trueDataResourceKey);

                maker.ResetVector(thumbObj, root);
            }
            finally
            {
                // Cleared in finally, whether or not ResetVector throws.
                maker.ThumbnailObjectKey = null;
            }
        }

        /// <summary>
        /// 外字テーブル作成時に外字ＯＰのベクトルを作成する。
        /// </summary>
        /// <param name="textObj">外字ＯＰの情報を保持する文字列オブジェクト。</param>
        /// <returns>ベクトル作成に成功した場合返却、失敗した場合はヌル。</returns>
        private static TVVector[] MakeCharCodeVector(TextObject textObj)
        {
            var vecUtil = new VectorEngineUtility();
            TVVector[] vec;
            uint errorNum;
            // errorNum is not inspected. Success is judged only by textObj.HasError after the
            // call.
            vecUtil.MakeCharCodeVector(textObj, out vec, out errorNum);
            if (textObj.HasError)
            {
                return null;
            }
            return vec;
        }

        /// <summary>
        /// 機能文字を解釈して実際の文字列を得る。<br/>
        /// 機能文字の解釈方法のみ指定したいときは、このメソッドを使う。
        /// </summary>
        /// <param name="root">ルートファイルオブジェクト。null でもいい。</param>
        /// <param name="file">マーキングファイルオブジェクト。null でもいい。</param>
        /// <param name="source">文字列（機能文字を含む）</param>
        /// <param name="mode">
        /// 解釈結果を文字列、画像処理用文字列などどちらで返却するか、文字列なら<br/>
        /// ファンクション文字数限定をどうするか。
        /// </param>
        /// <param name="maxLength">文字数制限の文字数。</param>
        /// <returns>解釈済み文字列</returns>
        internal static string DecodeFunctionCharacter(RootFile root, MarkingFile file, string source,
                FunctionCharDecodeOption mode, int maxLength)
        {
            var vec = new VectorEngineUtility();
            // The enum mode is passed to the engine as uint.
            string str = vec.DecodeFunctionCharacter(root, file, source,
                                        (uint)mode, maxLength);
            return str;
        }

        /// <summary>
        /// 機能文字を解釈して実際の文字列を得る。<br/>
        /// 変換に失敗した場合はエラーコードを返す。
        /// </summary>
        /// <param name="root">ルートファイルオブジェクト。</param>
        /// <param name="file">マーキングファイルオブジェクト。</param>
        /// <param name="text">機能文字を含んだ元の文字列</param>
        /// <param name="mode">
        /// 解釈結果を文字列、画像処理用文字列などどちらで返却するか、文字列なら<br/>
        /// ファンクション文字数限定をどうするか、ファンクションを有効とするかどうか。
        /// </param>
        /// <param name="str">機能文字を解釈して取得した実際の文字列</param>
        /// <param name="error">エラーが発生した場合に設定する要素</param>
        /// <param name="maxLength">文字数制限の文字数。</param>
        /// <returns>true:変換できた、false:変換失敗</returns>
        public static bool TryDecodeFunctionCharacter(RootFile root, MarkingFile file, string text,
                FunctionCharDecodeOption mode, out string str, out string error, int maxLength)
        {
            var vec = new VectorEngineUtility();
            VecReturnCode result = vec.TryDecodeFunctionCharacter (root, file, text, out str,
                                        (uint)mode, maxLength);
            // Normal yields an empty error string. Any other code is turned into its error-code
            // string with GetErrorCode.
            if (result == VecReturnCode.Normal)
            {
                error = String.Empty;
                return true;
            }
            else
            {
                error = result.GetErrorCode();
                return false;
            }
        }
        #region ベクトルエンジン利用

        /// <summary>
        /// テキストがそのままの状態で設定プリント幅を使用した場合の文字列幅を返す。
        /// </summary>
        /// <param name="text">テキストオブジェクト</param>
        /// <returns>文字列幅</returns>
        internal static int GetStraightTextWidth(TextObject text)
        {
            var vec = new VectorEngineUtility();
            return vec.GetStraightTextWidth (text);
        }

        internal static int GetStraightTextWidth(LookupTextObject text)
        {
            var vec = new VectorEngineUtility();
            return vec.GetStraightTextWidth(text);
        }

        /// <summary>
        /// バーコードのシンボルサイズを取得する。
        /// </summary>
        /// <param name="barcode">バーコードオブジェクト</param>
        /// <returns>幅・高さ組[um]</returns>
        internal static Size GetBarcodeSize(BarcodeObject barcode)
        {
            var vec = new VectorEngineUtility();
            int width;
            int height;
            vec.GetBarcodeSize (barcode, out width, out height);
            return new Size (width, height);
        }

        /// <summary>
        /// 通常テキストによる円弧を設定したテキストオブジェクトが、各行を配置するための開き角度を取得する。
        /// </summary>
        /// <param name="text">テキストオブジェクト</param>
        /// <returns>
        /// 行ごとの開き角度を設定した配列。<br/>
        /// 最初（配列[0]）は１行目の設定を表す。
        /// </returns>
        internal static int[] GetArcTextOpenAngleEachRow(TextObject text)
        {
            var vec = new VectorEngineUtility();
            return vec.GetArcTextOpenAngleEachRow(text);
        }


        internal static int[] GetArcTextOpenAngleEachRow(LookupTextObject text)
        {
            var vec = new VectorEngineUtility();
            return vec.GetArcTextOpenAngleEachRow(text);
        }
        /// <summary>
        /// (テキスト)各行の文字数を配列にして返す。
        /// </summary>
        /// <param name="text">元となるテキスト</param>
        /// <returns>引数の文字数となる配列</returns>
        public static int[] GetTextCharCountOfEachRow(TextObject text)
        {
            var vec = new VectorEngineUtility();
            return vec.GetTextCharCountOfEachRow(text);
        }

        public static int[] GetTextCharCountOfEachRow(LookupTextObject text)
        {
            var vec = new VectorEngineUtility();
            return vec.GetTextCharCountOfEachRow(text);
        }

        /// <summary>
        /// 外字ノフォント番号を指定して、ベクトル済みのフォントファイルが保有する
        /// 各文字列情報の一覧を返す。
        /// </summary>
        /// <param name="fontno">外字フォント番号</param>
        /// <param name="errorMessage">
        /// 正常にベクトルエンジンの処理が完結した場合はstring.Empty（""）。<br/>
        /// ベクトルエンジン内で異常が検出された場合はそのエラーメッセージ。
        /// </param>
        /// <returns>外字フォント番号の外字情報一覧</returns>
        public static IList<uint> GetFontCharList(int fontno, out String errorMessage)
        {
            var vec = new VectorEngineUtility();
            VecReturnCode sum;
            // Reads fonts from the shared IndexedFontBytes.Current. errorMessage is empty on
            // Normal, otherwise the message looked up for the code.
            var result = vec.GetFontCharList(fontno, out sum, IndexedFontBytes.Current);
            errorMessage = String.Empty;
            if (sum != VecReturnCode.Normal)
            {
                string code = sum.GetErrorCode();
                errorMessage = StringHelper.GetErrorMessage(code);
            }
            return result;
        }

        /// <summary>
        /// 外字ノフォント番号を指定して、ベクトル済みのフォントファイルが保有する
        /// 各文字列情報の一覧を返す。
        /// </summary>
        /// <param name="fontno">外字フォント番号</param>
        /// <param name="fontBytes">フォントファイルを読み込んだバイト列を保有するクラス。</param>
        /// <returns>外字フォント番号の外字情報一覧</returns>
        /// <remarks>
        /// 外字ＯＰの情報を更新したベクトル化情報を取得するときに使われる。
        /// </remarks>
        internal static IList<uint> GetFontCharList(int fontno, IndexedFontBytes fontBytes)
        {
            var vec = new VectorEngineUtility();
            VecReturnCode code;
            // Unlike the other overload, this one uses the caller's font bytes and passes no error
            // information back.
            return vec.GetFontCharList(fontno, out code, fontBytes);
        }

        /// <summary>
        /// バーコードの被印字データ文字列を返す。
        /// </summary>
        /// <param name="barcode">バーコードオブジェクト</param>
        /// <param name="isComposite2d">CCコードの2次元コードかどうか</param>
        /// <returns>被印字データ文字列</returns>
        public static String GetHumanReadable(BarcodeObject barcode, bool isComposite2d)
        {
            var vec = new VectorEngineUtility();
            return vec.GetHumanReadable(barcode, isComposite2d);
        }

        /// <summary>
        /// (RSSS)全螺旋行(Stack Row)内に含まれる、部分螺旋行(Linear Piece Row)要素の数を返す。<br/>
        /// </summary>
        /// <param name="barcode">
        /// 全螺旋行内に含まれる部分螺旋行要素を調べる対象のバーコードオブジェクト。
        /// </param>
        /// <returns>全部分螺旋行の要素の数</returns>
        internal static int GetExpandedStackedRowCount(BarcodeObject barcode)
        {
            var vec = new VectorEngineUtility();
            return vec.GetExpandedStackedRowCount(barcode);
        }
        #endregion //ベクトルエンジン利用

        #region 機能文字解釈
        /// <summary>
        /// 機能文字列を解釈して、設定要素情報クラスを構築して返す。
        /// </summary>
        /// <param name="text">機能文字列</param>
        /// <returns>
        /// 機能文字を解釈した情報を含む設定要素情報クラス。<br/>
        /// 解釈できなかったときは既定のコンストラクタで作成したクラス。
        /// </returns>
        public static FuncCharInterpretedResults InterpretFuncChar(string text)
        {
            var vec = new VectorEngineUtility();
            ReferencedFuncSettingFlags flags = default;
            // flags start at default. If the text cannot be interpreted, a default-constructed
            // result is returned instead of partial flags.
            if (!vec.TryGetReferencedFuncSettingFlags(text, ref flags))
            {
                return new FuncCharInterpretedResults ();
            }
            return new FuncCharInterpretedResults (flags);
        }
        #endregion //機能文字解釈

        #region フォントファイル
        /// <summary>
        /// 変換処理を行う前に、フォントファイルが変換できるか検証する。
        /// </summary>
        /// <param name="path">元フォントファイルのフルパス。</param>
        /// <param name="slotKey">フォントスロットのキー</param>
        /// <returns>true:変換の見通しは問題ない、false:変換の見通しでエラーあり。</returns>
        internal static bool ValidateFontFile(string path, string slotKey)
        {
            // The font is tested by a trial conversion. Invalid files return false without
            // converting anything.
            var pf = new LmVect.LogoConv.FonFile(path);
            bool result = false;
            if (pf.IsValidFile())
            {
                string outpath = TempDirectoryHelper.CreateTempDirectoryPath(
                    TempDirectoryID.CreateDefaultOutFonFolderPath);
                try
                {
                    string fileNameNoExt = Path.GetFileNameWithoutExtension(path);
                    string fileExt = LmFileTypeExtention.GetFileExtension(LmFileType.FontFile, true);
                    string newFileName = fileNameNoExt + fileExt;
                    // The 2D and GB conversion options come from the slot key. The output name
                    // keeps the source file name with the font-file extension.
                    result = FontConverter.ConvertFonToFonx(path,
                        Path.Combine(outpath, newFileName), FontSlot.Is2dFont(slotKey), FontSlot.IsGbFont(slotKey));
                }
                finally
                {
                    // The temporary output folder is deleted in finally, so the converted file is
                    // always discarded and only the success flag is kept.
                    WinFileSystemHelper.DeleteDirectory(outpath);
                }
            }
            return result;
        }

        /// <summary>
        /// マーキングファイル内にフォントのロードに失敗したオブジェクトがあるかどうかを返す。
        /// </summary>
        /// <param name="markingFile">マーキングファイル</param>
        /// <returns>失敗したオブジェクトがあれば true</returns>
        public static bool IsFontLoadFailed(MarkingFile markingFile)
        {
            // Returns true on the first object the predicate yields. False means no object carries
            // either font-load error code.
            foreach (var i in markingFile.FindObjects(o => IsFontLoadFailed(o)))
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// オブジェクトがフォントのロードに失敗しているかどうかを返す。
        /// </summary>
        /// <param name="obj">マーキングオブジェクト</param>
        /// <returns>失敗していれば true</returns>
        public static bool IsFontLoadFailed(MarkingObjectBase obj)
        {
            // Either of the two instance error codes counts as a font-load failure. Null gives
            // false.
            if ((obj != null) && (
                (obj.HasInstanceError("E652")) ||
                (obj.HasInstanceError("E2602"))))
            {
                return true;
            }
            return false;
        }

        internal static bool IsCoordinateRangeFailed(LogoObject obj)
        {
            // The codes to test are obtained from the VecReturnCode members through GetErrorCode,
            // so they match what the engine records.
            var x90000 = VecReturnCode.E90000.GetErrorCode();
            var x90005 = VecReturnCode.E90005.GetErrorCode();

            if ((obj.HasInstanceError(x90000) || (obj.HasInstanceError(x90005))))
            {
                return true;
            }
            return false;
        }

        internal static bool IsDraResolvableFailed(LogoObject obj)
        {
            // Either of these two codes counts as this failure.
            var x90007 = VecReturnCode.E90007.GetErrorCode();
            var x90028 = VecReturnCode.E90028.GetErrorCode();

            if ((obj.HasInstanceError(x90007) || (obj.HasInstanceError(x90028))))
            {
                return true;
            }
            return false;
        }
        #endregion //フォントファイル
    }
}
