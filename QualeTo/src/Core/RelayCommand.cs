/*
 * Wraps delegates as WPF commands: Execute calls the stored action, and CanExecute returns true
 * when no predicate was given, otherwise the predicate's result. The generic form casts the
 * command parameter to T before passing it to either delegate. CanExecuteChanged starts with an
 * empty delegate.
 */
using System;
using System.Windows.Input;

namespace QualeTo.Core
{
	public class RelayCommand : ICommand
    {
		/// <summary>
		/// The empty delegate means the event is never null, so it can be raised without a null
		/// check.
		/// </summary>
		public event EventHandler CanExecuteChanged = delegate { };

		private readonly Action _Execute;
		private readonly Func<bool> _CanExecute;
		/// <summary>
		/// canExecute may be omitted, and CanExecute then always returns true.
		/// </summary>
		public RelayCommand(Action execute, Func<bool> canExecute = null)
		{
            _Execute = execute;
            _CanExecute = canExecute;
        }

		/// <summary>
		/// 执行
		/// </summary>
		public void Execute(object parameter) => _Execute();

		/// <summary>
		/// 该命令当前是否可以执行。
		/// </summary>
		/// <param name="parameter">Command将第一个参数传递给处理程序</param>
		/// <returns>如果可以执行此命令，则为true; 否则，就是假的</returns>
		public bool CanExecute(object parameter) => _CanExecute == null || _CanExecute();
	}

    public class RelayCommand<T> : ICommand
    {
        public event EventHandler CanExecuteChanged = delegate { };

        private readonly Action<T> _Execute;
        private readonly Func<T, bool> _CanExecute = null;

        /// <summary>
        /// Both Execute and CanExecute cast the parameter with (T), which throws
        /// InvalidCastException for a value of another type; null casts only when T is a reference
        /// or nullable type.
        /// </summary>
        public RelayCommand(Action<T> execute, Func<T, bool> canExecute = null)
        {
            _Execute = execute;
            _CanExecute = canExecute;
        }

        /// <summary>
        /// 执行
        /// </summary>
        public void Execute(object parameter) => _Execute((T)parameter);

        /// <summary>
        /// 该命令当前是否可以执行。
        /// </summary>
        /// <param name="parameter">Command将第一个参数传递给处理程序</param>
        /// <returns>如果可以执行此命令，则为true; 否则，就是假的</returns>
        public bool CanExecute(object parameter) => _CanExecute == null || _CanExecute((T)parameter);
    }
}
