/*
 * Turns lambda expressions into member-name strings and uses those names to wire data bindings.
 * Name hands the lambda body to GetMemberName. The first Bind passes the names to a WinForms
 * control's DataBindings. The second Bind keeps a provider property and a source property in step
 * through both sides' change events.
 */
using System;
using System.Collections.Generic;
using System.Linq.Expressions;
using System.Windows.Forms;
using System.ComponentModel;
using System.Reflection;

namespace Devart.Shell.Mvvm
{
    public static class BindingHelper
    {
        /// <summary>
        /// Func<Users, string[]> checkFunc = Users.For;   
        /// should be: 
        /// var mName = BindingHelper.Name<dynamic>(() => checkFunc);
        /// assert mName == "checkFunc"
        /// </summary>
        public static string Name<T, T2>(Expression<Func<T, T2>> expression)
        {
            // Only the outermost node is read, so for x => x.Address.City the result is City, not
            // the full path.
            return GetMemberName(expression.Body);
        }
        /// <summary>
        /// Works fine with first level props only
        /// </summary>
        public static string Name<T>(Expression<Func<T>> expression)
        {
            return GetMemberName(expression.Body);
        }


        /// <summary>
        /// The binding writes the source back on every property change and turns formatting off;
        /// the shared TP makes both sides the same type at compile time.
        /// </summary>
        public static void Bind<TC, TD, TP>(this TC control,
            Expression<Func<TC, TP>> controlProperty,
            TD dataSource,
            Expression<Func<TD, TP>> dataMember)
            where TC : IBindableComponent
        {
            control.DataBindings.Add(BindingHelper.Name(controlProperty), dataSource,
                BindingHelper.Name(dataMember),
                false, DataSourceUpdateMode.OnPropertyChanged);
        }

        /// <summary>
        /// Bind IBind
        /// </summary>
        /// <typeparam name="TD">Data Source type</typeparam>
        /// <typeparam name="TP">Property Type</typeparam>
        public static void Bind<TD, TP, PropertyType>(this IBindablePropertyProvider<PropertyType> provider,
          PropertyType property, TD dataSource,
            Expression<Func<TD, TP>> getDataMember,
            Action<TD, TP> setDataMember
            ) where TD : INotifyPropertyChanged
        {

            // Provider-to-source direction: only changes whose PropertyId equals the bound
            // property under the type's default equality are copied, with the value cast to TP.
            provider.PropertyChanged += (s, e) =>
            {
                if (EqualityComparer<PropertyType>.Default.Equals(e.PropertyId, property))
                    setDataMember(dataSource, (TP)provider.GetProperty(e.PropertyId));
            };
            var getter = getDataMember.Compile();
            dataSource.PropertyChanged += (s, e) =>
            {
                // The member name is derived from the expression again on every event and compared
                // with PropertyName by ordinal string equality.
                if (e.PropertyName == Name(getDataMember))
                {                    
                    provider.SetProperty(property, getter(dataSource));
                }
            };
            // Initial push, so the provider shows the source's current value before any change
            // event.
            provider.SetProperty(property, getter(dataSource));
        }

        static string GetMemberName(Expression expression)
        {
            switch (expression.NodeType)
            {
                case ExpressionType.Call:
                    var mce = (MethodCallExpression)expression;
                    return mce.Method.Name;
                // Boxing a value-type member adds this node, e.g. Name<object>(() => user.Age)
                // with an int Age; unwrapping it yields Age.
                case ExpressionType.Convert:
                    var ue = (UnaryExpression)expression;
                    return GetMemberName(ue.Operand);
                case ExpressionType.MemberAccess:
                    var me = (MemberExpression)expression;
                    return me.Member.Name;
                default:
                    throw new ArgumentException("The expression is not a member access or method call expression");

            }
        }
    }
}
