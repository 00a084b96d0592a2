// Stand-in for BasePropertyChanged of the maker's Melmevo.Core library, which cannot be had: written from this program's calls.
namespace Melmevo.Core
{
    using System;
    using System.ComponentModel;
    using System.Linq.Expressions;
    using System.Windows.Threading;

    /// <summary>
    /// Raises PropertyChanged with the name of the member that a lambda names, e.g. () => this.Value.
    /// </summary>
    public abstract class BasePropertyChanged : INotifyPropertyChanged
    {
        private readonly Dispatcher dispatcher = Dispatcher.CurrentDispatcher;

        public event PropertyChangedEventHandler PropertyChanged;

        #region Methods

        protected void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(((MemberExpression)property.Body).Member.Name));
        }

        /// <summary>
        /// Raises the change on the thread that created this object, the UI thread, when called from another.
        /// </summary>
        protected void RaisePropertyChangedOnUi<T>(Expression<Func<T>> property)
        {
            if (this.dispatcher.CheckAccess())
            {
                this.RaisePropertyChanged(property);
            }
            else
            {
                this.dispatcher.Invoke(new Action<Expression<Func<T>>>(this.RaisePropertyChanged), new object[] { property });
            }
        }

        #endregion
    }
}
