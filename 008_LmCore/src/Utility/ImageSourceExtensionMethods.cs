/*
 * Frees what an ImageSource holds: a RenderTargetBitmap is cleared, a BitmapImage gets its stream
 * disposed, and errors are swallowed.
 */
using System.Windows.Media;
using System.Windows.Media.Imaging;

namespace LmCore.Utility {
	public static class ImageSourceExtensionMethods {
		public static void Cleanup(this ImageSource image) {
			try {
				RenderTargetBitmap? rtb;
				if ((rtb = image as RenderTargetBitmap) is not null) {
					rtb.Clear();
				} else {
					BitmapImage? bm;
					if ((bm = image as BitmapImage) is not null) {
						bm.StreamSource?.Dispose();
					}
				}
			} catch {
			}
		}
	}
}
