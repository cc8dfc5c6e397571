using ElroVan.Core;

namespace ElroVan.ViewModels;

internal class RequisicionAsignadaTecnicoViewModel : BaseNotifyPropertyChanges
{

    public RequisicionAsignadaTecnicoViewModel()
    {
    }
}
