/*
 * Adapts the marker font import to the selected host. The registered fonts are the resources from
 * GetRegisteredResources whose Type is Font. Each new font is added through the marking data
 * manager, and its boolean result reports success.
 */
using LmCore.MarkingData;
using System.Collections.Generic;
using System.Linq;

namespace Navi.Process
{
    /// <summary>
    /// 選択ホストのフォントインポート処理
    /// </summary>
    internal class SelectedHostFontImportProcess : MarkerFontImportProcess
    {
        /// <summary>
        /// インスタンスを初期化する
        /// </summary>
        /// <param name="msgrProxy">メッセージリレー</param>
        internal SelectedHostFontImportProcess(Navi.Utilities.MessengerProxy msgrProxy) : base(msgrProxy) { }

        /// <summary>
        /// 選択ホストに登録されているフォントのリストを取得する
        /// </summary>
        /// <returns>フォントのリスト</returns>
        protected override IEnumerable<ResourceFile> GetRegisteredFonts()
        {
            // Where is evaluated lazily, so the filter runs each time the result is enumerated.
            var fonts = GetRegisteredResources()
                .Where(f => ResourceType.Font == f.Type);
            return fonts;
        }

        /// <summary>
        /// レーザーマーカにフォントを登録する
        /// </summary>
        /// <param name="resource">フォント</param>
        /// <returns>成功なら<c>true</c>、そうでなければ<c>false</c></returns>
        protected override bool AddResource(ResourceFile resource)
        {
            return LmCore.CommonFeatures.MarkingDataManager.AddResourceToHost(resource);
        }
    }
}
