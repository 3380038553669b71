/*
 * Typed and parameterless commands that run a Task-returning delegate through RelayCommandBase,
 * casting the base's object parameter to T inside wrapper lambdas. The awaitable Execute methods
 * hide the base's protected one, so callers can await completion, while WPF invokes the same
 * delegate through ICommand.
 */
using System;
using System.Threading.Tasks;

namespace TordaNex.Controls.Common.Commands
{
    public class AsyncRelayCommand<T> : RelayCommandBase
    {
        public AsyncRelayCommand(Func<T, Task> asyncExecute) : this(asyncExecute, _ => true)
        {
        }

        /// <summary>
        /// The base receives non-null wrapper lambdas, so these checks are what reject null
        /// delegates. T must be a reference type or a Nullable&lt;&gt;. Any other value type, even
        /// int, throws InvalidCastException here.
        /// </summary>
        public AsyncRelayCommand(Func<T, Task> asyncExecute, Func<T, bool> canExecute) : base(arg => asyncExecute((T)arg), arg => canExecute((T)arg))
        {
            if (asyncExecute == null)
            {
                throw new ArgumentNullException(nameof(asyncExecute));
            }

            if (canExecute == null)
            {
                throw new ArgumentNullException(nameof(canExecute));
            }

            Type t = typeof(T);
            if (t.IsValueType)
            {
                if (!(t.IsGenericType && typeof(Nullable<>).IsAssignableFrom(t.GetGenericTypeDefinition())))
                {
                    throw new InvalidCastException($"'{t.Name}' is not a reference type or Nullable");
                }
            }
        }

        public virtual bool CanExecute(T parameter)
        {
            return base.CanExecute(parameter);
        }

        public virtual new async Task Execute(T parameter)
        {
            await base.Execute(parameter);
        }
    }

    public class AsyncRelayCommand : RelayCommandBase
    {
        public AsyncRelayCommand(Func<Task> asyncExecute) : this(asyncExecute, () => true)
        {
        }

        /// <summary>
        /// Private, so the one-argument constructor is the only public route and canExecute is
        /// always () =&gt; true.
        /// </summary>
        private AsyncRelayCommand(Func<Task> asyncExecute, Func<bool> canExecute) : base(arg => asyncExecute(), arg => canExecute())
        {
            if (asyncExecute == null)
            {
                throw new ArgumentNullException(nameof(asyncExecute));
            }

            if (canExecute == null)
            {
                throw new ArgumentNullException(nameof(canExecute));
            }
        }

        public virtual bool CanExecute()
        {
            return CanExecute(null!);
        }

        public virtual new async Task Execute()
        {
            await Execute(null!);
        }
    }
}
