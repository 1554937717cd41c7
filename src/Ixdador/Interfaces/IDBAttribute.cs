using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Атрибут объекта базы данных.
    /// </summary>
    public interface IDBAttribute
    {
        /// <summary>
        /// Номер значения, к которому обращаются следующие операции.
        /// </summary>
        Int32 Index { get; set; }
    }
}
