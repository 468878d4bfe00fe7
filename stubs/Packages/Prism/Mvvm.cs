// Stand-in for Prism.Maui's MVVM helpers (not served by any registry here): Prism.Mvvm.BindableBase
// (SetProperty, RaisePropertyChanged) and Prism.Common.MvvmHelpers.InvokeViewAndViewModelAction.
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace Prism.Mvvm
{
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;

        protected virtual bool SetProperty<T>(ref T storage, T value, [CallerMemberName] string propertyName = null)
        {
            if (EqualityComparer<T>.Default.Equals(storage, value))
                return false;
            storage = value;
            RaisePropertyChanged(propertyName);
            return true;
        }

        protected void RaisePropertyChanged([CallerMemberName] string propertyName = null) =>
            OnPropertyChanged(new PropertyChangedEventArgs(propertyName));

        protected virtual void OnPropertyChanged(PropertyChangedEventArgs args) => PropertyChanged?.Invoke(this, args);
    }
}

namespace Prism.Common
{
    public static class MvvmHelpers
    {
        /// <summary>Runs the action on the view if it is a T, then on its BindingContext if that is a T.</summary>
        public static void InvokeViewAndViewModelAction<T>(object view, Action<T> action) where T : class
        {
            if (view is T viewAsT)
                action(viewAsT);
            if (view is BindableObject bindable && bindable.BindingContext is T modelAsT && !ReferenceEquals(modelAsT, view))
                action(modelAsT);
        }

        internal static async Task InvokeViewAndViewModelActionAsync<T>(object view, Func<T, Task> action) where T : class
        {
            if (view is T viewAsT)
                await action(viewAsT);
            if (view is BindableObject bindable && bindable.BindingContext is T modelAsT && !ReferenceEquals(modelAsT, view))
                await action(modelAsT);
        }
    }
}
