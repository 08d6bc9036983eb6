/*
 * Base for user controls whose layout is saved, loaded and reset through abstract hooks that
 * subclasses implement. Outside design mode, each instance registers itself with
 * LayoutService.Instance in its constructor. The fire time given there picks the single trigger
 * that starts a load: OnInitialized, a DataContext change or a non-blank CustomLayoutName. Load,
 * save and restore are put off through the dispatcher while DataContext is null or
 * IsLayoutActionNeedLazy returns true, and a load asked for before the control is loaded waits for
 * its Loaded event. Every custom layout name ever set is remembered, so RestoreLayout can delete
 * the stored layouts under those names before it reloads.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Documents;
using System.ComponentModel;
using System.Windows.Markup;
using Quest.Tuning.Common.Business;
using Quest.Tuning.Common.Business.Layout;
using System.Windows.Threading;

namespace Quest.Tuning.Common.Presentation.CommonControls
{
    [ContentProperty("Content")]
    [DefaultProperty("Content")]
    public abstract class LayoutUserControl : UserControl, ILayout
    {
        /// <summary>
        /// Defaults to an empty string; the change callback records each non-blank name and may
        /// start a load.
        /// </summary>
        public static readonly DependencyProperty CustomLayoutNameProperty = DependencyProperty.Register("CustomLayoutName",
            typeof(String),
            typeof(LayoutUserControl),
            new PropertyMetadata(String.Empty, OnCustomLayoutNamePropertyChanged));

        /// <summary>
        /// Chains to the optional-argument constructor, so a parameterless instance loads its
        /// layout from OnInitialized.
        /// </summary>
        public LayoutUserControl()
            :this(LoadLayoutFireTime.Initialized)
        { }

        /// <summary>
        /// Becomes true only after DoLoadLayout returns true; SaveLayout does nothing while it is
        /// false.
        /// </summary>
        bool FIsLoadedLayout = false;
        /// <summary>
        /// Held true for the whole queue-and-wait in SynchronizeLayoutAction and reset in its
        /// finally block, even when the wait throws.
        /// </summary>
        bool FIsLayoutActionQueued = false;
        /// <summary>
        /// Created on first use; holds each distinct non-blank CustomLayoutName in the order it was
        /// set, e.g. setting A, B, A leaves [A, B].
        /// </summary>
        List<String> FCustomLayoutNameList = null;
        /// <summary>
        /// Assigned only in the constructor, and only outside design mode.
        /// </summary>
        readonly LoadLayoutFireTime FLoadLayoutFireTime;

        [System.ComponentModel.DefaultValue(LoadLayoutFireTime.Initialized)]
        protected LoadLayoutFireTime LayoutFireLocation
        {
            get
            {
                return FLoadLayoutFireTime;
            }
        }

        protected IEnumerable<String> CustomLayoutNameList
        {
            get
            {
                // Creating the list here means callers of this getter never see null.
                if (FCustomLayoutNameList == null)
                {
                    FCustomLayoutNameList = new List<String>();
                }
                return FCustomLayoutNameList;
            }
        }

        [Browsable(false)]
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public Boolean IsLoadedLayout
        {
            get { return FIsLoadedLayout; }
            protected set { FIsLoadedLayout = value; }
        }
        
        public String CustomLayoutName
        {
            get { return (String)GetValue(CustomLayoutNameProperty); }
            set { SetValue(CustomLayoutNameProperty, value); }
        }        
        
        #region ILayout 成员

        /// <summary>
        /// Subclass hooks; of these, only DoLoadLayout's result is read, and true marks the layout
        /// as loaded.
        /// </summary>
        protected abstract bool DoSaveLayout();

        protected abstract bool DoLoadLayout();

        protected abstract bool DoRestoreLayout();
        
        public abstract bool IsSupportedModule(TBaseCommon.ProductModule aModule);

        #endregion

        private static void OnCustomLayoutNamePropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // Appending String.Empty turns a null NewValue into an empty string, so clearing the
            // name neither records a name nor loads.
            String layoutName = e.NewValue + String.Empty;
            if (!String.IsNullOrWhiteSpace(layoutName))
            {
                LayoutUserControl layoutControl = d as LayoutUserControl;
                if (layoutControl.FCustomLayoutNameList == null)
                {
                    layoutControl.FCustomLayoutNameList = new List<String>();
                }
                if (!layoutControl.FCustomLayoutNameList.Contains(layoutName))
                {
                    layoutControl.FCustomLayoutNameList.Add(layoutName);
                }
                // Hands off to the instance overload, which only acts outside design mode.
                layoutControl.OnCustomLayoutNamePropertyChanged(e);
            }
        }

        public LayoutUserControl(LoadLayoutFireTime aLoadLayoutFireTime = LoadLayoutFireTime.Initialized)
        {
            // In design mode nothing is registered and no handler is attached.
            if (!UIHelper.IsInDesignMode)
            {
                LayoutService.Instance.RegistLayout(this);
                FLoadLayoutFireTime = aLoadLayoutFireTime;                
                switch (LayoutFireLocation)
                {
                    // Only this trigger needs a subscription; the Initialized and
                    // CustomLayoutNameChanged triggers arrive through OnInitialized and the
                    // property callback.
                    case LoadLayoutFireTime.DataContextChanged:
                        this.DataContextChanged += new DependencyPropertyChangedEventHandler(LayoutUserControl_DataContextChanged);
                        break;
                }
            }
        }

        /// <summary>
        /// Each trigger point passes its own kind, and the load runs only when it matches the
        /// configured fire time, so a control loads from one trigger.
        /// </summary>
        private void TryToLoadLayout(LoadLayoutFireTime aLocation)
        {
            if (!UIHelper.IsInDesignMode && LayoutFireLocation == aLocation)
            {
                LoadLayout();
            }
        }

        private void OnRestoreLayout()
        {
            if (CustomLayoutNameList != null)
            {
                foreach (String layoutName in CustomLayoutNameList)
                {
                    // Removes the stored layout under every name this control has used, before the
                    // subclass resets its own state.
                    LayoutHelper.DeleteLayout(layoutName);
                }
            }
            DoRestoreLayout();
        }

        /// <summary>
        /// Defers when there is no DataContext yet; otherwise the subclass decides.
        /// </summary>
        private bool CheckIfLayoutActionNeedLazy()
        {
            bool ret = false;
            //数据没有准备好
            if (DataContext == null)
            {
                ret = true;
            }
            if (!ret)
            {
                ret = IsLayoutActionNeedLazy();
            }
            return ret;
        }
        
        /// <summary>
        /// Queues the action at Input priority, then waits for it; true only if it completed. The
        /// queued action is the public method itself, so it checks again; if it would defer again
        /// it is dropped instead of being queued once more.
        /// </summary>
        private bool SynchronizeLayoutAction(Action aLayoutAction)
        {
            bool ret = false;
            if (FIsLayoutActionQueued)
            {
                return ret;
            }
            //等待数据加载
            FIsLayoutActionQueued = true;
            try
            {
                // Input priority is below DataBind and Render, so pending binding work runs first;
                // Wait returns once the action completes or is aborted.
                DispatcherOperation oper = Dispatcher.BeginInvoke(DispatcherPriority.Input, aLayoutAction);
                if (oper.Wait() == DispatcherOperationStatus.Completed)
                {
                    ret = true;
                }
                else
                {
                    ret = false;
                }
            }
            finally
            {
                FIsLayoutActionQueued = false;
            }
            return ret;
        }

        protected override void OnInitialized(EventArgs e)
        {
            base.OnInitialized(e);
            TryToLoadLayout(LoadLayoutFireTime.Initialized);
        }

        protected void OnCustomLayoutNamePropertyChanged(DependencyPropertyChangedEventArgs e)
        {
            // The subclass hook runs before the load, so the load sees whatever the hook sets up.
            if (!UIHelper.IsInDesignMode && !String.IsNullOrEmpty(e.NewValue + String.Empty))
            {
                DoCustomLayoutNameChanged();
                TryToLoadLayout(LoadLayoutFireTime.CustomLayoutNameChanged);
            }
        }

        protected virtual void DoCustomLayoutNameChanged()
        { }

        /// <summary>
        /// Override to defer layout actions for reasons other than a null DataContext; returning
        /// true again on the queued retry drops that action.
        /// </summary>
        protected virtual bool IsLayoutActionNeedLazy()
        {
            return false;
        }

        public void SaveLayout()
        {
            // Does nothing until a layout has been loaded successfully.
            if (IsLoadedLayout)
            {
                if (CheckIfLayoutActionNeedLazy())
                {
                    // Queues SaveLayout itself, which re-runs these checks when the dispatcher
                    // reaches it.
                    SynchronizeLayoutAction(SaveLayout);
                    return;
                }
                DoSaveLayout();
            }
        }

        public void LoadLayout()
        {
            // IsLoaded is the element's Loaded state; a control that already holds a loaded layout
            // may reload even when it is not loaded.
            if (IsLoaded || IsLoadedLayout)
            {
                if (CheckIfLayoutActionNeedLazy())
                {
                    SynchronizeLayoutAction(LoadLayout);
                    return;
                }
                bool ret = false;
                try
                {
                    // Cleared first, so a false result or an exception from DoLoadLayout leaves it
                    // false.
                    IsLoadedLayout = false;
                    ret = DoLoadLayout();
                }
                finally
                {
                    if (ret)
                    {
                        IsLoadedLayout = true;
                    }
                }
            }
            else 
            {
                // Removing before adding keeps a single subscription when LoadLayout is called
                // several times before Loaded.
                Loaded -= LateLoadLayout;
                Loaded += LateLoadLayout;
            }
        }

        public void RestoreLayout()
        {
            if (CheckIfLayoutActionNeedLazy())
            {
                SynchronizeLayoutAction(RestoreLayout);
                return;
            }
            // Deletes stored layouts and resets, clears the flag, then loads again; if the control
            // is not loaded yet, that reload waits for Loaded.
            OnRestoreLayout();
            IsLoadedLayout = false;
            LoadLayout();
        }

        #region 加载时机

        private void LayoutUserControl_DataContextChanged(Object sender, DependencyPropertyChangedEventArgs e)
        {
            TryToLoadLayout(LoadLayoutFireTime.DataContextChanged);
        }     

        private void LateLoadLayout(object sender, RoutedEventArgs e)
        {
            // Unsubscribes first, so the handler runs once per deferral.
            Loaded -= LateLoadLayout;
            LoadLayout();
        }

        #endregion
    }
}
