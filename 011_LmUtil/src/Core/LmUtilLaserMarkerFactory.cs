/*
 * Creates each laser marker with a default initializer through a lazily created singleton factory;
 * every Create call builds a new marker.
 */
namespace LmUtil.Core
{
    internal class LmUtilLaserMarkerFactory
    {
        private static LmUtilLaserMarkerFactory Instance;

        private LmUtilLaserMarkerFactory()
        {
        }

        internal static LmUtilLaserMarkerFactory GetInstance()
        {
            return Instance ?? (Instance = new LmUtilLaserMarkerFactory());
        }

        internal LmUtilLaserMarker Create()
        {
            return new LmUtilLaserMarker(new LmUtilLaserMarkerInitializer());
        }
    }
}
