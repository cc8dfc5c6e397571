// Stand-in for the DataSyncSystem library, which is not available. The program only creates this
// context and calls Database.EnsureCreated() on it (App.xaml.cs), so it holds no entities: it
// creates its own empty local SQLite file beside the program.
using Microsoft.EntityFrameworkCore;

namespace DataSyncSystem;

public class DataSyncDbContext : DbContext
{
    protected override void OnConfiguring(DbContextOptionsBuilder optionsBuilder)
    {
        optionsBuilder.UseSqlite($"Data Source={Path.Combine(AppContext.BaseDirectory, "DataSync.db")}");
    }
}
