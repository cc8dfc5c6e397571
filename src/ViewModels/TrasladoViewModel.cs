using ElroVan.Core;

namespace ElroVan.ViewModels;

internal class TrasladoViewModel : BaseNotifyPropertyChanges
{

    public TrasladoViewModel()
    {
    }
}
