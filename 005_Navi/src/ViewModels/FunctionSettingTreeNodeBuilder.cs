/*
 * Turns the settings of a MarkingFile or RootFile into the top level of the function settings
 * tree. Each node is built the same way: construct, BeginInit, attach any children, EndInit in a
 * finally block, and Dispose plus rethrow if anything fails. Group nodes for counters, limit dates
 * and lots are always created, even with no matching settings. Lookup list, rank and external
 * offset nodes appear only when such a setting exists, and the last two only when their feature is
 * supported. Display orders are handed out in a fixed sequence through a ref counter, and each
 * collection is sorted before it is returned.
 */
using LmCore.MarkingData;
using LmCore.Utility;
using Navi.Utilities;

using System;
using System.Collections.Generic;
using System.Linq;

namespace Navi.ViewModels
{
    /// <summary>
    /// 加工条件一覧の加工条件の表示モデルを構築するためのメソッドを提供します。
    /// </summary>
    internal class FunctionSettingTreeNodeBuilder
    {
        /// <summary>
        /// このクラスのインスタンスを表します。
        /// </summary>
        private static FunctionSettingTreeNodeBuilder instance;

        /// <summary>
        /// <see cref="FunctionSettingTreeNodeBuilder"/> クラスの新しいインスタンスを生成します。
        /// </summary>
        private FunctionSettingTreeNodeBuilder()
        {
        }

        /// <summary>
        /// このクラスのインスタンスを取得します。
        /// </summary>
        /// 
        /// <returns>
        /// このクラスのインスタンスを返します。
        /// </returns>
        public static FunctionSettingTreeNodeBuilder GetInstance()
        {
            // The single instance is created on the first call and returned on every later one.
            return instance ?? (instance = new FunctionSettingTreeNodeBuilder());
        }

        /// <summary>
        /// 指定のファイルからツリーのノードをすべて構築します。
        /// </summary>
        /// 
        /// <param name="file">
        /// ツリーの構築元になる <see cref="MarkingFile"/> オブジェクト
        /// </param>
        /// 
        /// <returns>
        /// すべての加工条件が格納された <see cref="FunctionSettingTreeNodeCollection"/> オブジェクト
        /// </returns>
        public FunctionSettingTreeNodeCollection BuildNodes(MarkingFile file)
        {
            // Returns null, not an empty collection, when the file or its settings are null.
            FunctionSettingTreeNodeCollection results = null;
            if (file != null)
            {
                var settings = file.Settings;
                if (settings != null)
                {
                    results = new FunctionSettingTreeNodeCollection();

                    results.Update(target =>
                    {
                        // The shared counter starts at 0. The private BuildNodes uses 0 to 3 for
                        // the counter, limit date, lot and lookup list, leaving it at 4 even when
                        // no lookup list node is made.
                        int displayOrder = 0;
                        // 加工条件を条件設定を構築する。
                        foreach (FunctionSettingTreeNode node in
                            BuildNodes(settings, ref displayOrder))
                        {
                            target.Add(node);
                        }

                        // ランク設定設定が使用可能な場合
                        if (FunctionLimitChecker.Current.IsSupported(
                                FunctionLimitKeys.FLK_RANK))
                        {
                            // ファンクションランク対象を探し、条件ノードを構築する。
                            FunctionRankSetting rankSetting = settings.OfType<FunctionRankSetting>().FirstOrDefault();
                            // The rank node takes order 4 and is skipped when the settings hold no
                            // FunctionRankSetting; only the first rank setting is used.
                            FunctionSettingTreeNode rnkNode = CreateRnkNodes(rankSetting, displayOrder);
                            if (rnkNode != null)
                            {
                                target.Add(rnkNode);
                            }
                        }

                        // The counter advances whether or not a rank node was added, so the
                        // external offset node always gets order 5.
                        displayOrder++;
                        //外部オフセット設定が使用可能な場合
                        if (FunctionLimitChecker.Current.IsSupported(
                                FunctionLimitKeys.FLK_EXTERNALOFFSET))
                        {
                            ExternalOffsetSetting offsetSetting = settings.OfType<ExternalOffsetSetting>().FirstOrDefault();
                            // Only the first ExternalOffsetSetting is used; if none is found, no
                            // node is added.
                            FunctionSettingTreeNode offsetNode = BuildNode(offsetSetting, displayOrder);
                            if (offsetNode != null)
                            {
                                target.Add(offsetNode);
                            }
                        }
                    });
                    results.Sort();
                }
            }
            return results;
        }

        /// <summary>
        /// 指定のファイルからツリーのノードをすべて構築します。
        /// </summary>
        /// 
        /// <param name="root">
        /// ツリーの構築元になる <see cref="RootFile"/> オブジェクト
        /// </param>
        /// 
        /// <returns>
        /// すべての加工条件が格納された <see cref="FunctionSettingTreeNodeCollection"/> オブジェクト
        /// </returns>
        public FunctionSettingTreeNodeCollection BuildNodes(RootFile root)
        {
            FunctionSettingTreeNodeCollection results = null;
            if (root != null)
            {
                var settings = root.Settings;
                if (settings != null)
                {
                    results = new FunctionSettingTreeNodeCollection();

                    // Works like the MarkingFile overload but without rank and external offset
                    // nodes, so the orders end at 3.
                    results.Update(target =>
                    {
                        // 加工条件を条件設定を構築する。
                        int displayOrder = 0;
                        foreach (FunctionSettingTreeNode node in
                            BuildNodes(settings, ref displayOrder))
                        {
                            target.Add(node);
                        }
                    });
                    results.Sort();
                }
            }
            return results;
        }

        /// <summary>
        /// 指定の加工条件からツリーのノードをすべて構築します。
        /// </summary>
        /// 
        /// <param name="settings">
        /// ツリーの構築元になる加工条件を管理するコレクション
        /// </param>
        /// <param name="displayOrder">
        /// 設定のツリーの表示順
        /// </param>
        /// 
        /// <returns>
        /// 加工条件から構築したノードを管理する <see cref="IEnumerable{T}"/> オブジェクト
        /// </returns>
        private IEnumerable<FunctionSettingTreeNode> BuildNodes(
            IEnumerable<SettingBase> settings, ref int displayOrder)
        {
            // displayOrder is passed by ref so the caller continues numbering after the four
            // orders used here.
            List<FunctionSettingTreeNode> results = new List<FunctionSettingTreeNode>();

            // 変動カウンタ対象を探し、条件ノードを構築する。
            var counterSettings = settings.OfType<FunctionCounterSetting>();
            // Each postfix increment passes the current value and then advances it, so the
            // counter, limit date and lot groups get consecutive orders, e.g. 0, 1 and 2 when
            // starting at 0.
            var counterSettingNode = BuildNode(counterSettings, displayOrder++);
            results.Add(counterSettingNode);

            // 期限設定対象を探し、条件ノードを構築する。
            var limitSettings = settings.OfType<FunctionLimitDateSetting>();
            var limitDateNode = BuildNode(limitSettings, displayOrder++);
            results.Add(limitDateNode);

            // ロット設定対象を探し、条件ノードを構築する。
            var lotSettings = settings.OfType<FunctionLotSetting>();
            var lotsettingNode = BuildNode(lotSettings, displayOrder++);
            results.Add(lotsettingNode);

            //呼出リスト情報を取得し、ノードを構築する。
            LookupListSetting lookupSetting = settings.OfType<LookupListSetting>().FirstOrDefault();
            // The order is used up even when no lookup list setting exists and BuildNode returns
            // null.
            FunctionSettingTreeNode node = BuildNode(lookupSetting, displayOrder++);
            //呼出リスト情報は複数生成しない仕様のため、条件を満たす場合のみノード登録
            if (node != null)
            {
                results.Add(node);
            }

            return results;
        }

        /// <summary>
        /// 指定の加工条件からツリーのノードを構築します。
        /// </summary>
        /// 
        /// <typeparam name="TSetting">
        /// ツリーの構築元になる加工条件情報を処理するコレクションが保持するオブジェクトの種類
        /// </typeparam>
        /// 
        /// <param name="settings">
        /// ツリーの構築元になる加工条件を管理するコレクション
        /// </param>
        /// <param name="displayOrder">
        /// 設定のツリーの表示順
        /// </param>
        /// 
        /// <returns>
        /// 加工条件から構築したノードを表す <see cref="FunctionSettingTreeNode"/> オブジェクト
        /// </returns>
        private FunctionSettingTreeNode BuildNode<TSetting>(
            IEnumerable<TSetting> settings, int displayOrder)
            where TSetting : FunctionSettingBase
        {
            // Group node: its type comes from TSetting and it has no source, so EndInit returns
            // early and no expanded state is copied.
            FunctionSettingTreeNode result = new FunctionSettingTreeNode(typeof(TSetting), displayOrder);
            try
            {
                try
                {
                    // BeginInit must run before AddChildren, because it creates the Children
                    // collection that AddChildren fills.
                    result.BeginInit();
                    var children = BuildChildrenNodes(settings);
                    result.AddChildren(children);
                }
                finally
                {
                    // EndInit in the finally resets the initializing flag even when building the
                    // children throws; the outer catch then disposes the half-built node and
                    // rethrows.
                    result.EndInit();
                }
            }
            catch
            {
                result.Dispose();
                throw;
            }
            return result;
        }

        /// <summary>
        /// ランク条件のノード群を生成します。
        /// </summary>
        /// 
        /// <param name="setting">
        /// ランク条件を表す <see cref="FunctionRankSetting"/> オブジェクト
        /// </param>
        /// <param name="displayOrder">
        /// 設定のツリーの表示順
        /// </param>
        /// 
        /// <returns>
        /// ランク条件に基づいたノードを表す <see cref="FunctionSettingTreeNode"/> オブジェクト
        /// </returns>
        private FunctionSettingTreeNode CreateRnkNodes(
            FunctionRankSetting setting, int displayOrder)
        {
            if (setting != null)
            {
                // Unlike the group nodes, the rank node wraps the setting itself. It therefore
                // takes the expanded state from the setting in EndInit and, being a
                // FunctionRankSetting, shows no DisplayIndex.
                FunctionSettingTreeNode result = new FunctionSettingTreeNode(setting, displayOrder);
                try
                {
                    try
                    {
                        result.BeginInit();
                        // Each rank condition becomes a child ordered by its ID.
                        var rankConditions = BuildChildrenNodes(setting.RankConditionSettings);
                        result.AddChildren(rankConditions);
                    }
                    finally
                    {
                        result.EndInit();
                    }
                }
                catch
                {
                    result.Dispose();
                    throw;
                }
                return result;
            }
            // No rank setting means no node.
            return null;
        }

        /// <summary>
        /// 指定の加工条件のコレクションから親ノードの子を生成します。
        /// </summary>
        internal IEnumerable<FunctionSettingTreeNode> BuildChildrenNodes<TSetting>(IEnumerable<TSetting> settings) where TSetting : FunctionSettingBase
        {
            IEnumerable<FunctionSettingTreeNode> children = Enumerable.Empty<FunctionSettingTreeNode>();
            // Null or empty input gives an empty sequence, which AddChildren ignores.
            if (!settings.IsNullOrEmpty())
            {
                List<FunctionSettingTreeNode> children_ = new List<FunctionSettingTreeNode>();
                foreach (TSetting counterSetting in settings)
                {
                    // Each child uses its setting ID as its display order, so sorting arranges
                    // children by ID, e.g. IDs 3, 1, 2 end up as 1, 2, 3.
                    FunctionSettingTreeNode counterSettingNode = BuildNode(counterSetting, counterSetting.ID);
                    if (counterSettingNode != null)
                    {
                        children_.Add(counterSettingNode);
                    }
                }
                children = children_;
            }
            return children;
        }

        /// <summary>
        /// 指定の加工条件から親ノードを生成します。
        /// </summary>
        private FunctionSettingTreeNode BuildNode<TSetting>(
            TSetting setting, int displayOrder)
            where TSetting : SettingBase
        {
            // A null setting gives null, which callers check before adding.
            FunctionSettingTreeNode result = null;
            if (setting != null)
            {
                result = new FunctionSettingTreeNode(setting, displayOrder);
                try
                {
                    try
                    {
                        // BeginInit creates an empty Children collection and sets the display
                        // name, index and excerpt; no children are added for a single setting.
                        result.BeginInit();
                    }
                    finally
                    {
                        result.EndInit();
                    }
                }
                catch
                {
                    result.Dispose();
                    throw;
                }
            }
            return result;
        }
    }
}
