using System;
using Xamarin.Forms;
using System.Linq.Expressions;
using System.Reflection;
using System.Runtime.CompilerServices;
using System.Collections.Generic;

namespace BrinoRen.ViewModels.Base
{
    /// <summary>
    /// We created a new class Extended Bindable Object, inheriting from the 
    /// xamarin forms BindableObject. To this class we added an extra method. 
    /// In this method we do what propertyName.NotifyIfChanged(()=> PropertyName); does.
    /// It does a NotifyPropertyChanged if the value has changed and in the case of a lambda 
    /// automatically gets the name of the property.
    /// </summary>
    public abstract class ExtendedBindableObject : BindableObject
    {
        /// <summary>
        /// Raises the property changed.
        /// </summary>
        /// <param name="property">Property.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void RaisePropertyChanged<T>(Expression<Func<T>> property)
        {
            var name = GetMemberInfo(property).Name;
            OnPropertyChanged(name);
        }

        /// <summary>
        /// Sets the property.
        /// </summary>
        /// <param name="backingField">Backing field.</param>
        /// <param name="value">Value.</param>
        /// <param name="property">Property.</param>
        /// <typeparam name="T">The 1st type parameter.</typeparam>
        public void SetValue<T>(ref T backingField, T value, Expression<Func<T>> property)
        {
            if (EqualityComparer<T>.Default.Equals(backingField, value))
            {
                return;
            }

            backingField = value;
            RaisePropertyChanged(property);
        }

        #region private method

        private MemberInfo GetMemberInfo(Expression expression)
        {
            MemberInfo member;
            // The expression must be a lambda whose body is a property or field access. Any other
            // shape throws an InvalidCastException.
            var lambdaExpression = (LambdaExpression)expression;
            
            // A UnaryExpression body shows up when the member is converted, for example boxed to
            // object, so the member is taken from its operand instead.
            if (lambdaExpression.Body is UnaryExpression unaryExpression)
            {
                member = ((MemberExpression)unaryExpression.Operand).Member;
            }
            else
            {
                member = ((MemberExpression)lambdaExpression.Body).Member;
            }

            return member;
        }
        #endregion
    }
}
