using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Объект, обладающий атрибутами.
    /// </summary>
    public interface IDBAttributable
    {
        /// <summary>
        /// Значения атрибута <paramref name="attributeGuid"/>; null, если значений нет.
        /// </summary>
        Object[] GetValuesByGuid(Guid attributeGuid, bool throwIfNotFound);

        /// <summary>
        /// Атрибут объекта по идентификатору типа атрибута; null, если у объекта его нет.
        /// </summary>
        IDBAttribute GetAttributeByGuid(Guid attributeGuid);
    }
}
