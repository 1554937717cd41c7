/*
 * Read-only metadata of one object type; MetaDataHelper fills each property from one column of an
 * ObjectTypes cache row.
 */
using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Тип объекта из метаданных.
    /// </summary>
    public interface IMSObjectType
    {
        Guid Guid { get; }

        Int32 ObjectTypeID { get; }

        String ObjectTypeName { get; }

        String Note { get; }

        ObjectVersionModes VersionsMode { get; }

        Byte[] Icon { get; }
    }
}
