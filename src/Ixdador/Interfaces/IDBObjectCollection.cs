namespace Ixdador.Interfaces
{
    /// <summary>
    /// Коллекция объектов одного типа; записи выбираются через <see cref="IDBRecords"/>.
    /// </summary>
    public interface IDBObjectCollection
    {
    }
}
