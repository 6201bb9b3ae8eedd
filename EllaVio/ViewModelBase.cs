/*
 * Base for view models that raise PropertyChanged either by name or from a lambda such as () =>
 * Name, reading the member name from the expression tree.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace EllaVio
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        /// <summary>
        /// The lambda body must be a plain member access; any other expression makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public static string GetPropertyName<T>(Expression<Func<T>> e)
        => ((MemberExpression)e.Body).Member.Name;


        protected virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            this.RaisePropertyChanged(ViewModelBase.GetPropertyName(propertyExpression));
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
            {
                this.PropertyChanged.Invoke(this, new PropertyChangedEventArgs(propertyName));
            }
        }
        public event PropertyChangedEventHandler? PropertyChanged;
    }
}
