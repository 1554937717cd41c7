using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Кэш метаданных сервера приложений.
    /// </summary>
    public interface IServerCache
    {
        /// <summary>
        /// Имена таблиц кэша.
        /// </summary>
        String[] GetTableNames();
    }
}
