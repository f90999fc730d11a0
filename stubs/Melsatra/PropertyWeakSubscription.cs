/*
 * Stands in for the maker's framework change subscription: calls a handler whenever the source raises
 * PropertyChanged for the property named in the expression (() => src.P gives "P"). Disposing the
 * returned object removes the handler.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Melsatra
{
    public static class PropertyWeakSubscription
    {
        private class Subscription : IDisposable
        {
            private INotifyPropertyChanged _source;
            private readonly string _name;
            private readonly Action _handler;

            public Subscription(INotifyPropertyChanged source, string name, Action handler)
            {
                _source = source;
                _name = name;
                _handler = handler;
                _source.PropertyChanged += OnPropertyChanged;
            }

            private void OnPropertyChanged(object sender, PropertyChangedEventArgs e)
            {
                if (string.IsNullOrEmpty(e.PropertyName) || e.PropertyName == _name)
                {
                    _handler();
                }
            }

            public void Dispose()
            {
                if (_source != null)
                {
                    _source.PropertyChanged -= OnPropertyChanged;
                    _source = null;
                }
            }
        }

        public static IDisposable Subscribe<TSource, TProp>(this TSource source, Expression<Func<TProp>> property, Action handler)
            where TSource : INotifyPropertyChanged
        {
            return new Subscription(source, MemberName(property.Body), handler);
        }

        public static IDisposable Subscribe<TSource, TProp>(this TSource source, Expression<Func<TProp>> property, Action<object> handler, object state)
            where TSource : INotifyPropertyChanged
        {
            return new Subscription(source, MemberName(property.Body), () => handler(state));
        }

        private static string MemberName(Expression body)
        {
            if (body is UnaryExpression unary)
            {
                body = unary.Operand;
            }
            return ((MemberExpression)body).Member.Name;
        }
    }
}
