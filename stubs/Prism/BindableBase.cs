// Stand-in for Prism.Mvvm.BindableBase of the Prism library (Prism.Core is not served by the package
// registry); the message box view model (012) derives from it and calls none of its helpers.
using System.ComponentModel;

namespace Prism.Mvvm
{
    /// <summary>
    /// Base of the view models: lets the view listen for property changes.
    /// </summary>
    public abstract class BindableBase : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler PropertyChanged;
    }
}
