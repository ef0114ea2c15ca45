/*
 * Turns a settings string read from an LPABR30 reader into a two-root tree of
 * ExternalDeviceSettingTreeNode objects. BuildNodes first parses the text into key/value pairs,
 * and from those into three table children and ten region children. It then builds a table root at
 * display order 0 and a region root at display order 1, each with its children built and sorted by
 * ID. A parsing failure disposes everything created so far and makes BuildNodes return null
 * instead of throwing. The builder holds no state, so one lazily created instance is shared
 * through GetInstance.
 */
using LmCore.Utility;
using Navi.Utilities;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;

namespace Navi.ViewModels
{
    internal class ExternalDeviceSettingTreeNodeBuilder
    {
        #region メンバフィールド
        /// <summary>
        /// Created on the first GetInstance call and kept from then on.
        /// </summary>
        static ExternalDeviceSettingTreeNodeBuilder instance;
        #endregion

        #region 定数
        /// <summary>
        /// テーブルの子ノードの総数
        /// </summary>
        private const int TABLE_CHILD_COUNTS = 3;
        /// <summary>
        /// 包含領域の子ノードの総数
        /// </summary>
        private const int REGION_CHILD_COUNTS = 10;
        #endregion

        #region コンストラクタ
        /// <summary>
        /// コンストラクタ<br />
        /// Singletonパターンなのでこのオブジェクトをインスタンス化する方法は静的メソッド GetInstanceを使用して下さい
        /// </summary>
        /// <remarks>
        /// 純粋関数的な処理を実装しているため、シングルトンパターンで実装しています。
        /// </remarks>
        private ExternalDeviceSettingTreeNodeBuilder()
        {
        }
        #endregion

        #region GetInstance メソッド
        /// <summary>
        /// 外部連携デバイスの設定情報のノードのビルダー オブジェクトを返す
        /// </summary>
        /// <returns></returns>
        public static ExternalDeviceSettingTreeNodeBuilder GetInstance()
        {
            // Lazily creates the single instance on first use; later calls return the same object.
            if (null == instance)
                instance = new ExternalDeviceSettingTreeNodeBuilder();
            return instance;
        }
        #endregion

        #region 処理メソッド
        /// <summary>
        /// 設定数に応じたノードを生成する
        /// </summary>
        /// <param name="settingData">外部連携デバイスの設定値</param>
        /// <returns>設定情報のノードを格納するコレクション</returns>
        public ExternalDeviceSettingTreeNodeCollection BuildNodes(string settingData)
        {
            // Both settings are created here and, when parsing succeeds, are wrapped by the root
            // nodes built from them.
            var tableSetting = new LPABR30TableSetting();
            var regionSetting = new LPABR30RegionSetting();

            try
            {
                // Both settings are passed by ref, but the method only fills their child lists. On
                // any exception both are disposed and the caller gets null, so a malformed string
                // yields no tree at all. One example is a FLASH value with fewer than five
                // comma-separated parts.
                AnalysisTableData(settingData, ref tableSetting, ref regionSetting);
            }
            catch
            {
                tableSetting.Dispose();
                regionSetting.Dispose();
                return null;
            }

            var nodes = new ExternalDeviceSettingTreeNodeCollection();
            // Both roots are added inside one Update call. The post-increment gives the table root
            // order 0 and the region root order 1.
            nodes.Update(target =>
            {
                // 設定の配置順で整列させる為displayOrderに渡すindex
                int displayOrderIndex = 0;

                // 親ノードの構築と子ノードの追加は初期化処理内で行う
                var tableNode = this.CreateTableNodes(tableSetting, displayOrderIndex++);
                // The setting passed here is never null, so CreateTableNodes does not take its
                // null branch.
                target.Add(tableNode);
                var regionNode = this.CreateRegionNodes(regionSetting, displayOrderIndex++);
                target.Add(regionNode);
            });
            // The caller receives the two roots with the table root first, or null when the
            // settings text could not be parsed.
            return nodes;
        }

        /// <summary>
        /// テーブルの設定情報のノードを生成する
        /// </summary>
        /// <param name="setting">テーブルの設定値</param>
        /// <returns>テーブルの設定情報のノード</returns>
        private ExternalDeviceSettingTreeNode CreateTableNodes(LPABR30TableSetting setting, int displayOrder)
        {
            if (null != setting)
            {
                var parent = new ExternalDeviceSettingTreeNode(setting, displayOrder);
                // BeginInit must run before AddChildren so that the Children collection exists.
                // The finally marks the node expanded and calls EndInit even if building the
                // children throws, so the init flag is cleared on the failure path too.
                try
                {
                    try
                    {
                        parent.BeginInit();
                        var childNodes = BuildChildrenNodes<LPABR30TableSettingChild>(setting.TableSettingChildList);
                        parent.AddChildren(childNodes);
                    }
                    finally
                    {
                        parent.IsExpanded = true;
                        parent.EndInit();
                    }
                }
                catch
                {
                    // A failure anywhere disposes the half-built parent before rethrowing to the
                    // caller.
                    parent.Dispose();
                    throw;
                }
                return parent;
            }

            return null;
        }

        /// <summary>
        /// 子ノードの生成を行う
        /// </summary>
        /// <typeparam name="TSetting">生成する子ノードの要素型</typeparam>
        /// <param name="settings">設定値</param>
        /// <returns>子ノード</returns>
        private IEnumerable<ExternalDeviceSettingTreeNode> BuildChildrenNodes<TSetting>(IEnumerable<TSetting> settings)
            where TSetting : LPABR30TableSettingBase
        {
            // A null or empty input yields an empty sequence rather than null, which AddChildren
            // then ignores.
            var nodes = Enumerable.Empty<ExternalDeviceSettingTreeNode>();
            if (!settings.IsNullOrEmpty())
            {
                var l = new List<ExternalDeviceSettingTreeNode>();
                foreach (var setting in settings)
                {
                    // The setting's ID becomes the node's DisplayOrder, so sorting the parent's
                    // children orders them by ID. Null settings produce no node and are skipped.
                    var node = BuildNode<TSetting>(setting, setting.ID);
                    if (node != null)
                        l.Add(node);
                }
                nodes = l;
            }
            return nodes;
        }

        /// <summary>
        /// 1つのノードを生成する
        /// </summary>
        /// <typeparam name="TSetting">生成するノードの要素型</typeparam>
        /// <param name="setting">設定値</param>
        /// <returns>構築されたノード</returns>
        private ExternalDeviceSettingTreeNode BuildNode<TSetting>(TSetting setting, int displayOrder)
            where TSetting : LPABR30TableSettingBase
        {
            // Stays null for a null setting, which BuildChildrenNodes then skips.
            ExternalDeviceSettingTreeNode node = null;
            if (null != setting)
            {
                node = new ExternalDeviceSettingTreeNode(setting,displayOrder);
                try
                {
                    try
                    {
                        // Leaf nodes only need the BeginInit/EndInit pair to set their child
                        // collection, type name and index. EndInit runs in finally, so the init
                        // flag is reset even if BeginInit throws.
                        node.BeginInit();
                    }
                    finally
                    {
                        node.EndInit();
                    }
                }
                catch
                {
                    node.Dispose();
                    throw;
                }
            }
            return node;
        }

        /// <summary>
        /// 領域部分の設定情報のノードを生成する
        /// </summary>
        /// <param name="setting">領域部分の設定値</param>
        /// <returns>領域部分の設定情報のノード</returns>
        private ExternalDeviceSettingTreeNode CreateRegionNodes(LPABR30RegionSetting setting, int displayOrder)
        {
            if (null != setting)
            {
                // Follows the same construction sequence as CreateTableNodes, with region children
                // in place of table children.
                var parent = new ExternalDeviceSettingTreeNode(setting, displayOrder);
                try
                {
                    try
                    {
                        parent.BeginInit();
                        // RegionChildList holds the ten parsed region children, and each becomes a
                        // node ordered by its ID.
                        var childNodes = BuildChildrenNodes<LPABR30RegionSettingChild>(setting.RegionChildList);
                        parent.AddChildren(childNodes);
                    }
                    finally
                    {
                        parent.IsExpanded = true;
                        parent.EndInit();
                    }
                }
                catch
                {
                    parent.Dispose();
                    throw;
                }
                return parent;
            }

            return null;
        }

        /// <summary>
        /// 外部デバイスの設定値を取得し、画面側で扱えるように整形し返す
        /// </summary>
        private void AnalysisTableData(string settingData,
            ref LPABR30TableSetting tableSetting,
            ref LPABR30RegionSetting regionSetting)
        {
            var list = new Dictionary<string, string>();
            // Splits the text into records on the separator character, then splits each record on
            // '='. A record needs at least two parts, so one without '=' is ignored. Only the text
            // between the first and second '=' is kept as the value, and when a key repeats, the
            // first occurrence wins. For example, the record TBL1GAIN=12 maps key TBL1GAIN to 12.
            var records = settingData.Split('\x001d');
            for (int i = 0; i < records.Count(); i++) //1レコードずつ
            {
                var record = records[i].Split('=');
                if ((record.Count() > 1) && (!list.ContainsKey(record[0]))) //項目が存在し未登録のキーの場合、登録する
                {
                    list.Add(record[0], record[1]);
                }
            }

            List<LPABR30TableSettingChild> tableCollection = new List<LPABR30TableSettingChild>();
            List<LPABR30RegionSettingChild> regionCollection = new List<LPABR30RegionSettingChild>();

            // Each of the three table children is built from the keys carrying its number, e.g.
            // TBL2NAME, TBL2GAIN and so on for i = 2, compared through CompareOrdinalIgnoreCase. A
            // child with no matching keys keeps its constructor defaults.
            for (int i = 1; i <= TABLE_CHILD_COUNTS; i++)//外部デバイスの設定値:テーブルデータ有効個数
            {
                var setting = new LPABR30TableSettingChild(i);
                try
                {
                    // Every key of the dictionary is scanned for every child number, so the work
                    // is the key count times three here and times ten for regions.
                    foreach (var key in list.Keys)
                    {
                        if (key.CompareOrdinalIgnoreCase($"TBL{i}NAME"))
                        {//テーブルネーム
                            // The table name is copied as raw text.
                            setting.TableName = list[key];
                        }
                        else if (key.CompareOrdinalIgnoreCase($"TBL{i}SHUTT"))
                        {//シャッタ速度
                            // Integer fields are set only when the text parses; an unparsable
                            // value leaves the child's default in place rather than failing.
                            if (int.TryParse(list[key], out int shutterSpeedValue))
                            {
                                // The parsed integer is cast to ShutterSpeedType without a range
                                // check, so a number outside the enum's named values is stored as
                                // it is.
                                setting.ShutterSpeed = ((ShutterSpeedType)shutterSpeedValue);
                            };
                        }
                        else if (key.CompareOrdinalIgnoreCase($"TBL{i}GAIN"))
                        {//ゲイン
                            if (int.TryParse(list[key], out int gain))
                            {
                                setting.Gain = gain;
                            }
                        }
                        else if (key.CompareOrdinalIgnoreCase($"TBL{i}BLKLV"))
                        {//黒レベル
                            if (int.TryParse(list[key], out int black))
                            {
                                setting.BlackLevel = black;
                            }
                        }
                        else if (key.CompareOrdinalIgnoreCase($"TBL{i}TOUT"))
                        {//制限時間
                            if (int.TryParse(list[key], out int time))
                            {
                                setting.TimeOut = time;
                            }
                        }
                        else if(key.CompareOrdinalIgnoreCase($"TBL{i}FLASH"))
                        {//照明数
                            // FLASH carries five comma-separated numbers in the order external,
                            // internal A, B, C and D, e.g. 1,0,0,1,1, and each parses
                            // independently. Fewer than five parts throws
                            // IndexOutOfRangeException, which the catch below turns into disposal
                            // and a rethrow.
                            var light = list[key].Split(',');
                            if (int.TryParse(light[0], out int external))
                            {
                                setting.ExternalFlash = external;
                            }
                            if (int.TryParse(light[1], out int internalA))
                            {
                                setting.InternalFlashA = internalA;
                            }
                            if (int.TryParse(light[2], out int internalB))
                            {
                                setting.InternalFlashB = internalB;
                            }
                            if (int.TryParse(light[3], out int internalC))
                            {
                                setting.InternalFlashC = internalC;
                            }
                            if (int.TryParse(light[4], out int internalD))
                            {
                                setting.InternalFlashD = internalD;
                            }
                        }
                        else if(key.CompareOrdinalIgnoreCase($"TBL{i}IMGPROC"))
                        {//画像処理フィルタ
                            // IMGPROC is read the same way: five comma-separated numbers are
                            // mapped in order to ImageFilter1 through ImageFilter5 and cast to
                            // ImageFilterType.
                            var filter = list[key].Split(',');
                            if (int.TryParse(filter[0], out int f1))
                            {
                                setting.ImageFilter1 = (ImageFilterType)f1;
                            }
                            if (int.TryParse(filter[1], out int f2))
                            {
                                setting.ImageFilter2 = (ImageFilterType)f2;
                            }
                            if (int.TryParse(filter[2], out int f3))
                            {
                                setting.ImageFilter3 = (ImageFilterType)f3;
                            }
                            if (int.TryParse(filter[3], out int f4))
                            {
                                setting.ImageFilter4 = (ImageFilterType)f4;
                            }
                            if (int.TryParse(filter[4], out int f5))
                            {
                                setting.ImageFilter5 = (ImageFilterType)f5;
                            }
                        }
                        else if (key.CompareOrdinalIgnoreCase($"TBL{i}ROINO"))
                        {//包含領域No.
                            // The region reference is kept as raw text, not parsed.
                            setting.Region = list[key];
                        }
                    }
                    // Only a child that parsed without an exception is added to the list.
                    tableCollection.Add(setting);
                }
                catch
                {
                    // On failure, the current child and all children collected so far are disposed
                    // before the exception propagates to BuildNodes. The list is copied and
                    // cleared first, so it never holds disposed items.
                    setting.Dispose();
                    var disposing = tableCollection.ToArray();
                    tableCollection.Clear();
                    foreach (var item in disposing)
                    {
                        item.Dispose();
                    }
                    throw;
                }
            }

            // 設定値走査部の処理効率を向上させる為に定数を使用
            for (int i = 1;i <= REGION_CHILD_COUNTS; i++)//外部デバイスの設定値:包含領域設定個数
            {
                // Region children follow the same pattern, with ROIn keys for geometry and timeout
                // and RSYn keys for symbol options, e.g. ROI3SIZE and RSY3TYPE for i = 3.
                var setting = new LPABR30RegionSettingChild(i);
                try
                {
                    foreach (var key in list.Keys)
                    {
                        if (key.CompareOrdinalIgnoreCase($"ROI{i}SET"))
                        {//包含領域設定値
                            // Region integer and enum fields follow the table rule: they are set
                            // only when the text parses and are cast to the enum type without a
                            // range check.
                            if (int.TryParse(list[key], out int data))
                            {
                                setting.RegionData = data;
                            }
                        }
                        else if (key.CompareOrdinalIgnoreCase($"ROI{i}SIZE"))
                        {//包含領域
                            // SIZE holds four comma-separated numbers mapped in order to X, Y,
                            // width and height; e.g. 10,20,300,200 gives RegionX 10 and RegionH
                            // 200. Fewer than four parts throws and triggers the cleanup below.
                            var containedArea = list[key].Split(',');
                            if (int.TryParse(containedArea[0], out int x))
                            {
                                setting.RegionX = x;
                            }
                            if (int.TryParse(containedArea[1], out int y))
                            {
                                setting.RegionY = y;
                            }
                            if (int.TryParse(containedArea[2], out int w))
                            {
                                setting.RegionW = w;
                            }
                            if (int.TryParse(containedArea[3], out int h))
                            {
                                setting.RegionH = h;
                            }
                        }
                        else if (key.CompareOrdinalIgnoreCase($"ROI{i}TOUT"))
                        {//読取り制限時間
                            if (int.TryParse(list[key], out int time))
                            {
                                setting.DecodeTimeOut = time;
                            }
                        }
                        else if (key.CompareOrdinalIgnoreCase($"RSY{i}MIRROR"))
                        {//反転シンボル
                            if (int.TryParse(list[key], out int mirror))
                            {
                                setting.MirrorSymbol = ((MirrorType)mirror);
                            }
                        }
                        else if (key.CompareOrdinalIgnoreCase($"RSY{i}DPM"))
                        {//DPMリーディング
                            if (int.TryParse(list[key], out int dpm))
                            {
                                setting.DpmReading = ((DPMOptionType)dpm);
                            }
                        }
                        else if (key.CompareOrdinalIgnoreCase($"RSY{i}VERIMODE"))
                        {//判定機能
                            if (int.TryParse(list[key], out int veri))
                            {
                                setting.VerifyFunction = ((VerifyFunctionType)veri);
                            }
                        }
                        else if (key.CompareOrdinalIgnoreCase($"RSY{i}VERIDATA"))
                        {//判定データ
                            // Verification data and the verification mask are stored as raw text.
                            setting.VerifyData = (list[key]);
                        }
                        else if (key.CompareOrdinalIgnoreCase($"RSY{i}VERIMASK"))
                        {//判定マスク
                            setting.VerifyMask = (list[key]);
                        }
                        else if (key.CompareOrdinalIgnoreCase($"RSY{i}TYPE"))
                        {//読取り対象
                            // TYPE is a comma-separated list of symbology tokens. Each recognized
                            // token turns its flag on and unknown tokens are ignored, so c128,qr
                            // sets SymbolC128 and SymbolQr and leaves the rest at their defaults.
                            var barcode = list[key].Split(',');
                            if (barcode.Count() > 0)
                            {
                                foreach (var key2 in barcode)
                                {
                                    if (key2.CompareOrdinalIgnoreCase("c128"))
                                    {
                                        setting.SymbolC128 = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("c39"))
                                    {
                                        setting.SymbolC39 = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("c93"))
                                    {
                                        setting.SymbolC93 = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("c93"))
                                    {
                                        setting.SymbolC93 = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("cb"))
                                    {
                                        setting.SymbolCb = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("db"))
                                    {
                                        setting.SymbolDb = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("itf"))
                                    {
                                        setting.SymbolItf = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("uje"))
                                    {
                                        setting.SymbolUje = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("az"))
                                    {
                                        setting.SymbolAz = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("dm"))
                                    {
                                        setting.SymbolDm = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("qr"))
                                    {
                                        setting.SymbolQr = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("pdf"))
                                    {
                                        setting.SymbolPdf = (true);
                                    }
                                    else if (key2.CompareOrdinalIgnoreCase("cc"))
                                    {
                                        setting.SymbolCc = (true);
                                    }
                                }
                            }
                        }
                    }
                    regionCollection.Add(setting);
                }
                catch
                {
                    // Same cleanup as for the table children: the current and already collected
                    // region children are disposed before rethrowing.
                    setting.Dispose();
                    var disposing = regionCollection.ToArray();
                    regionCollection.Clear();
                    foreach (var item in disposing)
                    {
                        item.Dispose();
                    }
                    throw;
                }
            }

            // The child lists are attached only after both loops succeed, so the parents passed in
            // never see partly parsed children.
            tableSetting.TableSettingChildList = tableCollection;
            regionSetting.RegionChildList = regionCollection;
        }
        #endregion
    }
}
