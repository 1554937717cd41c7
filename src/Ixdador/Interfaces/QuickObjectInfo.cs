using System;

namespace Ixdador.Interfaces
{
    /// <summary>
    /// Краткая информация об объекте.
    /// </summary>
    [Serializable]
    public class QuickObjectInfo
    {
        /// <summary>
        /// Идентификатор объекта.
        /// </summary>
        public Guid ID { get; set; }
    }
}
