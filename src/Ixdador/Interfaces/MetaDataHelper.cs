/*
 * Answers metadata questions from one DataSet held in a static field that SyncMetadata replaces
 * wholesale. Every lookup scans the named table row by row, and a missing type or attribute id
 * ends in an ArgumentException from FindRow rather than a null result. Object types are handed out
 * as ObjectType instances whose values are read from their row once, in the constructor. Subtypes
 * are found breadth-first over the ParentID column, and attribute assignments are joined to
 * AttributeTypes to pick up each attribute's field type.
 */
using System;
using System.Collections.Generic;
using System.Data;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Кэш метаданных клиента: типы объектов, типы атрибутов и назначения атрибутов типам.
    /// </summary>
    /// <remarks>
    /// Таблицы кэша: ObjectTypes (ObjectTypeID, ParentID, Guid, ObjectTypeName, Note, VersionsMode, Icon),
    /// AttributeTypes (AttributeID, Guid, Name, FieldType, MultipleValued),
    /// Attribute4ObjectType (ObjectTypeID, AttributeID, IsGridable).
    /// </remarks>
    public static class MetaDataHelper
    {
        /// <summary>
        /// Holds the DataSet reference passed to SyncMetadata, not a copy, so later edits to that
        /// set's rows show up in later lookups.
        /// </summary>
        private static DataSet mMetadata;

        /// <summary>
        /// Заменяет кэш метаданных таблицами набора <paramref name="metadata"/>.
        /// </summary>
        public static void SyncMetadata(DataSet metadata)
        {
            // Replaces the previous set in one assignment, with no merge.
            mMetadata = metadata;
        }

        /// <summary>
        /// Возвращает тип объекта по его идентификатору.
        /// </summary>
        public static IMSObjectType GetObjectType(Guid typeGuid)
        {
            return new ObjectType(FindRow("ObjectTypes", "Guid", typeGuid));
        }

        /// <summary>
        /// Возвращает тип объекта по его числовому идентификатору.
        /// </summary>
        public static IMSObjectType GetObjectType(Int32 typeId)
        {
            return new ObjectType(FindRow("ObjectTypes", "ObjectTypeID", typeId));
        }

        /// <summary>
        /// Возвращает идентификатор родительского типа; отрицательное число для корневого типа.
        /// </summary>
        public static Int32 GetObjectTypeParentID(Int32 typeId)
        {
            // A root type's ParentID is not a boxed Int32 (for example DBNull), so -1 is returned.
            // A row with ParentID 5 returns 5.
            object parentId = FindRow("ObjectTypes", "ObjectTypeID", typeId)["ParentID"];
            return parentId is Int32 ? (Int32)parentId : -1;
        }

        /// <summary>
        /// Возвращает идентификаторы всех типов, унаследованных от типа <paramref name="typeId"/>, на любой глубине.
        /// </summary>
        public static List<Int32> GetObjectTypeChildrenID(Int32 typeId)
        {
            // The found row is discarded; the call makes an unknown typeId throw instead of
            // yielding an empty list.
            FindRow("ObjectTypes", "ObjectTypeID", typeId);

            List<Int32> children = new List<Int32>();
            // Each child found is queued so that its own children are searched next. With types 1
            // ← 2 ← 3 and typeId 1, the first pass finds 2 and the second finds 3, giving [2, 3].
            // The start type itself is never in the result.
            Queue<Int32> parents = new Queue<Int32>();
            parents.Enqueue(typeId);

            while (parents.Count > 0)
            {
                Int32 parentId = parents.Dequeue();
                foreach (DataRow row in mMetadata.Tables["ObjectTypes"].Rows)
                {
                    // DBNull never equals an Int32, so root types never match as children.
                    if (row["ParentID"].Equals(parentId))
                    {
                        children.Add((Int32)row["ObjectTypeID"]);
                        parents.Enqueue((Int32)row["ObjectTypeID"]);
                    }
                }
            }

            return children;
        }

        /// <summary>
        /// Возвращает атрибуты, назначенные типу объекта <paramref name="typeId"/>.
        /// </summary>
        public static List<IMSAttribute4ObjectType> GetAttribute4ObjectTypeList(Int32 typeId)
        {
            // Validates typeId the same way, so an unknown type throws.
            FindRow("ObjectTypes", "ObjectTypeID", typeId);

            List<IMSAttribute4ObjectType> attributes = new List<IMSAttribute4ObjectType>();
            foreach (DataRow row in mMetadata.Tables["Attribute4ObjectType"].Rows)
            {
                // Only rows for this exact type match, so attributes assigned to its parent types
                // are not collected here.
                if (row["ObjectTypeID"].Equals(typeId))
                {
                    Int32 attributeId = (Int32)row["AttributeID"];
                    // A second lookup reads FieldType from the attribute's AttributeTypes row and
                    // throws if that row is missing. The list order follows the
                    // Attribute4ObjectType rows.
                    attributes.Add(new Attribute4ObjectType(attributeId,
                        (FieldTypes)FindRow("AttributeTypes", "AttributeID", attributeId)["FieldType"], (Boolean)row["IsGridable"]));
                }
            }

            return attributes;
        }

        /// <summary>
        /// Возвращает наименование типа атрибута.
        /// </summary>
        public static String GetAttributeTypeName(Int32 attributeId)
        {
            return (String)FindRow("AttributeTypes", "AttributeID", attributeId)["Name"];
        }

        /// <summary>
        /// Возвращает идентификатор типа атрибута.
        /// </summary>
        public static Guid GetAttributeTypeGuid(Int32 attributeId)
        {
            return (Guid)FindRow("AttributeTypes", "AttributeID", attributeId)["Guid"];
        }

        /// <summary>
        /// Returns the first row whose column equals id by Object.Equals on boxed values, so the id
        /// must have the same CLR type as the stored value. For example, Int32 7 does not match an
        /// Int64 7, and the lookup then throws with the table, column and id in the message.
        /// </summary>
        private static DataRow FindRow(String tableName, String idColumn, Object id)
        {
            foreach (DataRow row in mMetadata.Tables[tableName].Rows)
            {
                if (row[idColumn].Equals(id))
                {
                    return row;
                }
            }

            throw new ArgumentException(String.Format("Запись {0} = {1} не найдена в таблице {2}.", idColumn, id, tableName));
        }

        /// <summary>
        /// Keeps its own copies of the row's values, so replacing the metadata set does not change
        /// instances already returned. It is marked Serializable so it can be passed by value.
        /// </summary>
        [Serializable]
        private sealed class ObjectType : IMSObjectType
        {
            private readonly Guid mGuid;
            private readonly Int32 mObjectTypeID;
            private readonly String mObjectTypeName;
            private readonly String mNote;
            private readonly ObjectVersionModes mVersionsMode;
            private readonly Byte[] mIcon;

            public ObjectType(DataRow row)
            {
                mGuid = (Guid)row["Guid"];
                mObjectTypeID = (Int32)row["ObjectTypeID"];
                mObjectTypeName = (String)row["ObjectTypeName"];
                // Note and Icon are read with "as", so DBNull becomes null. The other columns are
                // cast and throw InvalidCastException on DBNull.
                mNote = row["Note"] as String;
                mVersionsMode = (ObjectVersionModes)row["VersionsMode"];
                mIcon = row["Icon"] as Byte[];
            }

            public Guid Guid { get { return mGuid; } }

            public Int32 ObjectTypeID { get { return mObjectTypeID; } }

            public String ObjectTypeName { get { return mObjectTypeName; } }

            public String Note { get { return mNote; } }

            public ObjectVersionModes VersionsMode { get { return mVersionsMode; } }

            public Byte[] Icon { get { return mIcon; } }
        }

        /// <summary>
        /// Holds one joined assignment: the attribute id and gridability from Attribute4ObjectType
        /// and the field type from AttributeTypes.
        /// </summary>
        [Serializable]
        private sealed class Attribute4ObjectType : IMSAttribute4ObjectType
        {
            private readonly Int32 mAttributeID;
            private readonly FieldTypes mFieldType;
            private readonly Boolean mIsGridable;

            public Attribute4ObjectType(Int32 attributeId, FieldTypes fieldType, Boolean isGridable)
            {
                mAttributeID = attributeId;
                mFieldType = fieldType;
                mIsGridable = isGridable;
            }

            public Int32 AttributeID { get { return mAttributeID; } }

            public FieldTypes FieldType { get { return mFieldType; } }

            public Boolean IsGridable { get { return mIsGridable; } }
        }
    }
}
