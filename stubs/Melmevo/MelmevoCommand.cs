// Stand-in for MelmevoCommand of the maker's Melmevo.Core library, which cannot be had: written from this program's calls.
namespace Melmevo.Core
{
    using System;
    using System.Windows.Input;

    /// <summary>
    /// An ICommand made of an execute and a can-execute delegate; WPF asks CanExecute again whenever it requeries.
    /// </summary>
    public class MelmevoCommand : ICommand
    {
        private readonly Func<object, bool> canExecute;
        private readonly Action<object> execute;

        #region Constructor

        public MelmevoCommand(Action<object> execute, Func<object, bool> canExecute)
        {
            this.execute = execute;
            this.canExecute = canExecute;
        }

        #endregion
        #region Methods

        public event EventHandler CanExecuteChanged
        {
            add { CommandManager.RequerySuggested += value; }
            remove { CommandManager.RequerySuggested -= value; }
        }

        public bool CanExecute(object parameter)
        {
            return this.canExecute(parameter);
        }

        public void Execute(object parameter)
        {
            this.execute(parameter);
        }

        #endregion
    }
}
