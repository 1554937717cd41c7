/*
 * Lists the field types of attribute values; MetaDataHelper casts the AttributeTypes table's
 * FieldType column to it.
 */
namespace Ixdador.Interfaces
{
    /// <summary>
    /// Типы полей атрибутов.
    /// </summary>
    public enum FieldTypes
    {
        ftiString,
        ftiLong,
        ftiDouble,
        ftiDate,
        ftiTime,
        ftiBoolean,
        ftiFile,
        ftiBlob,
        ftiReal
    }
}
