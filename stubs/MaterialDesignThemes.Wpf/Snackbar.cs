// Stands in for MaterialDesignThemes: shows each message its queue receives for a few seconds,
// with IsActive true while one shows.
using System;
using System.Collections.Generic;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Threading;

namespace MaterialDesignThemes.Wpf
{
    public class SnackbarMessageQueue : IDisposable
    {
        private readonly Queue<object> _messages = new Queue<object>();

        internal event Action Enqueued;

        public void Enqueue(object content)
        {
            _messages.Enqueue(content);
            Enqueued?.Invoke();
        }

        internal object Dequeue()
        {
            return _messages.Count > 0 ? _messages.Dequeue() : null;
        }

        public void Dispose()
        {
            _messages.Clear();
            Enqueued = null;
        }
    }

    public class Snackbar : ContentControl
    {
        public static readonly DependencyProperty MessageQueueProperty = DependencyProperty.Register(
            "MessageQueue", typeof(SnackbarMessageQueue), typeof(Snackbar),
            new PropertyMetadata(null, (d, e) => ((Snackbar)d).Attach((SnackbarMessageQueue)e.OldValue, (SnackbarMessageQueue)e.NewValue)));

        public static readonly DependencyProperty IsActiveProperty = DependencyProperty.Register(
            "IsActive", typeof(bool), typeof(Snackbar),
            new FrameworkPropertyMetadata(false, FrameworkPropertyMetadataOptions.BindsTwoWayByDefault,
                (d, e) => ((Snackbar)d).Visibility = (bool)e.NewValue ? Visibility.Visible : Visibility.Collapsed));

        private readonly DispatcherTimer _timer = new DispatcherTimer { Interval = TimeSpan.FromSeconds(3) };

        public Snackbar()
        {
            Visibility = Visibility.Collapsed;
            _timer.Tick += (sender, e) => ShowNext();
        }

        public SnackbarMessageQueue MessageQueue
        {
            get { return (SnackbarMessageQueue)GetValue(MessageQueueProperty); }
            set { SetValue(MessageQueueProperty, value); }
        }

        public bool IsActive
        {
            get { return (bool)GetValue(IsActiveProperty); }
            set { SetValue(IsActiveProperty, value); }
        }

        private void Attach(SnackbarMessageQueue oldQueue, SnackbarMessageQueue newQueue)
        {
            if (oldQueue != null)
            {
                oldQueue.Enqueued -= OnEnqueued;
            }
            if (newQueue != null)
            {
                newQueue.Enqueued += OnEnqueued;
            }
        }

        // Shown once the caller has returned, so its own writes to IsActive come first.
        private void OnEnqueued()
        {
            Dispatcher.BeginInvoke(new Action(ShowNext));
        }

        private void ShowNext()
        {
            _timer.Stop();
            object message = MessageQueue?.Dequeue();
            // SetCurrentValue keeps the binding to the caller's flag.
            if (message == null)
            {
                SetCurrentValue(IsActiveProperty, false);
                return;
            }
            // The stub puts the message straight into Content. MaterialDesignThemes' Snackbar
            // instead receives each queued item in its Message property as a SnackbarMessage.
            Content = message;
            SetCurrentValue(IsActiveProperty, true);
            _timer.Start();
        }
    }
}
