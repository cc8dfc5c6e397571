using ElroVan.Core;
using ElroVan.Models;

namespace ElroVan.ViewModels;

internal class RutaCreateViewModel : BaseNotifyPropertyChanges, IDisposable
{
    public bool EditMode { get; set; }
    public RutaModel Ruta { get; set; } = new();

    public RutaCreateViewModel()
    {
    }

    public void AgregarDetalle()
    {
        throw new NotImplementedException("#9");
    }

    public void Dispose()
    {
    }
}
