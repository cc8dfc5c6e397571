using ElroVan.Core;

namespace ElroVan.ViewModels;

internal class TrasladosCreateViewModel : BaseNotifyPropertyChanges
{

    public TrasladosCreateViewModel()
    {
    }
}
