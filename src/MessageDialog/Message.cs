/*
 * Opens modal message dialogs through MaterialDesign's DialogHost. Each Show overload builds a
 * one-, two- or three-button dialog control from a title, a message and a MessageButton value. It
 * hands that control to DialogHost.Show under the host identifier held in MessageBoxHost,
 * optionally with opened and closing handlers. The overloads are async void, so the caller carries
 * on while the dialog is still open and can only learn the user's choice through a closing
 * handler.
 */
using System;
using MaterialDesignThemes.Wpf;

namespace ZendeRo.MessageDialog
{
    /// <summary>
    /// 对话框服务类
    /// </summary>
    public class Message
    {
        /// <summary>
        /// Identifier passed to DialogHost.Show; it must match the Identifier of a DialogHost that
        /// is loaded when a dialog opens, and changing it redirects every later Show call.
        /// </summary>
        public static string MessageBoxHost = "RootDialog";

        /// <summary>
        /// Always a one-button OK dialog with the fixed 提示 title; because it is async void, control
        /// returns to the caller at the await and the dialog's result is dropped.
        /// </summary>
        public static async void Show(string msg)
        {
            MessageDialogOneButton control = new MessageDialogOneButton("提示", msg, MessageButton.OK);//材料设计中的消息对话框
            if (control != null)
            {
                await DialogHost.Show(control, Message.MessageBoxHost);//打开弹窗
            }
        }

        /// <summary>
        /// Same as the one-argument form, but the caller supplies the title.
        /// </summary>
        public static async void Show(string title, string msg)
        {
            MessageDialogOneButton control = new MessageDialogOneButton(title, msg, MessageButton.OK);//材料设计中的消息对话框
            if (control != null)
            {
                await DialogHost.Show(control, Message.MessageBoxHost);//打开弹窗
            }
        }

        /// <summary>
        /// The button value is also passed into the chosen control; with no handlers attached, the
        /// caller cannot tell which button was pressed.
        /// </summary>
        public static async void Show(string title, string msg, MessageButton button)
        {
            object control = null;
            // OK, OKCapsule, Retry and Cancel use the one-button dialog, OKCancelRetry the
            // three-button dialog, and every other value the two-button dialog.
            if (button == MessageButton.OK || button == MessageButton.OKCapsule || button == MessageButton.Retry || button == MessageButton.Cancel)
            {
                control = new MessageDialogOneButton(title, msg, button);//材料设计中的消息对话框
            }
            else if (button == MessageButton.OKCancelRetry)
            {
                control = new MessageDialogThreeButton(title, msg, button);//材料设计中的消息对话框
            }
            else
            {
                control = new MessageDialogTwoButton(title, msg, button);//材料设计中的消息对话框
            }
            if (control != null)
            {
                await DialogHost.Show(control, Message.MessageBoxHost);//打开弹窗
            }
        }

        /// <summary>
        /// Makes the same choice of dialog as the three-argument form and passes openHandle to
        /// DialogHost.Show to run when the dialog opens. A bare null as the last argument does not
        /// compile, because it fits this overload and the closing-handler overload equally well.
        /// </summary>
        public static async void Show(string title, string msg, MessageButton button, DialogOpenedEventHandler openHandle)
        {
            object control = null;
            if (button == MessageButton.OK || button == MessageButton.OKCapsule || button == MessageButton.Retry || button == MessageButton.Cancel)
            {
                control = new MessageDialogOneButton(title, msg, button);//材料设计中的消息对话框
            }
            else if (button == MessageButton.OKCancelRetry)
            {
                control = new MessageDialogThreeButton(title, msg, button);//材料设计中的消息对话框
            }
            else
            {
                control = new MessageDialogTwoButton(title, msg, button);//材料设计中的消息对话框
            }
            if (control != null)
            {
                await DialogHost.Show(control, Message.MessageBoxHost, openHandle);//打开弹窗
            }
        }

        public static async void Show(string title, string msg, MessageButton button, DialogClosingEventHandler closeHandle)
        {
            object control = null;
            if (button == MessageButton.OK || button == MessageButton.OKCapsule || button == MessageButton.Retry || button == MessageButton.Cancel)
            {
                control = new MessageDialogOneButton(title, msg, button);//材料设计中的消息对话框
            }
            else if (button == MessageButton.OKCancelRetry)
            {
                control = new MessageDialogThreeButton(title, msg, button);//材料设计中的消息对话框
            }
            else
            {
                control = new MessageDialogTwoButton(title, msg, button);//材料设计中的消息对话框
            }
            if (control != null)
            {
                await DialogHost.Show(control, Message.MessageBoxHost, closeHandle);//打开弹窗
            }
        }

        /// <summary>
        /// Attaches both handlers; a caller that needs the pressed button reads it in closeHandle,
        /// since nothing is returned.
        /// </summary>
        public static async void Show(string title, string msg, MessageButton button, DialogOpenedEventHandler openHandle, DialogClosingEventHandler closeHandle)
        {
            object control = null;
            if (button == MessageButton.OK || button == MessageButton.OKCapsule || button == MessageButton.Retry || button == MessageButton.Cancel)
            {
                control = new MessageDialogOneButton(title, msg, button);//材料设计中的消息对话框
            }
            else if (button == MessageButton.OKCancelRetry)
            {
                control = new MessageDialogThreeButton(title, msg, button);//材料设计中的消息对话框
            }
            else
            {
                control = new MessageDialogTwoButton(title, msg, button);//材料设计中的消息对话框
            }
            if (control != null)
            {
                await DialogHost.Show(control, Message.MessageBoxHost, openHandle, closeHandle);//打开弹窗
            }
        }
    }
}
