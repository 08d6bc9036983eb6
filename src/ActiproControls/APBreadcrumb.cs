/*
 * Extends the breadcrumb with a back/forward history of up to 20 steps and with upkeep of the path
 * list bound to Trails. Selection changes reach OnSelectedContainerChanged, which records a cloned
 * step through AddHistoryAction. The BrowseBack and BrowseForward commands move
 * CurrentHistoryIndex, which replays a step through GotoCurrentHistoryAction. During the replay a
 * nesting counter (Begin/EndChangingCurrentItem) stops new steps being recorded. Weak listeners on
 * trail items, their sub-lists, sub-items and history items react to a Deleted flag by cutting the
 * trail or dropping history steps. FHistory and FCurrentHistoryIndex are the state all these paths
 * share.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Data;
using System.Windows.Input;
using ActiproSoftware.Windows.Controls.Navigation;
using Quest.Tuning.Common.Applications;
using Quest.Tuning.Common.Applications.Interfaces;
using System.Collections.Specialized;
using System.Collections.ObjectModel;
using System.Diagnostics;

namespace Quest.Tuning.Common.Presentation.ActiproControls
{
    /// <summary>
    ///     增强化的面包屑控件
    /// </summary>
    public class APBreadcrumb : Breadcrumb
    {
        #region Const
        /// <summary>
        ///     HistoryActionList中HistoryAction的最多个数
        /// </summary>
        private const int C_HistoryMaxCount = 20;

        /// <summary>
        /// CurrentHistoryIndex初始值.
        /// </summary>
        private const int C_HistoryInitIndex = -1;

        /// <summary>
        /// Property names matched in the PropertyChanged handlers; C_Property_BreadcrumbSubItemList
        /// is also used to raise a synthetic change that registers an item's sub-list.
        /// </summary>
        private const string C_Property_Deleted = "Deleted";
        private const string C_Property_BreadcrumbSubItemList = "BreadcrumbSubItemList";
        #endregion

        #region Field

        /// <summary>
        /// History steps, oldest first; AddHistoryAction keeps it at C_HistoryMaxCount entries at
        /// most by dropping index 0. Every change is observed by History_CollectionChanged, which
        /// keeps Deleted listeners in step with the stored items.
        /// </summary>
        private readonly ObservableCollection<HistoryAction> FHistory = new ObservableCollection<HistoryAction>();

        /// <summary>
        /// Index of the shown step in FHistory. -1 is the initial value, and it also appears after
        /// the step at index 0 is dropped while current; the Back logic treats it as the newest
        /// step.
        /// </summary>
        private int FCurrentHistoryIndex = C_HistoryInitIndex;

        /// <summary>
        /// 保存最后面包屑的最后一个ITEM时，最后一个ITEM是否变化了
        /// </summary>
        private int FChangingCurrentItem = 0;

        /// <summary>
        /// Maps each deletable trail item to the sub-list it was subscribed through, so the old
        /// list can be found and detached when the item's BreadcrumbSubItemList property is
        /// replaced.
        /// </summary>
        private readonly Dictionary<IDeletableBreadcrumbItem, INotifyCollectionChanged> FStoreSubItemListWithATrail =
            new Dictionary<IDeletableBreadcrumbItem, INotifyCollectionChanged>();

        /// <summary>
        /// Maps each observed sub-list to the sub-items given a Deleted listener. A Reset carries
        /// no OldItems, so this record is the only way to detach them.
        /// </summary>
        private readonly Dictionary<IList, List<INotifyPropertyChanged>> FStoreSubItemWithASubItemList =
            new Dictionary<IList, List<INotifyPropertyChanged>>();

        /// <summary>
        /// Holds every listener this control attaches; handlers are removed per source or, with the
        /// handler-only overload, all at once.
        /// </summary>
        private readonly WeakEventHelper FWeakEventHelper = new WeakEventHelper();

        #endregion

        #region DependencyProperty
        /// <summary>
        /// The path list the control keeps in sync with the selection. GotoCurrentHistoryAction,
        /// OnSelectedContainerChanged and the Deleted handling write into it directly, so it must
        /// be a mutable IList.
        /// </summary>
        public static readonly DependencyProperty TrailsProperty = DependencyProperty.Register("Trails",
            typeof(IList), typeof(APBreadcrumb), new UIPropertyMetadata(null, OnTrailsPropertyChanged));

        public IList Trails
        {
            get { return (IList)GetValue(TrailsProperty); }
            set { SetValue(TrailsProperty, value); }
        }

        /// <summary>
        /// AutoRemoveTrailByDelectable is read only at the moment Trails changes; turning it on
        /// later does not attach listeners to an already assigned list.
        /// </summary>
        private static void OnTrailsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if ((bool)d.GetValue(AutoRemoveTrailByDelectableProperty))
            {
                ((APBreadcrumb)d).DoTrailsPropertyChanged(d, e);
            }
        }

        /// <summary>
        /// When true, OnConvertItem builds the trail from Trails, and the base conversion never
        /// runs.
        /// </summary>
        public static readonly DependencyProperty AutoConvertItemProperty = DependencyProperty.Register(
            "AutoConvertItem", typeof(bool), typeof(APBreadcrumb), new PropertyMetadata(true));

        public bool AutoConvertItem
        {
            get { return (bool)GetValue(AutoConvertItemProperty); }
            set { SetValue(AutoConvertItemProperty, value); }
        }

        public static readonly DependencyProperty AutoRemoveTrailByDelectableProperty = DependencyProperty.Register(
            "AutoRemoveTrailByDelectable", typeof(bool), typeof(APBreadcrumb), new PropertyMetadata(true));

        /// <summary>
        /// 自动处理Trail中依赖ITEM的可删除属性的变化
        /// </summary>
        public bool AutoRemoveTrailByDelectable
        {
            get { return (bool)GetValue(AutoRemoveTrailByDelectableProperty); }
            set { SetValue(AutoRemoveTrailByDelectableProperty, value); }
        }

        /// <summary>
        /// Setting a different value navigates at once through GotoCurrentHistoryAction. Setting
        /// the same value does nothing.
        /// </summary>
        public int CurrentHistoryIndex
        {
            get { return FCurrentHistoryIndex; }
            set
            {
                if (FCurrentHistoryIndex != value)
                {
                    FCurrentHistoryIndex = value;
                    GotoCurrentHistoryAction();
                }
            }
        }

        /// <summary>
        /// With at least two steps, Back is possible from -1 (treated as the newest step) or from
        /// any index above 0. Example: 3 steps at index 0 gives false; at index 2 or -1 it gives
        /// true.
        /// </summary>
        public bool CanGoToBackHistoryAction
        {
            get
            {
                bool result = false;

                if (FHistory.Count > 1)
                {
                    if (FCurrentHistoryIndex == C_HistoryInitIndex || FCurrentHistoryIndex > 0)
                    {
                        result = true;
                    }
                }
                return result;
            }
        }

        /// <summary>
        /// Forward needs a real index below the last one. -1 counts as the newest step, so it never
        /// allows Forward.
        /// </summary>
        public bool CanGoToForwardHistoryAction
        {
            get
            {
                bool result = false;

                if (FHistory.Count > 1 && FCurrentHistoryIndex != C_HistoryInitIndex
                    && FCurrentHistoryIndex < FHistory.Count - 1)
                {
                    result = true;
                }
                return result;
            }
        }


        /// <summary>
        /// 判断是否在设置CurrentItem中
        /// </summary>
        public bool IsChangingCurrentItem
        {
            get { return FChangingCurrentItem != 0; }
        }

        #endregion

        #region Constructor
        /// <summary>
        /// Both auto flags are set explicitly. The History listener is attached before any step can
        /// be added, so every stored step gets its Deleted listeners.
        /// </summary>
        public APBreadcrumb()
        {
            AutoConvertItem = true;
            AutoRemoveTrailByDelectable = true;
            Trails = null;

            // The binding named cbForward handles BrowseBack and is wired to the back handlers.
            // The one named cbBack handles BrowseForward and uses the forward handlers.
            CommandBinding cbForward = new CommandBinding();
            cbForward.Command = NavigationCommands.BrowseBack;
            cbForward.CanExecute += cbBack_CanExecute;
            cbForward.Executed += cbBack_Executed;

            CommandBinding cbBack = new CommandBinding();
            cbBack.Command = NavigationCommands.BrowseForward;
            cbBack.CanExecute += cbForward_CanExecute;
            cbBack.Executed += cbForward_Executed;

            CommandBindings.Add(cbForward);
            CommandBindings.Add(cbBack);

            // History_CollectionChanged subscribes to the items of each added step and
            // unsubscribes from those of each removed one.
            FHistory.CollectionChanged += History_CollectionChanged;
        }

        #endregion

        #region Protected
        /// <summary>
        /// Compares breadcrumb items by identity rather than by any overridden Equals; null hashes
        /// to -1.
        /// </summary>
        protected class BreadcrumbItemEqualityComparer : IEqualityComparer<object>
        {
            public bool Equals(object x, object y)
            {
                return ReferenceEquals(x, y);
            }

            public int GetHashCode(object obj)
            {
                if (obj == null)
                {
                    return -1;
                }

                return obj.GetHashCode();
            }
        }

        /// <summary>
        /// One history entry: the full path shown at that moment plus the selected element within
        /// it.
        /// </summary>
        [DebuggerDisplay("HistoryAction: {SelectedItem}")]
        protected class HistoryAction : ICloneable
        {
            public HistoryAction()
            {

            }

            public HistoryAction(object aSelectedItem, IList aItemList)
            {
                SelectedItem = aSelectedItem;
                ItemList = aItemList;
            }
            public object SelectedItem { get; set; }

            public IList ItemList { get; set; }

            //------------------------------------------------------------
            //  Creation and destruction
            //------------------------------------------------------------
            public object Clone()
            {
                HistoryAction result = new HistoryAction();

                // The selected element is found by reference position and re-picked at the same
                // position in the cloned path. This keeps the clone's selection pointing into its
                // own rebuilt items. Example: path [A,B,C] with B selected gives clone [A',B',C']
                // with B' selected.
                int selectIndex = ItemIndexOf(ItemList, SelectedItem);
                result.ItemList = CloneTrails(ItemList);
                result.SelectedItem = result.ItemList[selectIndex];

                return result;
            }
        }

        /// <summary>
        /// Walks the ExpandedContainer chain from the given container down to the deepest expanded
        /// level, adding each Header in order.
        /// </summary>
        private void GetCurrentTrail(ref IList aTrailList, BreadcrumbItem aItem)
        {
            aTrailList.Add(aItem.Header);
            if (aItem.ExpandedContainer != null)
            {
                GetCurrentTrail(ref aTrailList, aItem.ExpandedContainer);
            }
        }

        /// <summary>
        /// Follows the same ExpandedContainer chain and returns the first container whose Header is
        /// the very same object, or null when none matches.
        /// </summary>
        private BreadcrumbItem GetCurrentBreadcrumbItem(BreadcrumbItem aBItem, object aOItem)
        {
            BreadcrumbItem result = null;
            if (aBItem != null)
            {
                if (aBItem.Header == aOItem)
                {
                    result = aBItem;
                }
                else
                {
                    result = GetCurrentBreadcrumbItem(aBItem.ExpandedContainer, aOItem);
                }
            }

            return result;
        }

        /// <summary>
        /// 此方法应该只用于指针比较.
        /// </summary>
        /// <param name="aItemA"></param>
        /// <param name="aItemB"></param>
        /// <returns></returns>
        protected static bool ItemEquals(object aItemA, object aItemB)
        {
            // Identity only: two nulls are not equal, so a null entry never matches a null
            // selection.
            bool result = false;

            if (aItemA != null && aItemB != null && ReferenceEquals(aItemA, aItemB))
            {
                result = true;
            }

            return result;
        }

        protected static object ItemLast(IList aTrails)
        {
            object result = null;
            // A null or empty list has no last item.
            if (aTrails != null && aTrails.Count > 0)
            {
                result = aTrails[aTrails.Count - 1];
            }

            return result;
        }

        /// <summary>
        /// Returns a new list of the leading items for which aPredicate(item, index) holds. A
        /// generic source goes through LINQ TakeWhile; a non-generic IList is walked by index with
        /// the same stop rule.
        /// </summary>
        protected static IList ItemTakeWhile(IList aSource, Func<object, int, bool> aPredicate)
        {
            IList result = null;
            if (aSource is IEnumerable<object>)
            {
                result = ((IEnumerable<object>)aSource)
                    .TakeWhile(aPredicate)
                    .ToList();
            }
            else
            {
                result = new List<object>();
                for (int i = 0; i < aSource.Count; i++)
                {
                    if (!aPredicate(aSource[i], i))
                    {
                        break;
                    }

                    result.Add(aSource[i]);
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the first position holding the very same object, or -1 when absent or when aItem
        /// is null.
        /// </summary>
        protected static int ItemIndexOf(IList aTrails, object aItem)
        {
            int result = -1;
            for (int i = 0; i < aTrails.Count; i++)
            {
                if (ItemEquals(aTrails[i], aItem))
                {
                    result = i;
                    break;
                }
            }

            return result;
        }

        /// <summary>
        /// Same as LINQ Any, with an index loop for lists that are not IEnumerable&lt;object&gt;.
        /// </summary>
        protected static bool ItemAny(IList aSource, Func<object, bool> aPredicate)
        {
            bool result = false;
            if (aSource is IEnumerable<object>)
            {
                result = ((IEnumerable<object>)aSource)
                    .Any(aPredicate);
            }
            else
            {
                result = false;
                for (int i = 0; i < aSource.Count; i++)
                {
                    if (aPredicate(aSource[i]))
                    {
                        result = true;
                        break;
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Copies a path from last to first, inserting each copy at the front, so the result keeps
        /// the original order. At each step result[j + 1] is the copy of the next-deeper entry.
        /// Items that rebuild themselves get that copy written into their rebuilt sub-list at the
        /// slot the original child had, so the copied chain links to copied children. Items that
        /// cannot be rebuilt are reused as they are; other ICloneable items are cloned.
        /// </summary>
        protected static IList CloneTrails(IList aTrails)
        {
            IList result = new ArrayList();

            int j = 0;
            for (int i = aTrails.Count - 1; i >= 0; i--)
            {
                var item = aTrails[i];
                if (item is IBreadcrumbItem)
                {
                    IBreadcrumbItem breadcrumbItem = (IBreadcrumbItem)item;
                    IBreadcrumbItem rebuiltItem = breadcrumbItem.RebuildBreadcrumbItem();
                    if (rebuiltItem != null)
                    {
                        result.Insert(j, rebuiltItem);

                        // The deepest entry has no child in the path, so only earlier entries
                        // relink a sub-list slot.
                        if (i != aTrails.Count - 1)
                        {
                            int index = breadcrumbItem.BreadcrumbSubItemList.IndexOf(aTrails[i + 1]);
                            rebuiltItem.BreadcrumbSubItemList[index] = result[j + 1];
                        }
                    }
                    else
                    {
                        result.Insert(j, item);
                    }
                }
                else
                {
                    if (item is ICloneable)
                    {
                        result.Insert(j, ((ICloneable)item).Clone());
                    }
                    else
                    {
                        result.Insert(j, item);
                    }
                }
            }

            return result;
        }

        /// <summary>
        /// Returns the Headers along the control's expanded chain from RootContainer, which is the
        /// path currently on screen, not the Trails list.
        /// </summary>
        protected IList GetCurrentTrails()
        {
            IList result = new ArrayList();
            GetCurrentTrail(ref result, RootContainer);
            return result;
        }

        protected BreadcrumbItem GetCurrentBreadcrumbItem(object aItem)
        {
            return GetCurrentBreadcrumbItem(RootContainer, aItem);
        }

        /// <summary>
        /// Replays FHistory[FCurrentHistoryIndex]. The counter is raised first so the selection
        /// changes made here do not record new steps.
        /// </summary>
        protected void GotoCurrentHistoryAction()
        {
            int maxTailItemCountBk = this.MaxTailItemCount;

            this.BeginChangingCurrentItem();
            try
            {
                // A clone is replayed, so items written into Trails and the selection are never
                // the ones stored in history.
                var selectItem = FHistory[FCurrentHistoryIndex].Clone() as HistoryAction;

                // The SelectedItem binding is taken off during the rebuild. Otherwise the
                // intermediate null and last-item selections would be pushed to the bound source.
                // It is restored in the finally block even when the rebuild throws.
                Binding binding = BindingOperations.GetBinding(this, SelectedItemProperty);
                try
                {
                    BindingOperations.ClearBinding(this, SelectedItemProperty);

                    this.RootItem = selectItem.ItemList[0];
                    // MaxTailItemCount is set to 0 while Trails and the selection are emptied and
                    // restored right after; the finally block restores it again on failure.
                    this.MaxTailItemCount = 0;
                    this.Trails.Clear();
                    this.SelectedItem = null;
                    this.MaxTailItemCount = maxTailItemCountBk;

                    foreach (object obj in selectItem.ItemList)
                    {
                        this.Trails.Add(obj);
                    }
                    this.SelectedItem = ItemLast(this.Trails);
                }
                finally
                {
                    BindingOperations.SetBinding(this, SelectedItemProperty, binding);
                }

                // The recorded selection is applied last, after the binding is back, so only the
                // final selection reaches the source.
                this.SelectedItem = selectItem.SelectedItem;
            }
            finally
            {
                this.MaxTailItemCount = maxTailItemCountBk;

                this.EndChangingCurrentItem();
            }
        }

        /// <summary>
        /// Stores a clone of the given path so later changes to the live list do not alter history.
        /// Any steps after the current one are dropped first, as a browser does after going back.
        /// Example: 5 steps at index 2 removes indices 3 and 4, appends, and leaves 4 steps at
        /// index 3. With 20 steps the oldest is dropped first, so the count stays 20.
        /// </summary>
        protected void AddHistoryAction(object aSelectedItem, IList aTrailList)
        {
            HistoryAction tempHistory = new HistoryAction(aSelectedItem, aTrailList);
            tempHistory = tempHistory.Clone() as HistoryAction;
            if (FCurrentHistoryIndex != C_HistoryInitIndex)
            {
                // The loop has no increment: removing at i shifts the next step into i, until the
                // list ends at the current index.
                for (int i = FCurrentHistoryIndex + 1; i <= FHistory.Count - 1; )
                {
                    FHistory.RemoveAt(i);
                }
            }

            if (FHistory.Count == C_HistoryMaxCount)
            {
                FHistory.RemoveAt(0);
            }

            FHistory.Add(tempHistory);

            FCurrentHistoryIndex = FHistory.Count - 1;
        }

        #endregion

        #region Override

        /// <summary>
        /// Records a step for each user selection; replays from history run inside
        /// Begin/EndChangingCurrentItem and are skipped here.
        /// </summary>
        protected override void OnSelectedContainerChanged(BreadcrumbItem oldValue, BreadcrumbItem newValue)
        {
            // 在CurrentItem设置中的过程中,不保存史记
            if (!IsChangingCurrentItem)
            {
                // oldValue不为空时，是直接设置CurrentItem到别处，此时的Trails无用
                // oldValue为空时，是在一些行的末尾点选了别的文件，此时的Trails有用
                if (oldValue != null)
                {
                    if (Trails != null)
                    {
                        // The new path is read from the expanded containers, because Trails may
                        // still show the previous path.
                        IList trailList = GetCurrentTrails();
                        if (trailList.Count > 0)
                        {
                            // 两个Trails的最后一个Item不同时，说明点击的不是最后几行里的末尾节点，需要更新Trails
                            if (!ItemEquals(ItemLast(this.Trails), ItemLast(trailList)))
                            {
                                Trails.Clear();
                                foreach (object item in trailList)
                                {
                                    Trails.Add(item);
                                }
                            }

                            // The step is recorded even when Trails was left unchanged, as long as
                            // the expanded path is not empty.
                            AddHistoryAction(newValue.Header, trailList);
                        }
                    }
                }
                else
                {
                    // With no previous container, the expanded path is recorded as it stands.
                    AddHistoryAction(newValue.Header, this.GetCurrentTrails());
                }
            }

            base.OnSelectedContainerChanged(oldValue, newValue);
        }

        /// <summary>
        /// When AutoConvertItem is true, only Trail conversions are filled in, other target types
        /// are left as they are, and the base conversion is not called.
        /// </summary>
        protected override void OnConvertItem(BreadcrumbConvertItemEventArgs e)
        {
            if (this.AutoConvertItem)
            {
                if (e.TargetType == BreadcrumbConvertItemTargetType.Trail)
                {
                    if (Trails != null && Trails.Count > 0)
                    {
                        if (e.Item != null)
                        {
                            // The predicate keeps every item before e.Item and e.Item itself, and
                            // stops at the item just after e.Item. The result is the prefix of
                            // Trails ending at e.Item, or all of Trails if e.Item is absent.
                            // Example: Trails [A,B,C,D] with e.Item B gives [A,B].
                            IList trail = ItemTakeWhile(Trails,
                                (item, index) => (!ItemEquals(item, e.Item) && (index == 0 || !ReferenceEquals(Trails[index - 1], e.Item))) || ReferenceEquals(item, e.Item));
                            e.Trail = trail;
                        }
                        else
                        {
                            e.Trail = this.Trails;
                        }
                    }
                    else
                    {
                        // With no stored path, the item becomes a one-entry trail.
                        e.Trail = new Collection<object>(new object[] { e.Item });
                    }
                }

                return;
            }

            base.OnConvertItem(e);
        }

        #endregion


        #region Public
        /// <summary>
        /// Calls nest; only the final EndChangingCurrentItem raises the deferred notifications, so
        /// every Begin needs a matching End.
        /// </summary>
        public void BeginChangingCurrentItem()
        {
            FChangingCurrentItem++;
        }

        public void EndChangingCurrentItem()
        {
            FChangingCurrentItem--;

            if (FChangingCurrentItem == 0)
            {
                // The base handlers are called directly, so no history step is recorded. The root
                // stands in for the old container, and the new one is the expanded container whose
                // Header is the selected item, or null if none.
                base.OnSelectedContainerChanged(this.RootContainer, this.GetCurrentBreadcrumbItem(this.SelectedItem));
                base.OnSelectedItemChanged(this.RootItem, this.SelectedItem);
            }
            else if (FChangingCurrentItem < 0)
            {
                // More End calls than Begin calls leave the counter negative and raise this
                // exception; the counter stays negative.
                throw new Exception("Must call this function before calling BeginChangeCurrentItem.");
            }
        }

        #endregion

        #region Event handler
        /// <summary>
        /// Moves one step forward; the setter performs the navigation.
        /// </summary>
        private void cbForward_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            this.CurrentHistoryIndex++;
        }

        private void cbForward_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanGoToForwardHistoryAction;
        }

        /// <summary>
        /// Example: 3 steps at index -1 becomes 2 and then 1, so the step before the newest is
        /// shown.
        /// </summary>
        private void cbBack_Executed(object sender, ExecutedRoutedEventArgs e)
        {
            // An index of -1 stands for the newest step, so Back goes to the step before it.
            if (FCurrentHistoryIndex == C_HistoryInitIndex)
            {
                FCurrentHistoryIndex = FHistory.Count - 1;
            }
            this.CurrentHistoryIndex--;
        }

        private void cbBack_CanExecute(object sender, CanExecuteRoutedEventArgs e)
        {
            e.CanExecute = CanGoToBackHistoryAction;
        }

        /// <summary>
        /// Moves the collection listener from the old Trails list to the new one. The old list is
        /// emptied before its listener is detached.
        /// </summary>
        private void DoTrailsPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            if (e.OldValue != null)
            {
                IList oldValue = (IList)e.OldValue;
                oldValue.Clear();

                FWeakEventHelper.RemoveWeakEventListener(TrailList_CollectionChanged);
            }

            // A list that does not raise collection changes gets no listener, so its items are not
            // watched for deletion.
            if (e.NewValue != null && e.NewValue is INotifyCollectionChanged)
            {
                FWeakEventHelper.AddWeakEventListener((INotifyCollectionChanged)e.NewValue, TrailList_CollectionChanged);

                IList newValue = (IList)e.NewValue;
                if (newValue.Count > 0)
                {
                    // Items already in the new list are replayed as one Add, so they get the same
                    // listeners as items added later.
                    TrailList_CollectionChanged(newValue,
                        new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, newValue));
                }
            }
        }

        /// <summary>
        /// 所有面包屑路径下的子节点的列表改变时的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrailList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset://清空了集合
                    // On Reset OldItems is null, so every listener of these kinds and both sub-list
                    // maps are dropped in bulk.
                    FWeakEventHelper.RemoveWeakEventListener(TrailSubItem_PropertyChanged);

                    FWeakEventHelper.RemoveWeakEventListener(TrailSubList_CollectionChanged);

                    FWeakEventHelper.RemoveWeakEventListener(TrailItem_PropertyChanged);

                    FStoreSubItemListWithATrail.Clear();
                    FStoreSubItemWithASubItemList.Clear();
                    break;

                case NotifyCollectionChangedAction.Add:
                    break;

                case NotifyCollectionChangedAction.Remove:
                    break;

                case NotifyCollectionChangedAction.Replace:
                    break;

                case NotifyCollectionChangedAction.Move:
                    break;

                default:
                    break;
            }

            // For each removed deletable item, its sub-list is cleared while the sub-list listener
            // is still attached. A Reset raised by the clear can then reach
            // TrailSubList_CollectionChanged and release the sub-item listeners before the list
            // itself is forgotten.
            if (e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    if (item is IDeletableBreadcrumbItem)
                    {
                        var breadcrumbItem = (IDeletableBreadcrumbItem)item;

                        if (breadcrumbItem.BreadcrumbSubItemList != null)
                        {
                            breadcrumbItem.BreadcrumbSubItemList.Clear();

                            FWeakEventHelper.RemoveWeakEventListener((INotifyCollectionChanged)breadcrumbItem.BreadcrumbSubItemList, TrailSubList_CollectionChanged);
                            FStoreSubItemListWithATrail.Remove(breadcrumbItem);
                        }

                        FWeakEventHelper.RemoveWeakEventListener(breadcrumbItem, TrailItem_PropertyChanged);
                    }
                }
            }

            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    if (item is IDeletableBreadcrumbItem)
                    {
                        var breadcrumbItem = (IDeletableBreadcrumbItem)item;
                        {
                            // Raising a synthetic BreadcrumbSubItemList change registers the
                            // item's current sub-list and its sub-items through the same code used
                            // when the property changes later.
                            FWeakEventHelper.AddWeakEventListener(breadcrumbItem, TrailItem_PropertyChanged);

                            // 对于添加进来子节点List不为空的依赖于属性变化有效, 
                            // 对于添加进来子节点List为空的，在下次属性变化时，会有无效的情况
                            TrailItem_PropertyChanged(breadcrumbItem, new PropertyChangedEventArgs(C_Property_BreadcrumbSubItemList));
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to changes on items that are part of Trails. Deleted cuts the path at that item;
        /// BreadcrumbSubItemList swaps the observed sub-list.
        /// </summary>
        private void TrailItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            var breadcrumbItem = (IDeletableBreadcrumbItem)sender;

            switch (e.PropertyName)
            {
                case C_Property_Deleted:
                    //  执行要求一：文档在回退历史记录的前提下再次打开后，历史记录要丢失
                    // Only a change to true cuts the trail; restoring an item leaves it unchanged.
                    if (breadcrumbItem.Deleted)
                    {
                        // itemBK starts as the current selection and stays so when the selection
                        // lies before the deleted item.
                        object itemBK = this.SelectedItem;

                        bool found = false;
                        // The deleted item and every trail entry after it are removed.
                        for (int i = 0; i < Trails.Count; i++)
                        {
                            if (found)
                            {
                                // If the selected entry is among those removed, the selection
                                // falls back to the entry just before the deleted item, or to none
                                // when the deleted item is the first entry.
                                if (ItemEquals(Trails[i], SelectedItem))
                                {
                                    itemBK = i > 0 ? Trails[i - 1] : null;
                                }
                                Trails.RemoveAt(i);
                                i--;
                            }
                            else if (Trails[i] == sender)//不要用Equlas判断,会有异常在DictionaryEquals函数里
                            {
                                found = true;
                                // Stepping back makes the next pass look at the same index with
                                // found set, so the deleted item itself is removed first. Example:
                                // Trails [A,B,C,D] with D selected and B deleted leaves [A], with
                                // A as the new selection.
                                i--;
                            }
                        }

                        // The cut path becomes a new history step and is shown at once; an empty
                        // path has no step to show.
                        if (found && Trails.Count > 0)
                        {
                            // The cut path is cloned into history as a new step, dropping any
                            // forward steps, and then replayed with itemBK as the selection.
                            AddHistoryAction(itemBK, Trails);
                            GotoCurrentHistoryAction();
                        }
                    }
                    break;

                case C_Property_BreadcrumbSubItemList:
                    if (FStoreSubItemListWithATrail.ContainsKey(breadcrumbItem))
                    {
                        // A sub-list already on record is cleared and detached first, so a
                        // replaced sub-list stops feeding this control. The clear empties that old
                        // list itself.
                        var subItemList = FStoreSubItemListWithATrail[breadcrumbItem];
                        ((IList)subItemList).Clear();

                        FWeakEventHelper.RemoveWeakEventListener(FStoreSubItemListWithATrail[breadcrumbItem], TrailSubList_CollectionChanged);
                        FStoreSubItemListWithATrail.Remove(breadcrumbItem);
                    }

                    // Only observable sub-lists are recorded and watched; a null or plain list
                    // leaves the item with no sub-list entry.
                    if (breadcrumbItem.BreadcrumbSubItemList is INotifyCollectionChanged)
                    {
                        FStoreSubItemListWithATrail.Add(breadcrumbItem, (INotifyCollectionChanged)breadcrumbItem.BreadcrumbSubItemList);
                        FWeakEventHelper.AddWeakEventListener((INotifyCollectionChanged)breadcrumbItem.BreadcrumbSubItemList, TrailSubList_CollectionChanged);

                        // 当重新设置属性时，也触发CollectionChanged事件
                        if (breadcrumbItem.BreadcrumbSubItemList != null && breadcrumbItem.BreadcrumbSubItemList.Count > 0)
                        {
                            // Existing sub-items are replayed as an Add so they receive Deleted
                            // listeners and enter FStoreSubItemWithASubItemList.
                            TrailSubList_CollectionChanged(breadcrumbItem.BreadcrumbSubItemList,
                                new NotifyCollectionChangedEventArgs(NotifyCollectionChangedAction.Add, breadcrumbItem.BreadcrumbSubItemList));
                        }
                    }

                    break;
            }
        }

        /// <summary>
        /// 面包屑路径下最后一个节点的子节点的列表改变时的事件
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void TrailSubList_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            // The sender is the sub-list itself, and it is the key into
            // FStoreSubItemWithASubItemList.
            var subItemList = (IList)sender;

            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset://清空了集合
                    // A Reset carries no OldItems, so the recorded sub-items are used to detach
                    // their listeners.
                    if (FStoreSubItemWithASubItemList.ContainsKey(subItemList))
                    {
                        foreach (INotifyPropertyChanged item in FStoreSubItemWithASubItemList[subItemList])
                        {
                            FWeakEventHelper.RemoveWeakEventListener(item, TrailSubItem_PropertyChanged);
                        }
                        FStoreSubItemWithASubItemList.Remove(subItemList);
                    }

                    break;

                case NotifyCollectionChangedAction.Add:
                    break;

                case NotifyCollectionChangedAction.Remove:
                    break;

                case NotifyCollectionChangedAction.Replace:
                    break;

                case NotifyCollectionChangedAction.Move:
                    break;

                default:
                    break;
            }

            // Removed deletable sub-items lose their listener and leave the record of this list.
            if (e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    if (item is IDeletableBreadcrumbItem)
                    {
                        var breadcrumbItem = (IDeletableBreadcrumbItem)item;

                        FWeakEventHelper.RemoveWeakEventListener(breadcrumbItem, TrailSubItem_PropertyChanged);
                        FStoreSubItemWithASubItemList[subItemList].Remove(breadcrumbItem);
                    }
                }

            }
            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    if (item is IDeletableBreadcrumbItem)
                    {
                        var breadcrumbItem = (IDeletableBreadcrumbItem)item;
                        {
                            // The record for a list is created on its first deletable sub-item.
                            if (!FStoreSubItemWithASubItemList.ContainsKey(subItemList))
                            {
                                FStoreSubItemWithASubItemList.Add(subItemList, new List<INotifyPropertyChanged>());
                            }
                            FStoreSubItemWithASubItemList[subItemList].Add(breadcrumbItem);
                            FWeakEventHelper.AddWeakEventListener(breadcrumbItem, TrailSubItem_PropertyChanged);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Reacts to a sub-item of a trail item becoming deleted: sub-lists with nothing left to
        /// show are emptied, and history steps holding the item are dropped.
        /// </summary>
        private void TrailSubItem_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            switch (e.PropertyName)
            {
                case C_Property_Deleted:
                    {
                        var breadcrumbItem = (IDeletableBreadcrumbItem)sender;

                        // Only a change to true drops steps; restoring an item leaves history
                        // unchanged.
                        if (!breadcrumbItem.Deleted)
                        {
                            break;
                        }

                        // The expanded path on screen is checked, not Trails. An item is skipped
                        // when its sub-list is empty or holds at least one entry that is not
                        // deleted.
                        var currentTrails = GetCurrentTrails();

                        // subItem也要处理
                        foreach (object item in currentTrails)
                        {
                            if (item is IDeletableBreadcrumbItem)
                            {
                                var trailItem = (IDeletableBreadcrumbItem)item;
                                if (trailItem.BreadcrumbSubItemList != null && trailItem.BreadcrumbSubItemList.Count > 0)
                                {
                                    // 检查是否有未删除的subitem，如果没有，则把所有subitem都清除掉
                                    bool hasUnDeletedSubItem = ItemAny(trailItem.BreadcrumbSubItemList, IsUnDeletedSubItem);

                                    if (!hasUnDeletedSubItem)
                                    {
                                        trailItem.BreadcrumbSubItemList.Clear();
                                    }
                                }
                            }
                        }

                        //  执行要求一：文档在回退历史记录的前提下再次打开后，历史记录要丢失
                        for (int i = 0; i < FHistory.Count; i++)
                        {
                            // Each step holding the sender, by Object.Equals, is removed. The
                            // index steps back so the step that shifted into place is checked
                            // next. FCurrentHistoryIndex follows the removals. Example: 4 steps at
                            // index 2; removing step 1 gives index 1, removing step 2 while it is
                            // current gives index 1. Removing step 0 while it is current gives -1.
                            var historyAction = FHistory[i];
                            foreach (object historyItem in historyAction.ItemList)
                            {
                                if (Object.Equals(historyItem, sender))
                                {
                                    FHistory.RemoveAt(i);

                                    if (FCurrentHistoryIndex == i)
                                    {
                                        FCurrentHistoryIndex = i - 1;
                                    }
                                    else if (i < FCurrentHistoryIndex)
                                    {
                                        FCurrentHistoryIndex--;
                                    }
                                    i--;

                                    break;
                                }
                            }
                        }
                    }
                    break;
            }
        }

        /// <summary>
        /// Entries that are not IDeletableBreadcrumbItem count as present, so any such entry keeps
        /// the sub-list from being cleared.
        /// </summary>
        private bool IsUnDeletedSubItem(object aSubItem)
        {
            bool result = false;

            if (aSubItem is IDeletableBreadcrumbItem)
            {
                IDeletableBreadcrumbItem deletableItem = (IDeletableBreadcrumbItem)aSubItem;
                if (!deletableItem.Deleted)
                {
                    result = true;
                }
            }
            else
            {
                result = true;
            }

            return result;
        }

        /// <summary>
        /// Keeps History_Item_PropertyChanged attached to the deletable items of every stored step
        /// and their deletable sub-items. On Reset all of them are dropped at once, since OldItems
        /// is null then.
        /// </summary>
        private void History_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            switch (e.Action)
            {
                case NotifyCollectionChangedAction.Reset:
                    FWeakEventHelper.RemoveWeakEventListener(History_Item_PropertyChanged);
                    break;

                case NotifyCollectionChangedAction.Add:
                    break;
                case NotifyCollectionChangedAction.Remove:
                    break;
                case NotifyCollectionChangedAction.Replace:
                    break;
                case NotifyCollectionChangedAction.Move:
                    break;
                default:
                    break;
            }

            // Removed steps lose the listeners on their items and sub-items, including steps
            // dropped by the 20-step limit or by the Deleted pruning.
            if (e.OldItems != null)
            {
                foreach (object item in e.OldItems)
                {
                    var oldHistory = (HistoryAction)item;
                    // Listeners match those added below for each step's items and their sub-items.
                    foreach (object historyItem in oldHistory.ItemList)
                    {
                        if (historyItem is IBreadcrumbItem)
                        {
                            var breadcrumbItem = (IBreadcrumbItem)historyItem;
                            if (breadcrumbItem is IDeletableBreadcrumbItem)
                            {
                                FWeakEventHelper.RemoveWeakEventListener((INotifyPropertyChanged)breadcrumbItem, History_Item_PropertyChanged);
                            }

                            // A leaf item may have no sub-item list.
                            if (breadcrumbItem.BreadcrumbSubItemList != null)
                            {
                                foreach (object subItem in breadcrumbItem.BreadcrumbSubItemList)
                                {
                                    if (subItem is IDeletableBreadcrumbItem)
                                    {
                                        FWeakEventHelper.RemoveWeakEventListener((INotifyPropertyChanged)subItem, History_Item_PropertyChanged);
                                    }
                                }
                            }
                        }
                    }
                }
            }

            // Sub-items are read at the time the step is stored; sub-items added to a stored item
            // later get no listener from here.
            if (e.NewItems != null)
            {
                foreach (object item in e.NewItems)
                {
                    var newHistory = (HistoryAction)item;
                    foreach (object historyItem in newHistory.ItemList)
                    {
                        if (historyItem is IBreadcrumbItem)
                        {
                            var breadcrumbItem = (IBreadcrumbItem)historyItem;
                            if (breadcrumbItem is IDeletableBreadcrumbItem)
                            {
                                FWeakEventHelper.AddWeakEventListener((INotifyPropertyChanged)breadcrumbItem, History_Item_PropertyChanged);
                            }

                            // A leaf item may have no sub-item list.
                            if (breadcrumbItem.BreadcrumbSubItemList != null)
                            {
                                foreach (object subItem in breadcrumbItem.BreadcrumbSubItemList)
                                {
                                    if (subItem is IDeletableBreadcrumbItem)
                                    {
                                        FWeakEventHelper.AddWeakEventListener((INotifyPropertyChanged)subItem, History_Item_PropertyChanged);
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Any stored item or sub-item turning deleted drops every history step that holds it.
        /// </summary>
        private void History_Item_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            // IDeletableBreadcrumbItem属性删除时
            switch (e.PropertyName)
            {
                case C_Property_Deleted:
                    {
                        var breadcrumbItem = (IDeletableBreadcrumbItem)sender;

                        if (breadcrumbItem.Deleted)
                        {
                            // 把历史中包含该IDeletableBreadcrumbItem的记录删除
                            for (int i = 0; i < FHistory.Count; i++)
                            {
                                // Each removal raises a Remove on FHistory, which detaches that
                                // step's listeners. The break after it stops the scan of a step
                                // already removed, and i-- rechecks the step that moved into its
                                // place. The index adjustment matches
                                // TrailSubItem_PropertyChanged.
                                var historyAction = FHistory[i];
                                foreach (object historyItem in historyAction.ItemList)
                                {
                                    if (Object.Equals(historyItem, sender))
                                    {
                                        FHistory.RemoveAt(i);

                                        if (FCurrentHistoryIndex == i)
                                        {
                                            FCurrentHistoryIndex = i - 1;
                                        }
                                        else if (i < FCurrentHistoryIndex)
                                        {
                                            FCurrentHistoryIndex--;
                                        }
                                        i--;

                                        break;
                                    }
                                }
                            }
                        }
                    }
                    break;
            }
        }

        #endregion
    }
}
