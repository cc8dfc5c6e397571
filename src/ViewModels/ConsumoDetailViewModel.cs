/*
 * Empty view model that only inherits the notifying base.
 */
using ElroVan.Core;

namespace ElroVan.ViewModels;

internal class ConsumoDetailViewModel : BaseNotifyPropertyChanges
{
    public ConsumoDetailViewModel()
    {
        
    }
}
