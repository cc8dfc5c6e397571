using ElroVan.Core;

namespace ElroVan.ViewModels;

/// <summary>
/// Detail view model with no state yet.
/// </summary>
internal class ConsumoDetailViewMode : BaseNotifyPropertyChanges
{
    public ConsumoDetailViewMode()
    {
        
    }
}
