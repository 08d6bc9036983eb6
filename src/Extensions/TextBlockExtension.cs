/*
 * Adds an attached boolean property for TextBlock. When it is true, the text is trimmed with an
 * ellipsis, and the full text appears as a tooltip only while the text is wider than the block.
 * The width of the first laid-out line is read by reflection on non-public TextBlock members,
 * cached in static fields. The check runs once when the property is turned on and again on every
 * SizeChanged until it is turned off.
 */
using System;
using System.Reflection;
using System.Windows;
using System.Windows.Controls;
using System.ComponentModel;
using Quest.Tuning.Common.Presentation.FrameworkControls;

namespace Quest.Tuning.Common.Presentation.Extensions
{
    public class TextBlockExtension
    {
        private static FieldInfo _firstLineField = typeof(TextBlock).GetField("_firstLine", BindingFlags.Instance | BindingFlags.NonPublic);

        /// <summary>
        /// This lookup uses the runtime type of the field found just above, so both static
        /// initializers must run in this order.
        /// </summary>
        private static PropertyInfo _lineMetricsWidthProperty = _firstLineField.FieldType.GetProperty("Width", BindingFlags.NonPublic | BindingFlags.Instance);

        public static readonly DependencyProperty AutoTooltipProperty =
            DependencyProperty.RegisterAttached("AutoTooltip", typeof(bool), typeof(TextBlockExtension), new PropertyMetadata(false, OnAutoTooltipPropertyChanged));

        /// <summary>
        /// The property getter method.
        /// </summary>
        /// <param name="obj">The object dependency.</param>
        /// <returns>A value indicate whether the text is auto tooltip.</returns>
        [AttachedPropertyBrowsableForType(typeof(TextBlock))]
        [Description("Define whether auto trim text and then show tooltip. When true, it will set the TextBlock TextTrimming property to CharacterEllipsis, and display a tooltip with the full text whenever the text is trimmed.")]
        [Category("Quest")]
        public static bool GetAutoTooltip(DependencyObject obj)
        {
            return (bool)obj.GetValue(AutoTooltipProperty);
        }

        /// <summary>
        /// The property setter method.
        /// </summary>
        /// <param name="obj">The object dependency.</param>
        /// <param name="value">The property new value.</param>
        public static void SetAutoTooltip(DependencyObject obj, bool value)
        {
            obj.SetValue(AutoTooltipProperty, value);
        }

        private static void OnAutoTooltipPropertyChanged(DependencyObject d, DependencyPropertyChangedEventArgs e)
        {
            TextBlock textBlock = d as TextBlock;

            if (textBlock == null)
                return;

            // NewValue is a boxed bool, so Equals compares by value.
            if (e.NewValue.Equals(true))
            {
                textBlock.TextTrimming = TextTrimming.CharacterEllipsis;
                ToolTipService.SetShowOnDisabled(textBlock, true);

                // Computing before subscribing gives the tooltip a correct state before any
                // resize. The handler is added only when the value changes to true, so it is not
                // subscribed twice.
                ComputeAutoTooltip(textBlock);
                textBlock.SizeChanged += TextBlock_SizeChanged;
            }
            else
            {
                // Turning the property off only stops updates; the trimming and any current
                // tooltip stay as last set.
                textBlock.SizeChanged -= TextBlock_SizeChanged;
            }
        }

        private static void TextBlock_SizeChanged(object sender, SizeChangedEventArgs e)
        {
            var textBlock = sender as TextBlock;

            ComputeAutoTooltip(textBlock);
        }

        private static void ComputeAutoTooltip(TextBlock textBlock)
        {
            var renderSize = textBlock.RenderSize;

            var lineMetricsWidth = (double)_lineMetricsWidthProperty.GetValue(_firstLineField.GetValue(textBlock), null);

            var trimmed = lineMetricsWidth > renderSize.Width;

            if (trimmed)
            {
                // The tooltip is reassigned only when it is missing or its string differs from
                // Text, which avoids needless updates on each resize.
                if (textBlock.ToolTip == null || textBlock.ToolTip.ToString() != textBlock.Text)
                {
                    textBlock.ToolTip = textBlock.Text;
                    ToolTipService.SetToolTip(textBlock, textBlock.Text);
                }
            }
            else if (textBlock.ToolTip != null)
            {
                textBlock.ToolTip = null;
                ToolTipService.SetToolTip(textBlock, null);
            }
        }
    }
}
