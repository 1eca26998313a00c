using System;
using System.Windows.Input;

namespace ZendeRo.Common
{
    /// <summary>
    /// 自实现命令，可以获取当前命令状态
    /// </summary>
    public class CommandRuter : ICommand
    {

        private readonly Action<object> _execute;
        private readonly Func<object, bool> _canExecute;

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandRuter"/> class.
        /// </summary>
        /// <param name="execute">The execute.</param>
        public CommandRuter(Action<object> execute)
          : this(execute, null)
        {
        }

        /// <summary>
        /// Initializes a new instance of the <see cref="CommandRuter"/> class.
        /// </summary>
        /// <param name="execute">The execute.</param>
        /// <param name="canExecute">The can execute.</param>
        public CommandRuter(Action<object> execute, Func<object, bool> canExecute)
        {
            if (execute == null)
            {
                throw new ArgumentNullException("execute");
            }

            _execute = execute;
            // A missing predicate means the command is always enabled.
            _canExecute = canExecute ?? (x => true);
        }

        /// <summary>
        /// Determines if the command can execute with the specified parameter.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        /// <returns><c>true</c> if the command execute, otherwise <c>false</c></returns>
        public bool CanExecute(object parameter)
        {
            return _canExecute(parameter);
        }

        /// <summary>
        /// Called when [can execute changed].
        /// </summary>
        public event EventHandler CanExecuteChanged
        {
            // Handlers go to CommandManager.RequerySuggested, so WPF re-queries CanExecute on
            // input events. The handler is held weakly, so subscribers must keep their own
            // reference.
            add
            {
                CommandManager.RequerySuggested += value;
            }
            remove
            {
                CommandManager.RequerySuggested -= value;
            }
        }

        /// <summary>
        /// Determines if specified parameter is executing.
        /// </summary>
        /// <param name="parameter">The parameter.</param>
        public void Execute(object parameter)
        {
            _execute(parameter);
        }

        /// <summary>
        /// Refreshes the state of the CanExecute command.
        /// </summary>
        public void Refresh()
        {
            // This forces every command bound to CommandManager to re-evaluate CanExecute, not
            // only this one.
            CommandManager.InvalidateRequerySuggested();
        }
    }
}
