using System.Data;
using Ixdador.Kernel.Search;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Источник записей, из которого выполняется выборка.
    /// </summary>
    public interface IDBRecords
    {
        /// <summary>
        /// Выбирает записи по параметрам <paramref name="parameters"/>.
        /// </summary>
        DataTable Select(DBRecordSetParams parameters);
    }
}
