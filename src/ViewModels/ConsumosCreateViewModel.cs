/*
 * Holds the service orders offered for creating consumptions. Callers fill it with SetOrdenes and
 * shrink it with RemoveProcessed as each order is handled. OrdenServicio is typed order text, and
 * HasOrdenServicioNoText mirrors whether that text is empty.
 */
using ElroVan.Core;
using ElroVan.Core.Services;
using ElroVan.Models;
using System.Collections.ObjectModel;

namespace ElroVan.ViewModels;

internal class ConsumosCreateViewModel : BaseNotifyPropertyChanges
{
    private ObservableCollection<OrdenServicioJalneliaModel> _Ordenes = [];
    private OrdenServicioJalneliaModel _Orden = new();
    private string _OrdenServicio = string.Empty;
    /// <summary>
    /// Starts true to match the empty OrdenServicio.
    /// </summary>
    private bool _HasOrdenServicioNoText = true;

    public ObservableCollection<OrdenServicioJalneliaModel> Ordenes
    {
        get => _Ordenes;
        set
        {
            _Ordenes = value;
            OnPropertyChanged();
        }
    }

    public OrdenServicioJalneliaModel Orden
    {
        get => _Orden;
        set
        {
            _Orden = value;
            OnPropertyChanged();
        }
    }

    public string OrdenServicio
    {
        get => _OrdenServicio;
        set
        {
            _OrdenServicio = value;
            OnPropertyChanged();
            // Updated on each assignment, so "123" sets it false and "" sets it true.
            HasOrdenServicioNoText = string.IsNullOrEmpty(value);
        }
    }

    public bool HasOrdenServicioNoText
    {
        get => _HasOrdenServicioNoText;
        set
        {
            _HasOrdenServicioNoText = value;
            OnPropertyChanged();
        }
    }

    public ConsumosCreateViewModel()
    {
        
    }

    public void SetOrdenes(IEnumerable<OrdenServicioJalneliaModel> models)
    {
        // Replaces the collection instead of adding to it, so earlier orders are dropped.
        Ordenes = new(models);
    }

    public void RemoveProcessed(OrdenServicioJalneliaModel orden)
    {
        if (orden != null)
        {
            // Removes by the collection's equality; a null order, or one not in the list, leaves
            // the list as it is.
            Ordenes.Remove(orden);
        }
    }
}
