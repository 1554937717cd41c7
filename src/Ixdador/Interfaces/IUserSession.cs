using System;
using System.Data;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Сессия пользователя на сервере приложений.
    /// </summary>
    public interface IUserSession
    {
        /// <summary>
        /// Идентификатор сессии; 0, пока пользователь не вошел в систему.
        /// </summary>
        Int64 SessionID { get; }

        /// <summary>
        /// Выполняет вход пользователя в систему.
        /// </summary>
        /// <returns>Идентификатор новой сессии или отрицательное число, если вход не выполнен.</returns>
        Int64 Login(String login, String password, String machineName, TimeSpan utcOffset, Int64 roleId);

        /// <summary>
        /// Завершает сессию.
        /// </summary>
        void Logout();

        /// <summary>
        /// Кэш метаданных сервера.
        /// </summary>
        IServerCache ServerCache { get; }

        /// <summary>
        /// Возвращает копии таблиц кэша метаданных с именами <paramref name="tableNames"/>.
        /// </summary>
        DataTable[] GetCacheTables(String[] tableNames);

        /// <summary>
        /// Идентификатор пользователя сессии.
        /// </summary>
        Int64 UserID { get; }

        /// <summary>
        /// Идентификатор роли, под которой выполнен вход.
        /// </summary>
        Int64 RoleID { get; }

        /// <summary>
        /// Возвращает роли пользователя <paramref name="userId"/>.
        /// </summary>
        RoleProperties[] GetRolesList(Int64 userId);

        /// <summary>
        /// Возвращает тип атрибута по его идентификатору или null.
        /// </summary>
        IDBAttributeType GetAttributeType(Guid attributeGuid);

        /// <summary>
        /// Возвращает коллекцию объектов типа <paramref name="typeGuid"/>.
        /// </summary>
        IDBObjectCollection GetObjectCollection(Guid typeGuid);

        /// <summary>
        /// Возвращает объект по его идентификатору.
        /// </summary>
        IDBObject GetObjectByID(Guid objectGuid, bool throwIfNotFound);

        /// <summary>
        /// Возвращает краткую информацию об объекте по идентификатору его версии.
        /// </summary>
        QuickObjectInfo GetObjectInfo(Int64 versionId);

        /// <summary>
        /// Возвращает базовую версию объекта по его идентификатору.
        /// </summary>
        IDBObject GetObjectBaseVersionByID(Guid objectGuid, bool throwIfNotFound);

        /// <summary>
        /// Возвращает тип объекта по его числовому идентификатору.
        /// </summary>
        IMSObjectType GetObjectType(Int32 typeId);
    }
}
