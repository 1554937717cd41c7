using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Объект базы данных.
    /// </summary>
    public interface IDBObject
    {
        /// <summary>
        /// Числовой идентификатор типа объекта.
        /// </summary>
        Int32 ObjectType { get; }

        /// <summary>
        /// Идентификатор объекта.
        /// </summary>
        Guid GUID { get; }

        /// <summary>
        /// Наименование объекта.
        /// </summary>
        String Caption { get; }
    }
}
