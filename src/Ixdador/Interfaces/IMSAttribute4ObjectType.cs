using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Атрибут, назначенный типу объекта.
    /// </summary>
    public interface IMSAttribute4ObjectType
    {
        Int32 AttributeID { get; }

        FieldTypes FieldType { get; }

        /// <summary>
        /// Показывается ли атрибут в таблицах объектов.
        /// </summary>
        Boolean IsGridable { get; }
    }
}
