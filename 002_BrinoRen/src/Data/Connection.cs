using System.Collections.Generic;
using System.Threading.Tasks;
using SQLite;
using BrinoRen.Models.TicketItem;

namespace BrinoRen.Data
{
    /// <summary>
    /// The purchase history kept on the device, one row per saved ticket item.
    /// </summary>
    public class Connection
    {
        private readonly SQLiteAsyncConnection _database;

        public Connection(string dbPath)
        {
            _database = new SQLiteAsyncConnection(dbPath);
            _database.CreateTableAsync<TicketItem>().GetAwaiter().GetResult();
        }

        /// <summary>
        /// One row per confirmation number, the latest saved first.
        /// </summary>
        public Task<List<TicketItem>> GetItemsGroupOrderByDescAsync()
        {
            return _database.QueryAsync<TicketItem>("SELECT * FROM [TicketItem] GROUP BY [ConfirmationNo] ORDER BY MAX(rowid) DESC");
        }

        /// <summary>
        /// Returns the number of rows written: 1 on success.
        /// </summary>
        public Task<int> SaveItemAsync(TicketItem item)
        {
            return _database.InsertOrReplaceAsync(item);
        }

        public Task<int> DeleteAllItemAsync()
        {
            return _database.DeleteAllAsync<TicketItem>();
        }

        /// <summary>
        /// Brings a history table made by an older version up to the current columns.
        /// </summary>
        public Task ModifySqlLite()
        {
            return _database.CreateTableAsync<TicketItem>();
        }
    }
}
