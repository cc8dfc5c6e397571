using ElroVan.Core;

namespace ElroVan.ViewModels;

internal class EntregasViewModel : BaseNotifyPropertyChanges
{

    public EntregasViewModel()
    {
    }
}
