/*
 * Exposes two optional former object numbers and a layer id.
 */
namespace LmCore.MarkingData
{
    public interface IPlatformCompatibleObject
    {
        /// <summary>前回の対象オブジェクト番号１</summary>
        int? FormerObjectNumber1 { get; }

        /// <summary>前回の対象オブジェクト番号２</summary>
        int? FormerObjectNumber2 { get; }

        /// <summary>
        /// The only member here with a setter.
        /// </summary>
        int LayerId { get; set; }
    }
}
