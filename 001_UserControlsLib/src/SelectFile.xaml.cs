/*
 * A file-picker control: the FileName dependency property holds a path, and the button seeds a
 * file dialog with it, shows that dialog over the application's main window, and copies the chosen
 * name back only when the dialog is confirmed. After every attempt, including a cancel,
 * FileDialogExecuted reports the raw dialog result, and OwnerWindow, if set, is brought into view.
 * AutoScrollToEnd keeps the end of a long path visible in tbFileName, both when the property is
 * switched on and whenever a binding updates that text box.
 */
using Microsoft.Win32;
using System.Windows;

namespace UserControlsLib
{
    /// <summary>
    /// Interaction logic for SelectFile.xaml
    /// </summary>
    public partial class SelectFile
    {
        public SelectFile()
        {
            InitializeComponent();
            // The default is an OpenFileDialog, but because FileDialog is a dependency property a
            // caller can swap in any FileDialog, such as a SaveFileDialog, and Button_Click will
            // show that one instead.
            FileDialog = new OpenFileDialog();
        }

        public static readonly DependencyProperty FileNameProperty =
            DependencyProperty.Register("FileName", typeof(string), typeof(SelectFile), new UIPropertyMetadata(null));

        public string FileName { get { return (string)GetValue(FileNameProperty); } set { SetValue(FileNameProperty, value); } }

        public static readonly DependencyProperty OwnerWindowProperty =
            DependencyProperty.Register("OwnerWindow", typeof(Window), typeof(SelectFile), new UIPropertyMetadata(null));

        public Window OwnerWindow { get { return (Window)GetValue(OwnerWindowProperty); } set { SetValue(OwnerWindowProperty, value); } }
        public event System.EventHandler<FileDialogExecutedEventArgs> FileDialogExecuted;
        public object CaptionContent { get { return GetValue(CaptionContentProperty); } set { SetValue(CaptionContentProperty, value); } }

        public static readonly DependencyProperty CaptionContentProperty =
            DependencyProperty.Register("CaptionContent", typeof(object), typeof(SelectFile), new UIPropertyMetadata("CaptionContent: "));

        public static readonly DependencyProperty FileDialogProperty =
            DependencyProperty.Register("FileDialog", typeof(FileDialog), typeof(SelectFile), new UIPropertyMetadata(null));

        public FileDialog FileDialog { get { return (FileDialog)GetValue(FileDialogProperty); } set { SetValue(FileDialogProperty, value); } }

        /// <summary>
        /// The current FileName is written into the dialog first, so the dialog opens on the path
        /// already shown.
        /// </summary>
        private void Button_Click(object sender, RoutedEventArgs e)
        {
            FileDialog.FileName = FileName;
            // The owner passed to ShowDialog is the application's main window, not OwnerWindow,
            // which is only used afterwards.
            bool? res = FileDialog.ShowDialog(Application.Current.MainWindow);
            // A false or null result leaves FileName unchanged, so cancelling never clears an
            // existing path.
            if (res == true)
            {
                FileName = FileDialog.FileName;
            }
            // The event is raised for every outcome, so handlers must check
            // FileDialogShowDialogResult to tell a confirmed selection from a cancel.
            if (FileDialogExecuted != null)
            {
                FileDialogExecuted(this, new FileDialogExecutedEventArgs(res));
            }
            if (OwnerWindow != null)
            {
                OwnerWindow.BringIntoView();
            }
        }

        public void ScrollFileNameToEnd()
        {
            // Asking for an offset of double.MaxValue scrolls as far right as the text allows,
            // which shows the file name at the end of a long path.
            tbFileName.ScrollToHorizontalOffset(double.MaxValue);
        }

        public bool AutoScrollToEnd { get { return (bool)GetValue(AutoScrollToEndProperty); } set { SetValue(AutoScrollToEndProperty, value); } }

        /// <summary>
        /// Defaults to true. The change callback only scrolls when the value turns true, and only
        /// at that moment; later text updates are handled by tbFileName_TargetUpdated.
        /// </summary>
        public static readonly DependencyProperty AutoScrollToEndProperty =
            DependencyProperty.Register("AutoScrollToEnd", typeof(bool), typeof(SelectFile), new UIPropertyMetadata(true, (se, ea) =>
            {
                SelectFile uc = (SelectFile)se;
                if ((bool)ea.NewValue)
                {
                    uc.ScrollFileNameToEnd();
                }
            }));
        /// <summary>
        /// Carries the unmodified nullable result of ShowDialog: true for confirm, false or null
        /// otherwise.
        /// </summary>
        public class FileDialogExecutedEventArgs : System.EventArgs
        {
            public FileDialogExecutedEventArgs(bool? FileDialogShowDialogResult)
            {
                this.FileDialogShowDialogResult = FileDialogShowDialogResult;
            }
            public bool? FileDialogShowDialogResult { get; private set; }
        }

        /// <summary>
        /// WPF raises TargetUpdated only for bindings with NotifyOnTargetUpdated set, so
        /// auto-scrolling on text changes depends on how tbFileName is bound.
        /// </summary>
        private void tbFileName_TargetUpdated(object sender, System.Windows.Data.DataTransferEventArgs e)
        {
            if (AutoScrollToEnd)
            {
                ScrollFileNameToEnd();
            }
        }
    }
}
