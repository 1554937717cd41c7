namespace Ixdador.Interfaces
{
    /// <summary>
    /// Тип атрибута в базе данных.
    /// </summary>
    public interface IDBAttributeType
    {
        /// <summary>
        /// Режим множественности значений.
        /// </summary>
        MultiValueModes MultipleValued { get; }
    }
}
