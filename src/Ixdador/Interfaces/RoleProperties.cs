using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Роль пользователя.
    /// </summary>
    [Serializable]
    public class RoleProperties
    {
        /// <summary>
        /// Идентификатор роли.
        /// </summary>
        public Int64 RoleID { get; set; }

        /// <summary>
        /// Наименование роли.
        /// </summary>
        public String RoleName { get; set; }
    }
}
