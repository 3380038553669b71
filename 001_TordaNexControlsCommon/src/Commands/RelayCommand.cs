/*
 * Typed and parameterless commands that wrap a synchronous Action for RelayCommandBase, which runs
 * it at once and returns a completed Task. The object parameter is cast to T inside the wrapper
 * lambdas on every CanExecute and Execute call.
 */
using System;
using System.Threading.Tasks;

namespace TordaNex.Controls.Common.Commands
{
    public class RelayCommand<T> : RelayCommandBase
    {
        public RelayCommand(Action<T> execute) : this(execute, _ => true)
        {
        }

        public RelayCommand(Action<T> execute, Func<T, bool> canExecute) : base(arg => execute((T)arg), arg => canExecute((T)arg))
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }

            if (canExecute == null)
            {
                throw new ArgumentNullException(nameof(canExecute));
            }

            Type t = typeof(T);
            // Besides reference types and Nullable<>, primitives and enums are accepted as T.
            // Other structs, such as DateTime, throw InvalidCastException.
            if (t.IsValueType && !t.IsPrimitive && !t.IsEnum)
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

    public class RelayCommand : RelayCommandBase
    {
        public RelayCommand(Action execute) : this(execute, () => true)
        {
        }

        public RelayCommand(Action execute, Func<bool> canExecute) : base(arg => execute(), arg => canExecute())
        {
            if (execute == null)
            {
                throw new ArgumentNullException(nameof(execute));
            }

            if (canExecute == null)
            {
                throw new ArgumentNullException(nameof(canExecute));
            }
        }

        /// <summary>
        /// The null argument is ignored by the wrapper, which calls the parameterless canExecute.
        /// </summary>
        public virtual bool CanExecute()
        {
            return CanExecute(null!);
        }

        /// <summary>
        /// Passes null to the base Execute(object). The wrapped Action ignores it, and the returned
        /// Task is already complete when awaited.
        /// </summary>
        public virtual new async Task Execute()
        {
            await Execute(null!);
        }
    }
}
