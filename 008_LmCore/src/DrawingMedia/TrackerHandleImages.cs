/*
 * Loads the tracker handle icons once, at type initialization, from PNG resources embedded in the
 * LmData assembly, and hands them out by handle type. Each image is decoded with System.Drawing
 * and passed through a GDI bitmap handle into WPF. It is then drawn at 16 by 16 into a
 * DrawingVisual and rendered into a frozen RenderTargetBitmap, so one instance can be shared by
 * every tracker and thread. GetImage is a plain lookup over the five fields and never creates
 * images.
 */
using LmCore.MarkingEdit;
using LmCore.Utility;
using System;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows;
using System.Windows.Interop;
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LmCore.DrawingMedia
{
    /// <summary>
    /// TrackerBaseトラッカーのハンドルにに使用する画像を提供します。
    /// </summary>
    internal static class TrackerHandleImages
    {
        /// <summary>
        /// Assigned only in the static constructor; a field is null when CreateHandleImage gets no
        /// assembly.
        /// </summary>
        private static readonly ImageSource RotateHandleImage;
        private static readonly ImageSource CurveHandleImage;
        private static readonly ImageSource NoActionHandleImage;
        private static readonly ImageSource ExpandHandleImage;
        private static readonly ImageSource OutlineHandleImage;

        // MEMO_#129424: frozen で初期化
        static TrackerHandleImages()
        {
            // The same assembly serves all five resource loads below.
            Assembly asm = AssemblyHelper.GetLmDataAssembly();

            ImageSourceExtensionMethods.Cleanup(NoActionHandleImage);   // cleanup 呼び出しはcallerの対応
            NoActionHandleImage = CreateHandleImage(asm, "LmData.Images.NoActHandle.png");

            ImageSourceExtensionMethods.Cleanup(RotateHandleImage);     // cleanup 呼び出しはcallerの対応
            RotateHandleImage = CreateHandleImage(asm, "LmData.Images.RotateHandle.png");

            ImageSourceExtensionMethods.Cleanup(CurveHandleImage);      // cleanup 呼び出しはcallerの対応
            CurveHandleImage = CreateHandleImage(asm, "LmData.Images.CurveHandle.png");

            ImageSourceExtensionMethods.Cleanup(ExpandHandleImage);     // cleanup 呼び出しはcallerの対応
            ExpandHandleImage = CreateHandleImage(asm, "LmData.Images.ExpandHandle.png");

            ImageSourceExtensionMethods.Cleanup(OutlineHandleImage);    // cleanup 呼び出しはcallerの対応
            OutlineHandleImage = CreateHandleImage(asm, "LmData.Images.NoDirExpandHandle.png");
        }

        /// <summary>
        /// handleType と layoutTypeに応じた、ハンドル画像を取得します。
        /// </summary>
        /// <param name="handleType">ハンドルの種類。</param>
        /// <param name="layoutType">ハンドルの配置位置。</param>
        /// <returns>ハンドル画像。該当する画像が無い場合は null。</returns>
        internal static ImageSource GetImage(HandleType handleType, HandleLayoutType layoutType)
        {
            switch (handleType)
            {
                case HandleType.NoAction:
                    // NoAction, Expand, Rotate and Curve return their image whatever the layout.
                    return TrackerHandleImages.NoActionHandleImage;

                case HandleType.Expand:
                    return TrackerHandleImages.ExpandHandleImage;

                case HandleType.Rotate:
                    return TrackerHandleImages.RotateHandleImage;

                case HandleType.Curve:
                    return TrackerHandleImages.CurveHandleImage;

                // Outline has an image only at the four corners; any other layout gets null, so
                // callers must handle a missing image.
                case HandleType.Outline:
                    switch (layoutType)
                    {
                        case HandleLayoutType.LEFT_TOP:
                        case HandleLayoutType.RIGHT_TOP:
                        case HandleLayoutType.LEFT_BOTTOM:
                        case HandleLayoutType.RIGHT_BOTTOM:
                            return TrackerHandleImages.OutlineHandleImage;

                      default:
                            return null;
                    }

                default:
                    return null;
            }
        }

        /// <summary>
        /// リソースから画像を生成します。
        /// </summary>
        /// <param name="asm">画像が存在するアセンブリ。</param>
        /// <param name="name">リソース名。</param>
        /// <returns>生成に成功した場合は画像。失敗した場合は null。</returns>
        private static ImageSource CreateHandleImage(Assembly asm, string name)
        {
            // Returns null instead of throwing, so type initialization does not fail on these two
            // inputs.
            if (null == asm || string.IsNullOrEmpty(name))
            {
                return null;
            }

            DrawingVisual visual = new DrawingVisual();
            using (var readStream = asm.GetManifestResourceStream(name))
            using (var bmp = new System.Drawing.Bitmap(readStream))
            using (IDrawingContext ctx = visual.Open())
            {
                // GetHbitmap creates a GDI object that the garbage collector does not release; the
                // finally deletes it even when conversion or drawing throws.
                IntPtr ptr = bmp.GetHbitmap();
                try
                {
                    BitmapSource tex = Imaging.CreateBitmapSourceFromHBitmap(ptr, IntPtr.Zero, Int32Rect.Empty, BitmapSizeOptions.FromEmptyOptions());
                    // The image is scaled into a 16 by 16 rectangle whatever the size of the
                    // source PNG.
                    Rect destRect = new Rect(new Size(16, 16));
                    ctx.DrawImage(tex, destRect);
                }
                finally
                {
                    NativeMethods.DeleteObject(ptr);
                }
            }
            // 16 by 16 pixels at 96 DPI equals 16 by 16 device-independent units, matching the
            // destination rectangle; Pbgra32 keeps the alpha channel.
            RenderTargetBitmap dest = new RenderTargetBitmap(
                16, 16,
                96, 96,
                PixelFormats.Pbgra32
                );
            dest.Render(visual);
            // Freezing makes the bitmap read-only and usable from any thread.
            dest.Freeze();
            return dest;
        }

        /// <summary>
        /// NativeMethod 定義。
        /// </summary>
        private static class NativeMethods
        {
            /// <summary>
            /// Binds GDI's DeleteObject, which frees the handle returned by GetHbitmap.
            /// </summary>
            [DllImport("gdi32.dll", EntryPoint = "DeleteObject")]
            public static extern bool DeleteObject(IntPtr hObject);
        }
    }
}
