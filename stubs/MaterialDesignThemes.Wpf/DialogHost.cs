// Stands in for MaterialDesignThemes: shows one dialog at a time over the content of the host whose
// Identifier matches, until CloseDialogCommand is raised from inside the dialog.
using System;
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Input;

namespace MaterialDesignThemes.Wpf
{
    public delegate void DialogOpenedEventHandler(object sender, DialogOpenedEventArgs eventArgs);

    public delegate void DialogClosingEventHandler(object sender, DialogClosingEventArgs eventArgs);

    public class DialogOpenedEventArgs : EventArgs
    {
    }

    /// <summary>
    /// In this stub a closing handler cannot keep the dialog open, because these arguments have no
    /// Cancel. MaterialDesignThemes differs: calling Cancel() on its DialogClosingEventArgs leaves
    /// the dialog shown.
    /// </summary>
    public class DialogClosingEventArgs : EventArgs
    {
        public DialogClosingEventArgs(object parameter)
        {
            Parameter = parameter;
        }

        public object Parameter { get; }
    }

    public class DialogHost : ContentControl
    {
        public static readonly RoutedCommand CloseDialogCommand = new RoutedCommand();

        public static readonly DependencyProperty IsOpenProperty =
            DependencyProperty.Register("IsOpen", typeof(bool), typeof(DialogHost));

        public static readonly DependencyProperty DialogContentProperty =
            DependencyProperty.Register("DialogContent", typeof(object), typeof(DialogHost));

        private static readonly List<DialogHost> LoadedHosts = new List<DialogHost>();

        private TaskCompletionSource<object> _result;
        private DialogClosingEventHandler _closingHandler;

        public DialogHost()
        {
            Loaded += (sender, e) => LoadedHosts.Add(this);
            Unloaded += (sender, e) => LoadedHosts.Remove(this);
            CommandBindings.Add(new CommandBinding(CloseDialogCommand, (sender, e) => Close(e.Parameter)));
        }

        public object Identifier { get; set; }

        public bool IsOpen
        {
            get { return (bool)GetValue(IsOpenProperty); }
            // Here only Show and Close change IsOpen. In MaterialDesignThemes, IsOpen is publicly
            // settable and bindable, and setting it opens or closes the dialog.
            private set { SetValue(IsOpenProperty, value); }
        }

        public object DialogContent
        {
            get { return GetValue(DialogContentProperty); }
            private set { SetValue(DialogContentProperty, value); }
        }

        public static Task<object> Show(object content, object dialogIdentifier)
        {
            return Show(content, dialogIdentifier, null, null);
        }

        public static Task<object> Show(object content, object dialogIdentifier, DialogOpenedEventHandler openedEventHandler)
        {
            return Show(content, dialogIdentifier, openedEventHandler, null);
        }

        public static Task<object> Show(object content, object dialogIdentifier, DialogClosingEventHandler closingEventHandler)
        {
            return Show(content, dialogIdentifier, null, closingEventHandler);
        }

        public static Task<object> Show(object content, object dialogIdentifier, DialogOpenedEventHandler openedEventHandler, DialogClosingEventHandler closingEventHandler)
        {
            DialogHost host = LoadedHosts.FirstOrDefault(h => Equals(h.Identifier, dialogIdentifier));
            if (host == null)
            {
                throw new InvalidOperationException("No loaded DialogHost has the Identifier " + dialogIdentifier + ".");
            }
            if (host.IsOpen)
            {
                throw new InvalidOperationException("DialogHost " + dialogIdentifier + " is already open.");
            }

            host._result = new TaskCompletionSource<object>();
            host._closingHandler = closingEventHandler;
            host.DialogContent = content;
            host.IsOpen = true;
            // The dialog's buttons ask again whether CloseDialogCommand can run, now that they are in the host.
            CommandManager.InvalidateRequerySuggested();
            openedEventHandler?.Invoke(host, new DialogOpenedEventArgs());
            return host._result.Task;
        }

        private void Close(object parameter)
        {
            if (!IsOpen)
            {
                return;
            }

            _closingHandler?.Invoke(this, new DialogClosingEventArgs(parameter));
            IsOpen = false;
            // The content is let go, so the same content can be shown again.
            DialogContent = null;
            _result.SetResult(parameter);
        }
    }
}
