/*
 * A TextBlock whose whole content comes from a Span dependency property, so formatted text can be
 * supplied by binding or style.
 */
using System.Windows;
using System.Windows.Documents;
using System.Windows.Controls;

namespace UserControlsLib
{
    class TextBlockBsp : TextBlock
    {
        /// <summary>
        /// Each change clears the existing inlines and adds the new Span. A null value leaves the
        /// block empty.
        /// </summary>
        public static readonly DependencyProperty SpanProperty =
          DependencyProperty.Register("Span", typeof(Span), typeof(TextBlockBsp), new UIPropertyMetadata(null, (se, ea) =>
          {
              TextBlockBsp tb = (TextBlockBsp)se;
              tb.Inlines.Clear();
              if (ea.NewValue != null)
              {
                  tb.Inlines.Add(ea.NewValue as Span);
              }
          }));

        public Span Span
        { get { return (Span)GetValue(SpanProperty); } set { SetValue(SpanProperty, value); } }

        public TextBlockBsp()
        { }

        /// <summary>
        /// Starts with the given inline directly and does not set the Span property.
        /// </summary>
        public TextBlockBsp(Inline i) : base(i)
        { }
    }
}
