/*
 * Gives view-model classes a PropertyChanged event, raised through OnPropertyChanged, which fills
 * in the calling member's name when no name is passed.
 */
using System.ComponentModel;
using System.Runtime.CompilerServices;

namespace ElroVan.Core
{
    internal class BaseNotifyPropertyChanges : INotifyPropertyChanged
    {
        public event PropertyChangedEventHandler? PropertyChanged;

        protected virtual void OnPropertyChanged([CallerMemberName] string name = "")
        {
            PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(name));
        }
    }
}
