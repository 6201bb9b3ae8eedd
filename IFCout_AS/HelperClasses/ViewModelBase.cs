/*
 * Base for view models that implements INotifyPropertyChanged, letting derived classes raise
 * PropertyChanged either with a name string or with a lambda such as () => Name, from which the
 * name is read.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace IFCout_AS.HelperClasses
{
    public abstract class ViewModelBase : INotifyPropertyChanged
    {
        #region Constructor

        protected ViewModelBase()
        {

        }
        #endregion
        #region properties
        public event PropertyChangedEventHandler PropertyChanged;

        public static string GetPropertyName<T>(Expression<Func<T>> e)
        {
            // Casts the lambda body to MemberExpression, so anything other than a plain property
            // or field access throws InvalidCastException.
            return ((MemberExpression)e.Body).Member.Name;
        }
        #endregion
        #region methods
        protected virtual void RaisePropertyChanged<T>(Expression<Func<T>> propertyExpression)
        {
            this.RaisePropertyChanged(GetPropertyName(propertyExpression));
        }

        protected void RaisePropertyChanged(string propertyName)
        {
            if (this.PropertyChanged != null)
                this.PropertyChanged(this, new PropertyChangedEventArgs(propertyName));
        }
        #endregion
    }
}
