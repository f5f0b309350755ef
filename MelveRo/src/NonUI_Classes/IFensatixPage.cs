/*
 * A WinForms user control with a busy flag that raises change notifications, plus a load hook that
 * subclasses fill in by overriding ReloadDataAsync.
 */
namespace MelveRo.NonUI_Classes
{
    using System;
    using System.ComponentModel;
    using System.Runtime.CompilerServices;
    using System.Threading.Tasks;
    using System.Windows.Forms;

    public class IFensatixPage : UserControl, INotifyPropertyChanged
    {
        protected bool isBusy;
        /// <summary>
        /// Setting the same value again raises nothing; a real change raises PropertyChanged with
        /// the name "IsBusy".
        /// </summary>
        public bool IsBusy { get
            {
                return this.isBusy;
            }
            set
            {
                SetProperty(value, ref isBusy);
            }
        }

        public virtual event PropertyChangedEventHandler? PropertyChanged;

        public virtual Task ReloadDataAsync()
        {
            return Task.CompletedTask;
        }

        /// <summary>
        /// Loading only awaits ReloadDataAsync, so one override serves both calls; the base version
        /// completes at once.
        /// </summary>
        public async virtual Task LoadDataAsync()
        {
            await ReloadDataAsync();
        }

        protected virtual bool SetProperty<T>(T value, ref T storage,
           [CallerMemberName]string propertyName = "")
        {

            // object.Equals is used, so two nulls count as equal and raise nothing.
            if (Equals(storage, value))
            {
                return false;
            }

            storage = value;
            NotifyPropertyChanged(propertyName);
            return true;
        }
        protected virtual void NotifyPropertyChanged(
           [CallerMemberName]string propertyName = "")
        {
            PropertyChanged?.Invoke(
             this, new PropertyChangedEventArgs(propertyName));
        }
    }
}
