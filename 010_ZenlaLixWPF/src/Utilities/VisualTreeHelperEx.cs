/*
 * Static helpers for walking WPF element trees and for hit testing. GetParent is the common step:
 * it prefers the visual parent, can fall back to the logical parent, and also handles content
 * elements and Visual3D. The ancestor searches and GetRootVisual climb by that step. The
 * descendant searches check a node's direct children before descending into each child in turn.
 * Hit testing collects every visible, hit-testable result in HitTestHelper, maps each hit to its
 * nearest UIElement ancestor, and returns the first ancestor of the requested type.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Media;
using System.Windows.Media.Animation;
using System.Windows.Media.Media3D;

namespace ZenlaLix.WPF.Utilities {
    /// <summary>
    /// Every search begins at the parent of its argument, or at the children of it, so the argument
    /// itself is never returned.
    /// </summary>
    public static class VisualTreeHelperEx {
        /// <summary>
        /// DependencyObjectからVisualツリー上の先祖要素を検索し
        /// 最初に見つかった目的の型を返します。見つからない場合はnullを返します。
        /// </summary>
        public static T GetVisualAncestor<T>(this DependencyObject o) where T : DependencyObject
        {
            // A ContentElement has no visual parent, so the code first climbs the logical tree
            // until it reaches a node that is not a ContentElement.
            while (o is ContentElement)
            {
                o = LogicalTreeHelper.GetParent(o);
            }

            if (o != null)
            {
                DependencyObject parent = o;
                while (parent != null)
                {
                    // The climb starts with the parent, so o itself is never returned even when it
                    // is a T.
                    parent = System.Windows.Media.VisualTreeHelper.GetParent(parent);
                    if (parent is T)
                        return parent as T;
                }
            }

            return null;
        }

        /// <summary>
        /// DependencyObject の親を検索し RootVisual または RootVisual3D を返します。
        /// 見つからない場合は、最初に渡された DependencyObject を返します。
        /// </summary>
        public static DependencyObject GetRootVisual(this DependencyObject o)
        {
            // root keeps the last Visual or Visual3D seen while climbing. A start object with no
            // visual ancestor comes back unchanged.
            DependencyObject ancestor = o;
            DependencyObject root = o;

            while (ancestor != null)
            {
                if (ancestor is Visual || ancestor is Visual3D)
                    root = ancestor;

                ancestor = GetParent(ancestor);
            }

            return root;
        }

        /// <summary>
        /// 対象の親を取得します。
        /// Visualツリー上の親は論理ツリー上の親を参照します。
        /// Visual3D に対しては Visual3D の親を返します。
        /// </summary>
        public static DependencyObject GetParent(this DependencyObject child)
        {
            // The logical parent is included as a fallback.
            return GetParent(child, true);
        }

        /// <summary>
        /// 対象の親を取得します。
        /// オプションで論理ツリー上の親または Visual ツリー上の親を参照するか選択できます。
        /// Visual3D に対しては Visual3D の親を返します。
        /// </summary>
        public static DependencyObject GetParent(this DependencyObject child, bool includeLogicalParent)
        {
            if (child != null)
            {
                // For a Visual, the visual parent wins; the logical Parent is used only when there
                // is no visual parent and the fallback is allowed.
                if (child is Visual)
                {
                    DependencyObject visualParent = System.Windows.Media.VisualTreeHelper.GetParent(child as Visual);

                    if (visualParent != null)
                    {
                        return visualParent;
                    }

                    if (includeLogicalParent)
                    {
                        FrameworkElement element = child as FrameworkElement;
                        if (element != null)
                        {
                            return element.Parent;
                        }
                    }

                    return null;
                }

                // A FrameworkContentElement has only a logical parent, so with
                // includeLogicalParent false it falls through and gets null.
                if (includeLogicalParent)
                {
                    FrameworkContentElement contentElement = child as FrameworkContentElement;
                    if (contentElement != null)
                    {
                        return contentElement.Parent;
                    }
                }

                Visual3D visual3D = child as Visual3D;
                if (visual3D != null)
                {
                    return System.Windows.Media.VisualTreeHelper.GetParent(visual3D);
                }
            }

            return null;
        }

        /// <summary>
        /// ビジュアルツリー上で指定されたオブジェクトの先祖要素から指定された型の要素を探します。
        /// </summary>
        public static T GetAncestorFromType<T>(this DependencyObject descendant) where T : DependencyObject
        {
            // By default, subclasses of T also match.
            return GetAncestorFromType<T>(descendant, true);
        }

        /// <summary>
        /// ビジュアルツリー上で指定されたオブジェクトの先祖要素から指定された型の要素を探します。
        /// </summary>
        public static T GetAncestorFromType<T>(this DependencyObject descendant, bool allowSubclassOfType) where T : DependencyObject
        {
            // Climbs through GetParent, so logical parents take part. For example, with T Panel
            // and a Grid parent, the Grid is returned when subclasses are allowed; otherwise the
            // climb continues.
            DependencyObject current = descendant;
            while (current != null)
            {
                DependencyObject parent = current.GetParent();
                if (parent != null)
                {
                    Type type = parent.GetType();
                    if (type == typeof(T))
                    {
                        return (T)parent;
                    }
                    else
                    {
                        if (allowSubclassOfType)
                        {
                            if (typeof(T).IsAssignableFrom(type))
                            {
                                return (T)parent;
                            }
                        }
                    }
                }
                current = parent;
            }

            return null;
        }

        /// <summary>
        /// 指定された親コントロールの Visual ツリーから要素を探し name と一致する最初の要素を返す。
        /// 見つからない場合は null を返す。Visual ツリー上の兄弟は探さないのでviewは自身になる
        /// </summary>
        public static T GetDescendantFromName<T>(this DependencyObject parent, string name) where T : FrameworkElement
        {
            if (parent != null)
            {
                var childCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);

                // A parent with no visual children yields null.
                if (1 <= childCount)
                {
                    // 兄弟の検索を先にやる
                    for (int i = 0; i < childCount; i++)
                    {
                        // A child that is not a T is skipped in the name check even when its Name
                        // matches; names are compared exactly.
                        var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i) as T;

                        if (child != null && child.Name == name)
                        {
                            return child;
                        }
                    }

                    // 子オブジェクトの検索処理
                    for (int i = 0; i < childCount; i++)
                    {
                        // Each child's subtree is searched in order. A direct child named name
                        // wins over a deeper match inside an earlier sibling.
                        var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                        {
                            if (child != null)
                            {
                                // 再帰
                                var retValue = GetDescendantFromName<T>(child, name);
                                if (retValue != null)
                                    return retValue;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// 指定された親コントロールの Visual ツリーから要素を探し 指定された型 と一致する最初の子要素を返す。
        /// 見つからない場合は null を返す。
        /// </summary>
        public static T GetDescendantFromType<T>(this DependencyObject parent) where T : DependencyObject
        {
            // By default, subclasses of T also match.
            return GetDescendantFromType<T>(parent, true);
        }

        /// <summary>
        /// 指定された親コントロールの Visual ツリーから要素を探し 指定された型 と一致する最初の子要素を返す。
        /// 見つからない場合は null を返す。
        /// </summary>
        public static T GetDescendantFromType<T>(this DependencyObject parent, bool allowSubclassOfType) where T : DependencyObject
        {
            if (parent != null)
            {
                var childCount = System.Windows.Media.VisualTreeHelper.GetChildrenCount(parent);

                if (1 <= childCount)
                {
                    // 兄弟の検索を先にやる
                    for (int i = 0; i < childCount; i++)
                    {
                        // The as cast already admits subclasses, so allowSubclassOfType false only
                        // restricts the result to the exact type.
                        var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i) as T;
                        if (child != null)
                        {
                            Type type = child.GetType();
                            if (type == typeof(T))
                            {
                                return child;
                            }
                            else
                            {
                                if (allowSubclassOfType)
                                {
                                    if (typeof(T).IsAssignableFrom(type))
                                    {
                                        return child;
                                    }
                                }
                            }
                        }
                    }

                    // 子オブジェクトの検索処理
                    for (int i = 0; i < childCount; i++)
                    {
                        var child = System.Windows.Media.VisualTreeHelper.GetChild(parent, i);
                        {
                            if (child != null)
                            {
                                // 再帰
                                var retValue = GetDescendantFromType<T>(child, allowSubclassOfType);
                                if (retValue != null)
                                    return retValue;
                            }
                        }
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// True exactly when GetHitElementFromPosition finds an element.
        /// </summary>
        public static bool IsHitElementFromPosition<T>(this DependencyObject o, Point point) where T : DependencyObject
        {
            var hitElement = GetHitElementFromPosition<T>(o, point);
            return (hitElement != null);
        }

        /// <summary>
        /// point is taken in the coordinate space of o. An o that is not a Visual yields null.
        /// </summary>
        public static T GetHitElementFromPosition<T>(this DependencyObject o, Point point) where T : DependencyObject
        {
            Visual visualObject = o as Visual;



            if (visualObject != null)
            {



                var hitTestHelper = new HitTestHelper();
                // HitTest runs both callbacks synchronously, so the helper's list is complete once
                // the call returns.
                VisualTreeHelper.HitTest(visualObject, hitTestHelper.FilterCallback, hitTestHelper.ResultCallback, new PointHitTestParameters(point));

                // Hits are enumerated in the order they were reported, and the first one with an
                // ancestor of type T decides the result.
                foreach (var item in hitTestHelper.HitElements)
                {
                    // The search starts above the hit's UIElement, so that element itself is never
                    // the result.
                    var retValue = item.GetAncestorFromType<T>();

                    if (retValue != null)
                    {
                        return retValue;
                    }
                }
            }

            return null;
        }

        public static T GetHitElementFromGeometry<T>(this DependencyObject o, Geometry geometry) where T : DependencyObject
        {
            Visual visualObject = o as Visual;



            if (visualObject != null)
            {



                var hitTestHelper = new HitTestHelper();
                // Same flow as the point test, but a hit is any element whose geometry intersects
                // or lies inside geometry.
                VisualTreeHelper.HitTest(visualObject, hitTestHelper.FilterCallback, hitTestHelper.ResultCallback, new GeometryHitTestParameters(geometry));

                foreach (var item in hitTestHelper.HitElements)
                {
                    var retValue = item.GetAncestorFromType<T>();

                    if (retValue != null)
                    {
                        return retValue;
                    }
                }
            }

            return null;
        }

        #region Class - HitTestHelper

        /// <summary>
        /// Collects raw hit results for a single HitTest call; a new instance is made for each
        /// query.
        /// </summary>
        private class HitTestHelper {
            private readonly List<DependencyObject> hitResults;

            public HitTestHelper() {
                this.hitResults = new List<DependencyObject>();
            }

            public IEnumerable<UIElement> HitElements
            {
                get
                {
                    // The mapping is lazy. Each hit becomes its nearest UIElement ancestor, not
                    // the hit itself, and a hit with none maps to null.
                    return this.hitResults.Select(r => r.GetVisualAncestor<UIElement>());
                }
            }

            public HitTestFilterBehavior FilterCallback(DependencyObject o) {
                Boolean isVisible = false;
                Boolean isHitTestVisible = false;

                UIElement element2d = o as UIElement;
                if (element2d != null) {
                    isVisible = element2d.IsVisible;
                    if (isVisible) {
                        isHitTestVisible = element2d.IsHitTestVisible;
                    }
                }
                else {
                    UIElement3D element3d = o as UIElement3D;
                    if (element3d != null) {
                        isVisible = element3d.IsVisible;
                        if (isVisible) {
                            isHitTestVisible = element3d.IsHitTestVisible;
                        }
                    }
                    else {
                        // Objects that are neither UIElement nor UIElement3D are always walked
                        // into.
                        return HitTestFilterBehavior.Continue;
                    }
                }

                // An invisible element is skipped with its whole subtree. A visible element that
                // is not hit-test-visible is skipped itself, but its children are still tested.
                HitTestFilterBehavior filterBehavior = HitTestFilterBehavior.ContinueSkipSelfAndChildren;
                if (isVisible) {
                    filterBehavior = isHitTestVisible ? HitTestFilterBehavior.Continue : HitTestFilterBehavior.ContinueSkipSelf;
                }

                return filterBehavior;
            }

            public HitTestResultBehavior ResultCallback(HitTestResult result) {
                this.hitResults.Add(result.VisualHit);
                // Continue keeps collecting after the first hit, so every hit along the test is
                // recorded, not just the topmost.
                return HitTestResultBehavior.Continue;
            }
        }

        #endregion
    }
}
