using ElroVan.Core;

namespace ElroVan.ViewModels;

internal class ListaPrecioViewModel : BaseNotifyPropertyChanges
{

    public ListaPrecioViewModel()
    {
    }
}
