using ElroVan.Core;

namespace ElroVan.ViewModels;

internal class OrdenServicioViewModel : BaseNotifyPropertyChanges
{

    public OrdenServicioViewModel()
    {
    }
}
