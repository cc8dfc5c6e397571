/*
 * Checks both conversions between DataTable and model lists: DataTableToList.Transform maps rows
 * onto ReporteConsumoAplicadoModel objects, and ListToDataTable.ConvertToDataTable builds a table
 * from BackOrderFacturacionDetalle objects. Each test builds its input by hand and compares one
 * tuple per row, so a single assertion covers several fields.
 */
using System.Data;
using ElroVan.Core.Functions;
using ElroVan.Models;
using Xunit;

namespace ElroVan.Tests;

public class FunctionsTests
{
    [Fact]
    public void Transform_MatchesColumnsWithoutCase_TurnsDBNullIntoNull_AndSkipsMissingColumns()
    {
        var table = new DataTable();
        table.Columns.Add("ORDEN", typeof(int));
        // The lowercase name and long type mean the test expects case-insensitive matching and a
        // conversion to the property's type, with 2L reading back as 2.
        table.Columns.Add("cantidad", typeof(long));
        table.Columns.Add("FechaAplicacion", typeof(DateTime));
        table.Columns.Add("DESCRIPCION", typeof(string));
        table.Columns.Add("Costo", typeof(double));
        // No property has this name, and the test expects the column to be skipped without an
        // error.
        table.Columns.Add("SinPropiedad", typeof(string));
        table.Rows.Add(5, 2L, new DateTime(2025, 3, 4), "LCD", 7.5, "x");
        table.Rows.Add(6, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value, DBNull.Value);

        var rows = new DataTableToList().Transform<ReporteConsumoAplicadoModel>(table).ToList();

        Assert.Equal(2, rows.Count);
        Assert.Equal((5, 2, new DateTime(2025, 3, 4), "LCD", 7.5m), (rows[0].Orden, rows[0].Cantidad, rows[0].FechaAplicacion, rows[0].Descripcion, rows[0].Costo));
        // For a DBNull cell, Costo reads 0m rather than null, while the other fields read null.
        Assert.Equal((6, null, null, null, 0m), (rows[1].Orden, rows[1].Cantidad, rows[1].FechaAplicacion, rows[1].Descripcion, rows[1].Costo));
        Assert.Null(rows[0].Marca);
    }

    [Fact]
    public void ConvertToDataTable_UnwrapsNullableColumns_AndWritesNullAsDBNull()
    {
        var table = ListToDataTable.ConvertToDataTable(new[]
        {
            new BackOrderFacturacionDetalle { Orden = 70, Linea = 1, Factura = "F-1", FechaOrden = new DateTime(2025, 3, 4), Modificado = true },
            new BackOrderFacturacionDetalle { Orden = 71, Linea = 2 }
        });

        Assert.Equal(typeof(BackOrderFacturacionDetalle).GetProperties().Length, table.Columns.Count);
        // A DataColumn cannot hold Nullable<T>, so the FechaOrden column takes the underlying
        // DateTime.
        Assert.Equal(typeof(DateTime), table.Columns["FechaOrden"]!.DataType);
        Assert.Equal(typeof(int), table.Columns["Orden"]!.DataType);
        Assert.Equal(2, table.Rows.Count);
        Assert.Equal((70, 1, "F-1", new DateTime(2025, 3, 4), true), ((int)table.Rows[0]["Orden"], (int)table.Rows[0]["Linea"], (string)table.Rows[0]["Factura"], (DateTime)table.Rows[0]["FechaOrden"], (bool)table.Rows[0]["Modificado"]));
        // The second object left Factura and FechaOrden unset, so their cells hold DBNull.
        Assert.Equal(DBNull.Value, table.Rows[1]["Factura"]);
        Assert.Equal(DBNull.Value, table.Rows[1]["FechaOrden"]);
    }
}
