/*
 * Stands in for the maker's older framework change subscription; forwards to
 * Melsatra.PropertyWeakSubscription.
 */
using System;
using System.ComponentModel;
using System.Linq.Expressions;

namespace Pixio
{
    public static class PropertyWeakSubscription
    {
        public static IDisposable Subscribe<TSource, TProp>(this TSource source, Expression<Func<TProp>> property, Action handler)
            where TSource : INotifyPropertyChanged
        {
            return Melsatra.PropertyWeakSubscription.Subscribe(source, property, handler);
        }
    }
}
