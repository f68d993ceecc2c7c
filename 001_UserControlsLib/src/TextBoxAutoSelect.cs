/*
 * A TextBox that selects all its text on focus, on the first mouse-up after focus, and on the next
 * text change while a flag is armed. Enter can optionally push the Text binding to its source and
 * be marked handled. The selectOnMouseUp field links focus to the following mouse-up, so the
 * selection made on focus survives the click that caused it. Any key press cancels both pending
 * selections.
 */
using System.Windows;
using System.Windows.Data;
using System.Windows.Input;

namespace UserControlsLib
{
    public class TextBoxAutoSelect : System.Windows.Controls.TextBox
    {
        /// <summary>
        /// Set in OnGotFocus, consumed by the next OnMouseUp, and cleared by any key press.
        /// </summary>
        bool selectOnMouseUp = false;

        public TextBoxAutoSelect() : base()
        {
            // This is a one-shot selection. AutoSelectOnNextTextChanged defaults to true, so the
            // first text change, for example a bound value arriving, selects everything and then
            // disarms the flag until a caller sets it again.
            TextChanged += (se, ea) =>
            {
                if (AutoSelectOnNextTextChanged)
                {
                    SelectAll();
                    AutoSelectOnNextTextChanged = false;
                }
            };

            KeyDown += (se, ea) =>
                {
                    // Typing disarms the pending selection, so the user's own input is not
                    // selected by a later text change.
                    AutoSelectOnNextTextChanged = false;
                    if (ea.Key == System.Windows.Input.Key.Return)
                    {
                        // With the default EnterKeyAsHandled of true, Enter is marked handled
                        // here, so handlers further along the route that skip handled events will
                        // not react to it.
                        ea.Handled = EnterKeyAsHandled;
                        if (UpdateSourceOnEnter)
                        {
                            // Pushes the text to the source at once, for example when the binding
                            // would otherwise wait for lost focus. With no binding on Text,
                            // nothing happens.
                            BindingExpression be = GetBindingExpression(TextProperty);
                            if (be != null)
                            {
                                be.UpdateSource();
                            }
                        }
                    }
                };
        }

        public static readonly DependencyProperty UpdateSourceOnEnterProperty =
            DependencyProperty.Register("UpdateSourceOnEnter", typeof(bool), typeof(TextBoxAutoSelect), new UIPropertyMetadata(true));
        public bool UpdateSourceOnEnter { get { return (bool)GetValue(UpdateSourceOnEnterProperty); } set { SetValue(UpdateSourceOnEnterProperty, value); } }


        public static readonly DependencyProperty EnterKeyAsHandledProperty =
            DependencyProperty.Register("EnterKeyAsHandled", typeof(bool), typeof(TextBoxAutoSelect), new UIPropertyMetadata(true));
        public bool EnterKeyAsHandled { get { return (bool)GetValue(EnterKeyAsHandledProperty); } set { SetValue(EnterKeyAsHandledProperty, value); } }

        public static readonly DependencyProperty AutoSelectOnNextTextChangedProperty =
            DependencyProperty.Register("AutoSelectOnNextTextChanged", typeof(bool), typeof(TextBoxAutoSelect), new UIPropertyMetadata(true));
        public bool AutoSelectOnNextTextChanged { get { return (bool)GetValue(AutoSelectOnNextTextChangedProperty); } set { SetValue(AutoSelectOnNextTextChangedProperty, value); } }

        public static readonly DependencyProperty AutoSelectOnFocusProperty =
            DependencyProperty.Register("AutoSelectOnFocus", typeof(bool), typeof(TextBoxAutoSelect), new UIPropertyMetadata(true));
        public bool AutoSelectOnFocus { get { return (bool)GetValue(AutoSelectOnFocusProperty); } set { SetValue(AutoSelectOnFocusProperty, value); } }

        protected override void OnGotFocus(RoutedEventArgs e)
        {
            base.OnGotFocus(e);
            if (AutoSelectOnFocus)
            {
                ((TextBoxAutoSelect)e.Source).SelectAll();
                // This arms the mouse-up reselect, because a click that gave focus would otherwise
                // place the caret and drop the selection.
                selectOnMouseUp = true;
            }
        }

        protected override void OnMouseUp(MouseButtonEventArgs e)
        {
            base.OnMouseUp(e);
            if (AutoSelectOnFocus && selectOnMouseUp && e.Source is TextBoxAutoSelect)
            {
                ((TextBoxAutoSelect)e.Source).SelectAll();
            }
            // The flag is cleared unconditionally, so only the first mouse-up after focus
            // reselects and later clicks position the caret normally.
            selectOnMouseUp = false;
        }

        protected override void OnKeyDown(KeyEventArgs e)
        {
            base.OnKeyDown(e);
            // A key pressed between focus and mouse-up cancels the reselect.
            selectOnMouseUp = false;
        }
    }
}
