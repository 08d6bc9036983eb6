/*
 * Connects the Help command (F1) to an injected help executer for every FrameworkElement and lets
 * elements name a help topic through attached properties. The static constructor registers a
 * class-wide command binding, so CanExecute and Executed run for any FrameworkElement the command
 * reaches. CanExecute turns help on only when HelpExecuter reports a non-empty help file path.
 * Executed takes the TopicId of the original source or, failing that, the nearest one found by
 * walking up the visual tree from the sender. Setting EventName instead ties a per-element
 * HelpExecuterEventActuator to the named event. HelpExecuter must be set before any of these run.
 */
using System;
using System.Waf.Applications;
using System.Windows;
using System.Windows.Input;
using System.ComponentModel.Composition;

using Quest.Tuning.Common.Applications;
using Quest.Tuning.Common.Business;

namespace Quest.Tuning.Common.Presentation
{
    /// <summary>
    /// Handles the hookup of the WPF F1 key to a User-friendly interface.
    /// </summary>
    public static class WPFContextHelp
    {
        /// <summary>
        /// These attached properties are not registered as inheritable, so the lookups below walk
        /// the visual tree themselves to find a value on an ancestor.
        /// </summary>
        public static readonly DependencyProperty FilenameProperty = DependencyProperty.RegisterAttached(
            "Filename", typeof(string), typeof(WPFContextHelp));

        public static readonly DependencyProperty KeywordProperty = DependencyProperty.RegisterAttached(
            "Keyword", typeof(string), typeof(WPFContextHelp));

        public static readonly DependencyProperty TopicIdProperty = DependencyProperty.RegisterAttached(
            "TopicId", typeof(string), typeof(WPFContextHelp));

        /// <summary>
        /// Private, so only FetchOrCreateActuator reads or writes it; each element holds at most
        /// one actuator, which later EventName changes reuse.
        /// </summary>
        private static readonly DependencyProperty ActuatorProperty = DependencyProperty.RegisterAttached(
            "Actuator", typeof(HelpExecuterEventActuator), typeof(WPFContextHelp), new FrameworkPropertyMetadata());

        /// <summary>
        /// With an empty-string default, OnEventChanged runs only when EventName is set to a
        /// different value, and again on each later change.
        /// </summary>
        public static readonly DependencyProperty EventNameProperty = DependencyProperty.RegisterAttached(
            "EventName", typeof(string), typeof(WPFContextHelp),
            new PropertyMetadata(string.Empty, OnEventChanged));

        /// <summary>
        /// The IOC container will populate this.
        /// </summary>
        [Import(typeof(IHelpExecuter))]
        public static IHelpExecuter HelpExecuter { get; set; }

        static WPFContextHelp()
        {
            // A class binding on FrameworkElement covers every derived element, so no element
            // needs its own Help binding; it takes effect once this type is first used, for
            // example when markup sets one of its attached properties.
            CommandManager.RegisterClassCommandBinding(
                typeof(FrameworkElement),
                new CommandBinding(
                    ApplicationCommands.Help,
                    new ExecutedRoutedEventHandler(Executed),
                    new CanExecuteRoutedEventHandler(CanExecute)));
        }

        public static string GetFilename(DependencyObject d)
        {
            return (string)d.GetValue(FilenameProperty);
        }

        public static void SetFilename(DependencyObject d, string value)
        {
            d.SetValue(FilenameProperty, value);
        }

        public static string GetKeyword(DependencyObject d)
        {
            return (string)d.GetValue(KeywordProperty);
        }

        public static void SetKeyword(DependencyObject d, string value)
        {
            d.SetValue(KeywordProperty, value);
        }
        public static string GetTopicId(DependencyObject d)
        {
            return (string)d.GetValue(TopicIdProperty);
        }

        public static void SetTopicId(DependencyObject d, string value)
        {
            d.SetValue(TopicIdProperty, value);
        }

        /// <summary>
        /// CanExecute starts out false and is only ever set to true here, so a sender that is not a
        /// FrameworkElement, or an empty or null help path, leaves help turned off.
        /// </summary>
        private static void CanExecute(object sender, CanExecuteRoutedEventArgs args)
        {
            FrameworkElement element = sender as FrameworkElement;
            if (null != element)
            {
                String filePath = HelpExecuter.GetHelpFilePath();
                if (!string.IsNullOrEmpty(filePath))
                {
                    args.CanExecute = true;
                }
            }
        }

        private static void Executed(object sender, ExecutedRoutedEventArgs args)
        {
            // OriginalSource is where the command's routed event started, which may lie deeper in
            // the tree than sender, the element whose binding is handling it.
            DependencyObject originalSource = args.OriginalSource as DependencyObject;
            String topicId= GetTopicId(originalSource);

            if(string.IsNullOrEmpty(topicId))
            {
                // Example: a TextBox with no TopicId inside a Grid whose TopicId is "Settings"
                // gives an empty value here, so the walk from the sender returns "Settings".
                topicId = GetTopicIdRecursion(sender as DependencyObject);
            }

            if (!string.IsNullOrEmpty(topicId))
            { HelpExecuter.ShowContextHelp(HelpExecuter.GetHelpFilePath(), topicId);
            }
            else
            {
                // Reached only when no topic was found, so it passes the original source's null or
                // empty TopicId and leaves the outcome to the executer.
                HelpExecuter.ShowContextHelp(HelpExecuter.GetHelpFilePath(), GetTopicId(originalSource));
            }
        }

        /// <summary>
        /// Gets the topic id recursively, starting with this DependencyObject and
        /// then its parents.
        /// </summary>
        /// <param name="sender">The DependencyObject to check.</param>
        /// <returns>The first non-empty topic id.</returns>
        private static String GetTopicIdRecursion(DependencyObject sender)
        {
            if (sender != null)
            {
                String topicId = GetTopicId(sender);
                if (!string.IsNullOrEmpty(topicId))
                {
                    return topicId;
                }

                // VisualTreeHelper.GetParent accepts only Visual or Visual3D objects, and the walk
                // ends at the root, where it returns null and the whole lookup yields null.
                return GetTopicIdRecursion(System.Windows.Media.VisualTreeHelper.GetParent(sender));
            }
            else
                return null;

        }

        /// <summary>
        /// Gets the filename recursively, starting with this DependencyObject and
        /// then its parents.
        /// </summary>
        /// <param name="sender">The DependencyObject to check.</param>
        /// <returns>The first non-empty filename.</returns>
        private static String FindFilename(DependencyObject sender)
        {
            if (sender != null)
            {
                String filename = GetFilename(sender);
                if (!string.IsNullOrEmpty(filename))
                {
                    return filename;
                }

                // Same upward walk as GetTopicIdRecursion, with the same stopping rule at the
                // root.
                return FindFilename(System.Windows.Media.VisualTreeHelper.GetParent(sender));
            }
            else
                return null;

        }


        public static string GetEventName(DependencyObject d)
        {
            return (string)d.GetValue(EventNameProperty);
        }

        public static void SetEventName(DependencyObject d, string value)
        {
            d.SetValue(EventNameProperty, value);
        }


        /// <summary>
        /// Event changed - we bind the helper to the event with this new name.
        /// </summary>
        /// <param name="d">The source.</param>
        /// <param name="e">Event args.</param>
        private static void OnEventChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            // The same actuator is reused, so each new event name is passed to one instance per
            // element rather than creating more.
            HelpExecuterEventActuator actuator = FetchOrCreateActuator(d);
            actuator.HelpExecuter = HelpExecuter;
            // The topic is copied only at the moment EventName changes, so if markup sets
            // EventName before TopicId, the actuator gets a null topic.
            actuator.HelpTopicID = GetTopicId(d);
            // Concatenating with "" turns a null new value into an empty string and any other
            // value into its string form, so BindEvent never gets null.
            actuator.BindEvent(d, e.NewValue + "");
        }

        /// <summary>
        /// Either retrieves an existing event actuator that's
        /// attached to this DependencyObject, or creates a new one.
        /// </summary>
        /// <param name="d">The source object.</param>
        private static HelpExecuterEventActuator FetchOrCreateActuator(DependencyObject d)
        {
            // The actuator property has no default value, so GetValue returns null until the first
            // call for this element stores one.
            HelpExecuterEventActuator actuator = (HelpExecuterEventActuator)d.GetValue(ActuatorProperty);

            if (actuator == null)
            {
                actuator = new HelpExecuterEventActuator();
                // The actuator is stored on the element itself, which gives each element its own
                // actuator.
                d.SetValue(ActuatorProperty, actuator);
            }
            return actuator;
        }
    }
}
