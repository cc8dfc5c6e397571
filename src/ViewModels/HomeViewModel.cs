/*
 * Exposes only the Autenticado flag for binding; every set raises a change notification, even when
 * the value is unchanged.
 */
using ElroVan.Core;

namespace ElroVan.ViewModels;

internal class HomeViewModel : BaseNotifyPropertyChanges
{
    private bool _Autenticado;
    public bool Autenticado
    {
        get => _Autenticado;
        set
        {
            _Autenticado = value;
            OnPropertyChanged();
        }
    }

    public HomeViewModel()
    {
    }
}
