// Stand-in for the XAML behaviors library: Behavior<T>, attached to one element by Attach and removed by Detach.
using System;
using System.Windows;

namespace Microsoft.Xaml.Behaviors
{
    /// <summary>Reusable piece of behaviour for one element of type <typeparamref name="T"/>.</summary>
    public abstract class Behavior<T> : DependencyObject where T : DependencyObject
    {
        /// <summary>The element the behaviour is attached to; null while detached.</summary>
        protected T AssociatedObject { get; private set; }

        public void Attach(DependencyObject dependencyObject)
        {
            AssociatedObject = dependencyObject as T
                ?? throw new InvalidOperationException($"The behavior can only be attached to {typeof(T).Name}.");
            OnAttached();
        }

        public void Detach()
        {
            if (AssociatedObject == null)
            {
                return;
            }

            OnDetaching();
            AssociatedObject = null;
        }

        protected virtual void OnAttached()
        {
        }

        protected virtual void OnDetaching()
        {
        }
    }
}
