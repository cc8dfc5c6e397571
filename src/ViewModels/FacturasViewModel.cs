using ElroVan.Core;

namespace ElroVan.ViewModels;

internal class FacturasViewModel : BaseNotifyPropertyChanges
{

    public FacturasViewModel()
    {
    }
}
