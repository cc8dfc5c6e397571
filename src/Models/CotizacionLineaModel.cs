/*
 * Holds one quotation line whose setters keep derived prices current: PrecioVenta is Precio times
 * Porcentaje and Subtotal is PrecioVenta times Cantidad, and each notifying setter raises
 * PropertyChanged so a bound view follows the cascade. For example, Precio 100, Porcentaje 1.25
 * and Cantidad 2 give PrecioVenta 125 and Subtotal 250.
 */
namespace ElroVan.Models
{
    public class CotizacionLineaModel : System.ComponentModel.INotifyPropertyChanged
    {
        public string? CotizacionLineaId { get; set; }
        public string? Codigo { get; set; }
        public string? Descripcion { get; set; }

        private decimal _Precio;

        public decimal Precio
        {
            get { return _Precio; }
            set
            {
                // Subtotal is first recomputed with the old PrecioVenta, then UpdatePrecioVenta
                // sets the new one, and its setter recomputes Subtotal again; the final value is
                // right, but listeners see two Subtotal changes.
                _Precio = value;
                OnPropertyChanged(nameof(Precio));
                UpdateSubtotal();
                UpdatePrecioVenta();
            }
        }

        private decimal _PrecioVenta;

        public decimal PrecioVenta
        {
            get { return _PrecioVenta; }
            set
            {
                // A PrecioVenta set directly stays until Precio or Porcentaje changes, which
                // overwrites it with Precio times Porcentaje.
                _PrecioVenta = value;
                OnPropertyChanged(nameof(PrecioVenta));
                UpdateSubtotal();
            }
        }

        private decimal _Porcentaje;

        public decimal Porcentaje
        {
            get { return _Porcentaje; }
            set
            {
                // Porcentaje is used as a plain multiplier, so 1.25 raises the price by a quarter,
                // while 0 makes PrecioVenta and then Subtotal zero.
                _Porcentaje = value;
                OnPropertyChanged(nameof(Porcentaje));
                UpdatePrecioVenta();
            }
        }

        private int _Cantidad;
        public int Cantidad
        {
            get { return _Cantidad; }
            set
            {
                // A quantity change only recomputes Subtotal; PrecioVenta stays as it is.
                _Cantidad = value;
                OnPropertyChanged(nameof(Cantidad));
                UpdateSubtotal();
            }
        }

        private decimal _Subtotal;
        public decimal Subtotal
        {
            get { return _Subtotal; }
            set
            {
                // A Subtotal set directly is replaced on the next change to price, percentage or
                // quantity.
                _Subtotal = value;
                OnPropertyChanged(nameof(Subtotal));
            }
        }

        public string? Notas { get; set; }
        public string? CotizacionId { get; set; }

        private string? _CodFabricante;
        public string? CodFabricante
        { 
            get { return _CodFabricante; } 
            set
            {
                _CodFabricante = value;
                OnPropertyChanged(nameof(CodFabricante));
            }
        }

        /// <summary>
        /// These two flags are plain auto-properties, so changing them raises no PropertyChanged.
        /// </summary>
        public bool NativeSource { get; set; }
        public bool NoAplicaPorcentajeVentas { get; set; }

        private bool _IsPrecioEditable;
        public bool IsPrecioEditable
        { 
            get { return _IsPrecioEditable; }
            set
            {
                _IsPrecioEditable = value;
                OnPropertyChanged(nameof(IsPrecioEditable));
            }
        }

        private bool _IsUnknown;
        public bool IsUnknown
        { 
            get { return _IsUnknown; }
            set
            {
                _IsUnknown = value;
                OnPropertyChanged(nameof(IsUnknown));
            }
        }

        private bool _MantenerPorcentajeVentas;

        public bool MantenerPorcentajeVentas
        {
            get { return _MantenerPorcentajeVentas; }
            set
            {
                _MantenerPorcentajeVentas = value;
                OnPropertyChanged(nameof(MantenerPorcentajeVentas));
            }
        }



        /// <summary>
        /// Assigning through the PrecioVenta setter, rather than the field, is what raises its
        /// event and chains into UpdateSubtotal.
        /// </summary>
        private void UpdatePrecioVenta()
        {
            PrecioVenta = Precio * Porcentaje;
        }

        private void UpdateSubtotal()
        {
            Subtotal = PrecioVenta * Cantidad;
        }


        public event System.ComponentModel.PropertyChangedEventHandler PropertyChanged;

        /// <summary>
        /// The event is raised on every set, even when the new value equals the old one.
        /// </summary>
        protected void OnPropertyChanged(string propName)
        {
            PropertyChanged?.Invoke(this, new System.ComponentModel.PropertyChangedEventArgs(propName));
        }
    }
}
